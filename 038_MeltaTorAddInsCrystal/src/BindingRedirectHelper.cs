using System.Configuration;
using System.Xml;

namespace MeltaTor.AddIns.Crystal
{
    public class BindingRedirectHelper
    {
        /// <summary>
        /// Gets the binding redirect version for the specified assembly from the provided configuration file
        /// </summary>
        /// <param name="configXml">The app. config (or machine.config, or web.config as the case might be)</param>
        /// <param name="assemblyName">The assembly to search for binding redirect of</param>
        /// <returns>The specified binding version</returns>
        public static string GetBindingRedirectVersion(XmlDocument configXml, string assemblyName)
        {
            // Binding elements in a .config file live in this namespace, so the queries must use a
            // prefix mapped to it or they match nothing.
            var ns = new XmlNamespaceManager(configXml.NameTable);
            ns.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");

            // The name is passed through XmlConvert.EncodeName before going into the quoted
            // predicate, and only the first matching identity is used.
            string xpath = "//asm:assemblyBinding/asm:dependentAssembly/asm:assemblyIdentity[@name='" + XmlConvert.EncodeName(assemblyName) + "']";

            XmlNode assemblyVersion = configXml.SelectSingleNode(xpath, ns);

            if (assemblyVersion == null)
            {
                // ok, not a bound (or known as a bound) assembly
                return null;
            }

            // The redirect is a sibling of assemblyIdentity inside the same dependentAssembly, so
            // the query steps up to the parent first.
            string bindingRedirectXPath = @"../asm:bindingRedirect";
            XmlNode bindingRedirect = assemblyVersion.SelectSingleNode(bindingRedirectXPath, ns);

            if (bindingRedirect == null)
            {
                // not found
                return null;
            }

            // A redirect without newVersion is treated the same as no redirect at all.
            var versionAttribute = bindingRedirect.Attributes["newVersion"];

            if (versionAttribute == null)
            {
                return null;
            }

            return versionAttribute.Value;
        }

        /// <summary>
        /// Gets the binding redirect version for the specified assembly from the configuration file for the given executable
        /// </summary>
        /// <param name="exePath">The EXE path to get the corresponding .config file for</param>
        /// <param name="assemblyName">The assembly to search for binding redirect of</param>
        /// <returns>The specified binding version</returns>
        public static string GetBindingRedirectVersion(string exePath, string assemblyName)
        {
            // OpenExeConfiguration looks for the exe path with ".config" appended; HasFile is
            // false when that file is absent.
            var config = ConfigurationManager.OpenExeConfiguration(exePath);

            if (!config.HasFile)
            {
                return null;
            }

            var configDoc = new XmlDocument();

            // The file is loaded as raw XML because the runtime section is not exposed as a typed
            // configuration section.
            configDoc.Load(config.FilePath);

            return GetBindingRedirectVersion(configDoc, assemblyName);
        }
    }
}
