// Stand-in for the third-party DynamicPropertyGrid control (not on NuGet). The tool uses it as a
// plain property grid, so this is the WinForms PropertyGrid under the name the tool refers to.
namespace DynamicPropertyGrid
{
    public class DynamicPropertyGrid : System.Windows.Forms.PropertyGrid
    {
    }
}
