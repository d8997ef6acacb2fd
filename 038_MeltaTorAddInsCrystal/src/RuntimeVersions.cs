using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaTor.AddIns.Crystal
{
    /// <summary>
    /// The SAP Crystal Reports runtime (v13) builds and which product release shipped each one
    /// built in. Installed runtimes are told apart by their build: 13.0.&lt;build&gt;.
    /// </summary>
    public static class RuntimeVersions
    {
        public const string RuntimeProductName = "SAP Crystal Reports runtime engine for .NET Framework";

        /// <summary>The runtime this release installs (V13.0.26).</summary>
        public static readonly Version Current = new Version(13, 0, 26);

        public enum BuiltInRelease
        {
            None,
            Release46,
            Release46SR1AOr47,
            Release48Or48U1,
            Release49,
            Current
        }

        /// <summary>Runtime build shipped built in by each earlier product release.</summary>
        public static readonly Dictionary<int, BuiltInRelease> BuiltInBuilds = new Dictionary<int, BuiltInRelease>
        {
            { 2, BuiltInRelease.Release46 },
            { 9, BuiltInRelease.Release46SR1AOr47 },
            { 20, BuiltInRelease.Release48Or48U1 },
            { 22, BuiltInRelease.Release49 },
            { 26, BuiltInRelease.Current },
        };

        /// <summary>The runtime version in a product version string, or null when it is not v13.</summary>
        public static Version Parse(string productVersion)
        {
            Version version;
            if (!Version.TryParse(productVersion ?? string.Empty, out version) || version.Major != 13 || version.Minor != 0)
            {
                return null;
            }
            return version;
        }

        /// <summary>Release that shipped this runtime build built in, or None.</summary>
        public static BuiltInRelease ReleaseOf(Version runtime)
        {
            BuiltInRelease release;
            return runtime != null && BuiltInBuilds.TryGetValue(runtime.Build, out release) ? release : BuiltInRelease.None;
        }

        public static bool IsNewerThanSupported(Version runtime)
        {
            return runtime != null && runtime.Build > Current.Build;
        }

        public static Version Highest(IEnumerable<Version> runtimes)
        {
            return runtimes.Where(v => v != null).OrderByDescending(v => v).FirstOrDefault();
        }
    }
}
