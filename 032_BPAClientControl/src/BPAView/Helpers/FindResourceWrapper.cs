/*
 * Looks up a resource by key in the running application's resource dictionaries.
 */
using System.Windows;

namespace BPAClientControl.BPAView.Helpers
{
    public class FindResourceWrapper : IFindResourceWrapper
    {
        public object FindResource(string resourceName)
        {
            return Application.Current.FindResource(resourceName);
        }
    }
}
