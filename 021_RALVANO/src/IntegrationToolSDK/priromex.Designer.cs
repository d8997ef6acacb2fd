// Strongly typed access to the SDK's priromex.resx strings (the original resources are absent; texts written from their names and uses).
namespace RALVANO.IntegrationToolSDK {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class priromex {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal priromex() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RALVANO.IntegrationToolSDK.priromex", typeof(priromex).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string SomeLinksWereInvalidAndHaveBeenRemoved {
            get { return ResourceManager.GetString("SomeLinksWereInvalidAndHaveBeenRemoved", resourceCulture); }
        }

        internal static string AreYouSure {
            get { return ResourceManager.GetString("AreYouSure", resourceCulture); }
        }

        internal static string DoYouWishToPerformADeepAutolink {
            get { return ResourceManager.GetString("DoYouWishToPerformADeepAutolink", resourceCulture); }
        }

        internal static string AutolinkNodes {
            get { return ResourceManager.GetString("AutolinkNodes", resourceCulture); }
        }

        internal static string SetFilterCondition {
            get { return ResourceManager.GetString("SetFilterCondition", resourceCulture); }
        }

        internal static string CancelFilter {
            get { return ResourceManager.GetString("CancelFilter", resourceCulture); }
        }

        internal static string SetAsFilter {
            get { return ResourceManager.GetString("SetAsFilter", resourceCulture); }
        }

        internal static string RemoveLink {
            get { return ResourceManager.GetString("RemoveLink", resourceCulture); }
        }

        internal static string ThisWillRemoveAllLinksFromAllObjects {
            get { return ResourceManager.GetString("ThisWillRemoveAllLinksFromAllObjects", resourceCulture); }
        }

        internal static string CollapseAll {
            get { return ResourceManager.GetString("CollapseAll", resourceCulture); }
        }

        internal static string ExpandAll {
            get { return ResourceManager.GetString("ExpandAll", resourceCulture); }
        }

        internal static string Source {
            get { return ResourceManager.GetString("Source", resourceCulture); }
        }

        internal static string Destination {
            get { return ResourceManager.GetString("Destination", resourceCulture); }
        }

        internal static string ScrollToSource {
            get { return ResourceManager.GetString("ScrollToSource", resourceCulture); }
        }

        internal static string ScrollToDestination {
            get { return ResourceManager.GetString("ScrollToDestination", resourceCulture); }
        }

        internal static string RemoveAllLinks {
            get { return ResourceManager.GetString("RemoveAllLinks", resourceCulture); }
        }

        internal static string RemoveVariable {
            get { return ResourceManager.GetString("RemoveVariable", resourceCulture); }
        }

        internal static string RemoveFormula {
            get { return ResourceManager.GetString("RemoveFormula", resourceCulture); }
        }

        internal static string DoYouWishToAlsoRemoveLinksForAllSubNodes {
            get { return ResourceManager.GetString("DoYouWishToAlsoRemoveLinksForAllSubNodes", resourceCulture); }
        }

        internal static string ThisWillRefreshTheObjectSchema {
            get { return ResourceManager.GetString("ThisWillRefreshTheObjectSchema", resourceCulture); }
        }

        internal static string MoreThan10ItemsFound {
            get { return ResourceManager.GetString("MoreThan10ItemsFound", resourceCulture); }
        }
    }
}
