/*
 * Decides whether this bundle may upgrade an agent by reading the versions registered for the
 * agent's COM class. RegistryAgentDataProvider opens the 32-bit local machine view once and reads
 * the Version value under each server key. AgentStatusDetector turns each version into an in-range
 * flag and combines the flags under DetectionPolicy. Call Unload after use to release the registry
 * root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using TaskCentre_Installer_Console.Helpers;

namespace WiXDetectionWrapper
{
    /// <summary>
    /// Failed is returned only when the registry read throws and the policy is not AllowIfFail;
    /// under AllowIfFail a read error gives Forbidden.
    /// </summary>
    internal enum DetectionResult
    {
        Allowed,
        Forbidden,
        Failed
    }

    /// <summary>
    /// Reads the registrations of an agent's COM class (its CLSID key in the 32-bit view): one
    /// entry per registered server with a version.
    /// </summary>
    internal class RegistryAgentDataProvider
    {
        private readonly string _clsid;
        private RegistryKey _root;

        public RegistryAgentDataProvider(string clsid)
        {
            _clsid = clsid;
        }

        public IList<string> GetRegisteredVersions()
        {
            // The root is opened on first use and kept until Close, so repeated reads share one
            // handle.
            if (_root == null)
                _root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            using (var key = _root.OpenSubKey(@"SOFTWARE\Classes\CLSID\" + _clsid))
            {
                if (key == null)
                    return new List<string>();
                var versions = new List<string>();
                foreach (var name in new[] { "InprocServer32", "LocalServer32" })
                {
                    using (var server = key.OpenSubKey(name))
                    {
                        if (server != null)
                            versions.Add(server.GetValue("Version") as string ?? string.Empty);
                    }
                }
                return versions;
            }
        }

        public void Close()
        {
            _root?.Dispose();
            _root = null;
        }
    }

    /// <summary>
    /// Forbidden means the agent's registered servers, judged by the policy (any, all, or a failed
    /// read), lie in the range this bundle upgrades: a version at or above the 2020 build and below
    /// the bundle's own build.
    /// </summary>
    internal class AgentStatusDetector
    {
        private const int BPA_2020_BUILD = 6333;
        private readonly RegistryAgentDataProvider _provider;

        public AgentStatusDetector(RegistryAgentDataProvider provider)
        {
            _provider = provider;
        }

        public DetectionPolicy DetectionPolicy { get; set; }

        public DetectionResult Detect()
        {
            IList<string> versions;
            try
            {
                versions = _provider.GetRegisteredVersions();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                return DetectionPolicy == DetectionPolicy.AllowIfFail ? DetectionResult.Forbidden : DetectionResult.Failed;
            }

            var inRange = versions.Select(InRange).ToList();
            bool forbidden;
            switch (DetectionPolicy)
            {
                case DetectionPolicy.AllowIfAll:
                    // With no registered servers, AllowIfAll gives Allowed rather than Forbidden.
                    forbidden = inRange.Count > 0 && inRange.All(r => r);
                    break;
                case DetectionPolicy.AllowIfAny:
                    forbidden = inRange.Any(r => r);
                    break;
                default:
                    // Any other policy never forbids.
                    forbidden = false;
                    break;
            }
            return forbidden ? DetectionResult.Forbidden : DetectionResult.Allowed;
        }

        private static bool InRange(string version)
        {
            Version parsed;
            // Text that cannot be parsed is out of range. "10.0" does parse, but its Build is -1,
            // so it is out of range as well.
            if (!Version.TryParse(version, out parsed))
                return false;
            // Example: with a bundle build of 6500, version 10.0.6400.0 is in range (6333 <= 6400
            // < 6500), while 10.0.6500.0 and 10.0.6300.0 are not.
            return parsed.Build >= BPA_2020_BUILD && parsed.Build < CommonHelpers.GetCurrentBundleVersion().Build;
        }

        public void Unload()
        {
            // Releases the registry root; a later Detect opens it again.
            _provider.Close();
        }
    }
}
