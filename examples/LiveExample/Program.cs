// Example of the BPA API's live job: logs on to a server (the server stand-in of
// stubs/IWCLTCPLib serves "localhost" from localhost.xml beside this program, or from
// TCAPI_STANDIN_DIR), makes a folder with a task, runs and queues it, and prints the event log
// rows of the task and the folder tree.
// Usage: mono LiveExample.exe [server [user password]]
using System;
using System.Linq;
using FennoRen.Bpa.BpaApi;

internal static class Program
{
    private static int Main(string[] args)
    {
        var server = args.Length > 0 ? args[0] : "localhost";
        var user = args.Length > 2 ? args[1] : "admin";
        var password = args.Length > 2 ? args[2] : "secret";

        using (var session = new BpaApi().SessionFromTcLogon(server, user, password))
        {
            Console.WriteLine($"Logged on to {server} as {session.CurrentUser.Name}");
            var folder = session.RootFolder.CreateSubFolder("Example " + DateTime.Now.ToString("yyyyMMdd-HHmmss"));
            var task = folder.CreateEmptyTask("Invoice");
            task.Description = "Monthly invoices";
            task.Save();
            task.NewTaskRun().RunSync();
            task.NewTaskRun().QueueTask();

            var view = session.EventLog.NewQueryView();
            var byTask = view.NewTaskIdCondition();
            byTask.Operator = EventQueryLinerOrderOperator.Equal;
            byTask.Value = task.EntryId.Id;
            foreach (var entry in view.GetEntries(byTask).GetAll())
                Console.WriteLine($"  log: {entry.Time:u} {entry.Source}: {entry.Description}");

            Print(session.RootFolder, 0);
        }
        return 0;
    }

    private static void Print(IFolder folder, int depth)
    {
        var indent = new string(' ', depth * 2);
        Console.WriteLine($"{indent}[{folder.Name}]");
        foreach (var task in folder.Tasks)
            Console.WriteLine($"{indent}  {task.Name} - {task.Description}");
        foreach (var child in folder.Folders.OrderBy(f => f.Name))
            Print(child, depth + 1);
    }
}
