// Example of the BPA API's offline job: makes a .tksx store file, adds a folder and a task with
// a variable, saves it, opens it again with SessionFromTksx and prints the tree.
// Usage: mono TksxExample.exe [path.tksx]
using System;
using System.IO;
using System.Linq;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.NoExternalDependencies;

internal static class Program
{
    private static IBpaSession Open(string path) =>
        new BpaApi(false, BpaApiResolverMode.Loaded).SessionFromTksx(path);

    private static int Main(string[] args)
    {
        var path = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "example.tksx");
        if (File.Exists(path))
            File.Delete(path);

        using (var session = Open(path))
        {
            var folder = session.RootFolder.CreateSubFolder("Sales");
            var task = folder.CreateEmptyTask("Invoice");
            task.Description = "Monthly invoices";
            var customer = task.Variables.New("Customer");
            customer.DefaultValue = "ACME";
            customer.Save();
            task.Save();
            session.Flush();
        }

        using (var session = Open(path))
        {
            Console.WriteLine(path);
            Print(session.RootFolder, 0);
        }
        return 0;
    }

    private static void Print(IFolder folder, int depth)
    {
        var indent = new string(' ', depth * 2);
        Console.WriteLine($"{indent}[{folder.Name}]");
        foreach (var task in folder.Tasks)
        {
            Console.WriteLine($"{indent}  {task.Name} - {task.Description}");
            foreach (var variable in task.Variables)
                Console.WriteLine($"{indent}    {variable.Name} = {variable.DefaultValue}");
        }
        foreach (var child in folder.Folders.OrderBy(f => f.Name))
            Print(child, depth + 1);
    }
}
