/*
 * Classifies provider class guids through the machine CLSID registry tree. A provider counts as
 * managed when its CLSID key has a "ToolStub" subkey, whose AssemblyPath value names the assembly.
 * IsItsdkBasedProvider goes further: it loads that assembly reflection-only inside a temporary
 * AppDomain and checks whether it references "iwitsdkn" with a fixed public key token. The path
 * and the result cross the domain boundary through AppDomain data slots. Answers are cached per
 * assembly path for the lifetime of the instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal class ProviderTypeDetector : IProviderTypeDetector
    {
        private readonly CreateSystemRegistry32ServiceDelegate _createRegistryServiceDelegate;
        /// <summary>
        /// The cache is keyed by assembly path. Only IsItsdkBasedProvider fills it, and nothing
        /// clears it.
        /// </summary>
        private readonly Dictionary<string, bool> _isItsdkAssembly = new Dictionary<string, bool>();
        /// <summary>
        /// This is compared with the lowercase hex form that ToHex produces from a reference's
        /// public key token.
        /// </summary>
        private static string ALLADOR_PUBLIC_KEY_HEX_LOWER = "dc97edab4f1310a8";

        public ProviderTypeDetector(CreateSystemRegistry32ServiceDelegate createRegistryServiceDelegate)
        {
            _createRegistryServiceDelegate = createRegistryServiceDelegate;
        }

        public bool IsProviderManaged(Guid providerAnyClassGuid)
        {
            var systemRegistry = _createRegistryServiceDelegate("CLSID", SystemRegistry.RegistryScopeEnum.Machine);
            // The "B" format wraps the guid in braces, the form used for CLSID subkey names, and
            // the "ToolStub" match below ignores case.
            var subkeys = systemRegistry.GetSubKeyNames(providerAnyClassGuid.ToString("B"));

            return subkeys.Contains("ToolStub", StringComparer.OrdinalIgnoreCase);
        }

        public bool IsItsdkBasedProvider(Guid providerAnyClassGuid)
        {
            if (!IsProviderManaged(providerAnyClassGuid))
            {
                return false;
            }

            // The domain is created before the cache lookup, so a cache hit still creates a domain
            // and unloads it in the finally block.
            var domain = AppDomain.CreateDomain("TemporaryAppDomain");

            try
            {
                string assemblyPath = GetManagedProviderPath(providerAnyClassGuid);
                if (_isItsdkAssembly.ContainsKey(assemblyPath))
                {
                    return _isItsdkAssembly[assemblyPath];
                }

                bool looksLikeItsdkn = false;

                domain.SetData("providerPath", assemblyPath);
                domain.SetData("looksLikeItsdkn", false);

                // The callback is a static method with no parameters, so it can see only what was
                // placed in the domain's data slots above, and it returns its answer the same way.
                domain.DoCallBack(DoIwitsdknCheckViaAnotherAppDomain);

                looksLikeItsdkn = (bool)domain.GetData("looksLikeItsdkn");

                _isItsdkAssembly[assemblyPath] = looksLikeItsdkn;
                return looksLikeItsdkn;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public string GetManagedProviderPath(Guid providerGlobalClassGuid)
        {
            var systemRegistry = _createRegistryServiceDelegate("CLSID\\" + providerGlobalClassGuid.ToString("B"), SystemRegistry.RegistryScopeEnum.Machine);
            var assemblyPath = systemRegistry.GetStringValue(@"ToolStub", "AssemblyPath");

            return assemblyPath;
        }

        private static void DoIwitsdknCheckViaAnotherAppDomain()
        {
            var assemblyPath = (string)AppDomain.CurrentDomain.GetData("providerPath");
            // The assembly is loaded for inspection only, in the temporary domain, so none of its
            // code runs and the load goes away when that domain is unloaded.
            var assembly = System.Reflection.Assembly.ReflectionOnlyLoad(File.ReadAllBytes(assemblyPath));

            var assemblyReferences = assembly.GetReferencedAssemblies().ToArray();

            var looksLikeItsdkn = assemblyReferences.Any(n => 
            {
                // A reference counts only when both the simple name and the token match, so a
                // same-named assembly with another key is not treated as itsdk-based.
                var isItsdkn = n.Name == "iwitsdkn" && ToHex(n.GetPublicKeyToken()) == ALLADOR_PUBLIC_KEY_HEX_LOWER;

                return isItsdkn;
            });

            AppDomain.CurrentDomain.SetData("looksLikeItsdkn", looksLikeItsdkn);
        }

        private static string ToHex(byte[] bytes)
        {
            // Each byte becomes two lowercase hex digits, so the bytes 0x0A and 0xFF give "0aff".
            string hex = string.Join("", bytes.Select(b => string.Format("{0:x2}", b)).ToArray());
            return hex;
        }
    }
}
