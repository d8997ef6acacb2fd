// Strongly typed access to the SDK's iwitsdkn.resx strings (the original resources are absent; texts written from their names and uses).
namespace RALVANO.IntegrationToolSDK {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class iwitsdkn {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal iwitsdkn() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RALVANO.IntegrationToolSDK.iwitsdkn", typeof(iwitsdkn).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string GlobalConfigurationHasNotBeenSetUp {
            get { return ResourceManager.GetString("GlobalConfigurationHasNotBeenSetUp", resourceCulture); }
        }

        internal static string AConnectionWasNotSelected {
            get { return ResourceManager.GetString("AConnectionWasNotSelected", resourceCulture); }
        }

        internal static string NoConnectionsHaveBeenSetUp {
            get { return ResourceManager.GetString("NoConnectionsHaveBeenSetUp", resourceCulture); }
        }

        internal static string AConnectionMustBeSelected {
            get { return ResourceManager.GetString("AConnectionMustBeSelected", resourceCulture); }
        }

        internal static string AnObjectMustBeSelected {
            get { return ResourceManager.GetString("AnObjectMustBeSelected", resourceCulture); }
        }

        internal static string AnOperationMustBeSelected {
            get { return ResourceManager.GetString("AnOperationMustBeSelected", resourceCulture); }
        }

        internal static string ObjectSchemaIsEmpty {
            get { return ResourceManager.GetString("ObjectSchemaIsEmpty", resourceCulture); }
        }

        internal static string ObjectMappingNotCompleted {
            get { return ResourceManager.GetString("ObjectMappingNotCompleted", resourceCulture); }
        }

        internal static string UnableToGetObjectSchema {
            get { return ResourceManager.GetString("UnableToGetObjectSchema", resourceCulture); }
        }

        internal static string ConnectionNameMustBeUnique {
            get { return ResourceManager.GetString("ConnectionNameMustBeUnique", resourceCulture); }
        }

        internal static string AreYouSureRemoveConnection {
            get { return ResourceManager.GetString("AreYouSureRemoveConnection", resourceCulture); }
        }

        internal static string Response {
            get { return ResourceManager.GetString("Response", resourceCulture); }
        }

        internal static string ErrorOutput {
            get { return ResourceManager.GetString("ErrorOutput", resourceCulture); }
        }

        internal static string DataOutput {
            get { return ResourceManager.GetString("DataOutput", resourceCulture); }
        }
    }
}
