/*
 * Exposes branding, password rules and licensing details by combining the server's main license
 * key with the OEM executable and the installation-definition file found through the installation
 * paths. Every source is wrapped in a Lazy, so nothing is read until a property first needs it,
 * and each result is then reused. The edition record is chained: reading it loads the OEM file and
 * reads the edition code from the license key, then looks that code up in the OEM data.
 */
using System;
using System.IO;
using FennoRen.Bpa.BpaApi.Domain;
using FennoRen.Bpa.BpaApi.Internal;
using solvotor;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Oem
{
	class OemInformation : IOemInformation
	{
		private IInternalServerMeta _serverMeta;
		private readonly Lazy<int>			_editionCode;
		private readonly Lazy<OEM> 			_oem;
		private readonly Lazy<OEM.Edition>	_oemEdition;
		private readonly Lazy<InsDef> 		_insdef;

		public OemInformation(IProductInstallationPaths productInstallationPaths, 
			IInternalServerMeta serverMeta
			)
		{
			_serverMeta	 = serverMeta;
			_editionCode = new Lazy<int>(() => serverMeta.MainLicenseKey.EditionCode);
			_oem 		 = new Lazy<OEM>(() =>
			{
				var oem = new OEM(productInstallationPaths.OEMExePath);
				return oem;
			});
			// The first read of any edition-based property forces both the OEM file load and the
			// license edition code.
			_oemEdition = new Lazy<OEM.Edition>(() => _oem.Value.GetEdition(_editionCode.Value));
			_insdef		= new Lazy<InsDef>(() => new InsDef(productInstallationPaths.InsDefPath));
		}

		public string ClientName => _oemEdition.Value.ClientName;
		public string LongProductName => _insdef.Value.LongProductName;
		public string AboutDialogImage
		{
			get
			{
				var imgDir = Path.GetDirectoryName(_insdef.Value.BmpBanner);
				// Doubled backslashes in the banner directory are collapsed before setup.bmp is
				// appended, so "C:\\Prog\\img" becomes "C:\Prog\img".
				imgDir = imgDir.Replace(@"\\", @"\");
				return Path.Combine(imgDir, "setup.bmp");
			}
		}
		public int MinimumPasswordLength => _oemEdition.Value.MinPasswordLength;
		/// <summary>
		/// This is a fixed limit and is not taken from the OEM edition data.
		/// </summary>
		public int MaximumPasswordLength => 128;
		public int PermittedLogonTypes => _oemEdition.Value.PermittedLogonTypes;
		/// <summary>
		/// The key is read from the server metadata on every access and is not cached like the
		/// edition code.
		/// </summary>
		public string LicenseKey => _serverMeta.MainLicenseKey.LicenseKey;
		public string CompanyName => _oem.Value.CompanyName;
		public string CopyrightMessage => _oem.Value.CopyrightMessage;

		public void ExtractOEMAPData(byte keyType, out IntPtr oemData, ref uint length)
		{
			var edition = _editionCode.Value;
			// The licensed edition code is passed along with the caller's key type. The output
			// pointer and length go straight through to the OEM object.
			_oem.Value.ExtractOEMAPData(keyType, edition, out oemData, ref length);
		}
	}
}
