/*
 * Plain data records for a package detected by the bundle: product code, package id, installed
 * version, package state, and a list of feature id and state pairs.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace TaskCentre_Installer_Console.InstallationInfo
{
	public class FeatureInfo
	{
		public string FeatureId { get; set; }
		public FeatureState FeatureState { get; set; }
	}

	public class PackageInfo
	{
		public PackageInfo()
		{
			// Starts with an empty list so features can be added without a null check, though the
			// public setter can still replace it.
			Features = new List<FeatureInfo>();
		}

		public string ProductCode { get; set; }
		public string PackageId { get; set; }
		public System.Version InstalledVersion { get; set; }
		public PackageState PackageState { get; set; }
		public List<FeatureInfo> Features { get; set; }
	}
}
