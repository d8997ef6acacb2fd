/*
 * Declares a ResourceDictionary subclass whose constructor adds nothing to the base behaviour.
 */
namespace BPAClientControl.Themes {
    public class Generic : System.Windows.ResourceDictionary {
        public Generic() {
        }
    }
}
