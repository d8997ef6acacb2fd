/*
 * Reads the installed iwntypen library's version and writes it into the binding redirects of the
 * client and registration tool configs. Paths come from the injected IPathProvider. A missing
 * library path or version fails at once. Once the version is known, a failure for one module does
 * not stop the other: errors are collected and rethrown together after both have been tried.
 */
using System;
using System.Collections.Generic;

using MeltaTor.Shared.Helpers;
using MeltaTor.Shared.Interfaces;
using System.Text;

namespace MeltaTor.AddIns.ClientAddIn
{
    public class InternalOperations
    {
        private readonly IPathProvider pathProvider;

        public InternalOperations(IPathProvider pathProvider)
        {
            this.pathProvider = pathProvider;
        }

        public void UpdateIwntypenRedirects()
        {
            List<Exception> exceptions = new List<Exception>();

            var iwntypenPath = pathProvider.IwntypenPath;

            if (string.IsNullOrEmpty(iwntypenPath))
            {
                throw new Exception("iwntypen.dll path is empty");
            }

            var iwntypenVersion = BindingRedirectHelper.GetAssemblyVersion(iwntypenPath);

            if (string.IsNullOrEmpty(iwntypenVersion))
            {
                throw new Exception("iwntypen.dll version is empty");
            }

            // The array is built before the loop, so an exception from either path getter escapes
            // directly instead of being collected.
            foreach (var modulePath in new[] { pathProvider.ClientPath, pathProvider.RegToolPath })
            {
                try
                {
                    updateIwntypenRedirect(modulePath, iwntypenVersion);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            if (exceptions.Count > 0)
            {
                var sb = new StringBuilder();

                foreach (var ex in exceptions)
                {
                    sb.AppendLine(ex.ToString());
                }

                // Joins each exception's ToString on its own line; the collected exceptions are
                // not attached as inner exceptions.
                throw new Exception(sb.ToString());
            }
        }

        private void updateIwntypenRedirect(string modulePath, string iwntypenVersion)
        {
            // A null or empty path is raised here so the caller records it alongside the other
            // module's result.
            if (string.IsNullOrEmpty(modulePath))
            {
                throw new Exception("module path is empty");
            }

            BindingRedirectHelper.UpdateBindingRedirect(modulePath, "iwntypen", iwntypenVersion);
        }
    }
}
