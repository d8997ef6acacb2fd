/*
 * Reads an assembly's version inside a temporary AppDomain and rewrites the newVersion of an
 * existing bindingRedirect in an executable's config file. GetAssemblyVersion creates the domain,
 * runs a Proxy inside it and unloads the domain afterwards, so the reflection-only load does not
 * stay in the caller's domain. UpdateBindingRedirect only edits what is already there: it finds
 * the assemblyIdentity by name, steps to its sibling bindingRedirect and replaces newVersion. It
 * throws rather than creating any missing file, node or attribute.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Configuration;

namespace MeltaTor.AddIns.ClientAddIn
{
    public class BindingRedirectHelper
    { 
        public static string GetAssemblyVersion(string assemblyPath)
        {
            // The new domain reuses the current domain's evidence, setup information and
            // permission set.
            var proxyDomain = AppDomain.CreateDomain("GetAssemblyVersionDomain", AppDomain.CurrentDomain.Evidence, AppDomain.CurrentDomain.SetupInformation, AppDomain.CurrentDomain.PermissionSet);
            try
            {
                // Proxy derives from MarshalByRefObject, so the call runs in the other domain and
                // only the version string is marshaled back.
                var proxy = (Proxy)proxyDomain.CreateInstanceFromAndUnwrap(Assembly.GetAssembly(typeof(Proxy)).Location, typeof(Proxy).FullName);

                return proxy.GetAssemblyVersion(assemblyPath);
            }
            finally
            {
                // Runs in finally, so the domain is unloaded even when loading the assembly
                // throws.
                AppDomain.Unload(proxyDomain);
            }
        }

        internal class Proxy : MarshalByRefObject
        {
            public string GetAssemblyVersion(string path)
            {
                // A reflection-only load reads metadata without running the assembly's code; a
                // missing or invalid file throws here.
                Assembly assembly = Assembly.ReflectionOnlyLoadFrom(path);

                if (assembly == null)
                {
                    return null;
                }

                return assembly.GetName().Version.ToString();
            }
        }

        public static void UpdateBindingRedirect(string exePath, string assemblyName, string targetVersion)
        {
            var config = ConfigurationManager.OpenExeConfiguration(exePath);

            if (!config.HasFile)
            {
                throw new Exception("no config file found for " + exePath);
            }

            XmlDocument xml = new XmlDocument();
            xml.Load(config.FilePath);

            var nsmgr = new XmlNamespaceManager(xml.NameTable);
            // The binding elements live in this namespace, so the XPath needs the asm prefix to
            // match them.
            nsmgr.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");

            // Selects the first assemblyIdentity whose name attribute equals the encoded name;
            // EncodeName leaves "iwntypen" unchanged.
            var xpath =
                "//asm:assemblyBinding/asm:dependentAssembly/asm:assemblyIdentity[@name='"
                + XmlConvert.EncodeName(assemblyName) + "']";

            var assemblyIdentity = xml.SelectSingleNode(xpath, nsmgr);

            if (assemblyIdentity == null)
            {
                throw new Exception("no existing assemblyIdentity found for iwntypen");
            }

            // ".." climbs to the parent dependentAssembly, and the bindingRedirect is then looked
            // up as its child.
            var bindingRedirectXPath = "../asm:bindingRedirect";

            var bindingRedirect = assemblyIdentity.SelectSingleNode(bindingRedirectXPath, nsmgr);

            if (bindingRedirect == null)
            {
                throw new Exception("no existing iwntypen redirect node found");
            }

            var newVersionAttribute = bindingRedirect.Attributes["newVersion"];

            if (newVersionAttribute == null)
            {
                throw new Exception("no existing newVersion attribute found for iwntypen");
            }

            // Only newVersion changes; any oldVersion range is left as it was.
            newVersionAttribute.Value = targetVersion;
            xml.Save(config.FilePath);
        }
    }
}
