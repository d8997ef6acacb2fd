// Part of the Burn engine stand-in: the packages and features of the bundle, read from the
// BootstrapperApplicationData.xml that Burn hands to the BA.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BurnEngine
{
    /// <summary>
    /// Reads the bundle's id, upgrade code and packages from the BootstrapperApplicationData XML,
    /// then adds each feature to the package with the matching Id, dropping features of unknown
    /// packages and taking a missing Level as 1.
    /// </summary>
    public class FeatureData
    {
        public string Id;
        public int Level;
    }

    public class PackageData
    {
        public string Id;
        public bool IsMsi;
        public string ProductCode;
        public string UpgradeCode;
        public Version Version;
        public List<FeatureData> Features = new List<FeatureData>();
    }

    public class BundleData
    {
        public List<PackageData> Packages = new List<PackageData>();
        public string BundleId;
        public string UpgradeCode;

        public static BundleData Load(string path)
        {
            XNamespace ns = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
            var root = XDocument.Load(path).Root;
            var data = new BundleData();
            var bundle = root.Element(ns + "WixBundleProperties");
            data.BundleId = (string)bundle?.Attribute("Id");
            data.UpgradeCode = (string)bundle?.Attribute("UpgradeCode");
            foreach (var p in root.Elements(ns + "WixPackageProperties"))
            {
                data.Packages.Add(new PackageData
                {
                    Id = (string)p.Attribute("Package"),
                    IsMsi = (string)p.Attribute("PackageType") == "Msi",
                    ProductCode = (string)p.Attribute("ProductCode"),
                    UpgradeCode = (string)p.Attribute("UpgradeCode"),
                    Version = p.Attribute("Version") == null ? null : Version.Parse((string)p.Attribute("Version"))
                });
            }
            foreach (var f in root.Elements(ns + "WixPackageFeatureInfo"))
            {
                var package = data.Packages.FirstOrDefault(p => p.Id == (string)f.Attribute("Package"));
                package?.Features.Add(new FeatureData { Id = (string)f.Attribute("Feature"), Level = (int?)f.Attribute("Level") ?? 1 });
            }
            return data;
        }
    }
}
