/*
 * Loads one edition's branding and configuration values from the installation definition and the
 * OEM data, and holds them in static fields that the rest of the program reads through properties.
 * Initialize must run before any property or OEMText is used; until then strings read as null and
 * numbers as 0. OEMText then replaces the $$MyTaskCentre$$, $$TaskCentre$$ and $$TaskCentreLong$$
 * placeholders in text with the loaded names.
 */
using System;
using System.Text.RegularExpressions;
using System.Security.Principal;

using MeltaTor.Shared.ExceptionClasses;

namespace MeltaTor.Shared.Helpers
{
	public static class OEMHelper
	{
        // Regular expressions built once - ensures we don't have to keep rebuilding them
        private static Regex _productNameRegex = 
        	new Regex(Regex.Escape("$$TaskCentre$$"), RegexOptions.IgnoreCase);
		
        /// <summary>
        /// Regex.Escape makes the dollar signs literal, and IgnoreCase lets $$mytaskcentre$$ match
        /// as well. The three patterns never overlap, because each one needs $$ directly before and
        /// after its name.
        /// </summary>
        private static Regex _myTaskCentreRegex = 
        	new Regex(Regex.Escape("$$MyTaskCentre$$"), RegexOptions.IgnoreCase);
		
		private static Regex _longProductNameRegex = 
        	new Regex(Regex.Escape("$$TaskCentreLong$$"), RegexOptions.IgnoreCase);
		
		/// <summary>
		/// Filled only by Initialize, and left at null or 0 until it runs.
		/// </summary>
		private static string _SQLServerAgentName = null;
		private static string _SMTPAgentName = null;
		private static string _ScheduleAgentName = null;
		private static string _WorkflowAgentName = null;
		private static string _DefaultSQLStoreDBName = null;

		private static string _ProdNameClient = null;
		private static string _ProdNameServer = null;
		private static int _OperatingSystems = 0;
		private static int _LocalIPOnly = 0;
		private static int _MinPasswordLength = 0;
		private static int _MaxProcessors = 0;
		private static string _URL = null;
		private static string _ReadMeFile = null;
		private static string _LicenseFile = null;
		private static string _CompanyName = null;
		private static string _ProgramGroup = null;
		private static string _ShortcutName = null;
		private static string _InstallDir = null;
		private static string _ProductName = null;
		private static string _LongProductName = null;
		private static string _BmpLeft = null;
		private static string _BmpBanner = null;
		private static string _BmpSplash = null;
		private static string _OEMExe = null;
		private static string _OEMResDir = null;
		
		private static bool _CanInstallDataModeller = false;
		
		private static string _MyTaskCentreName = null;
		
		private static string _FileSystemEventAgentName = null;

        /// <summary>
        /// The definition and OEM objects from the last Initialize call; a later call replaces them
        /// along with every field.
        /// </summary>
        private static solvotor.InsDef insdef;
        private static solvotor.OEM oem;

		public static void Initialize()
		{
			solvotor.OEM.Edition edition;
			//237 Add try..catch blocks so that appropriate error message can be displayed
			//To make the code easier to debug.
			try
			{
				// Any failure while opening the definition file, the OEM data or the edition is
				// wrapped in BaseCoreException with code 606. Failures after this block are not
				// wrapped.
				insdef = new solvotor.InsDef(TaskCentreHelper.InsDefFilePath);
				oem = new solvotor.OEM(TaskCentreHelper.OEMExe, TaskCentreHelper.OEMCode);
				edition = oem.GetEdition(TaskCentreHelper.EditionCode);
			}
			catch (Exception ex) 
			{
				throw new BaseCoreException(ex, 606, "<Cannot extract basic edition information>");
			}
		
			_ProdNameClient = edition.ClientName;
			_ProdNameServer = edition.ServerName;
			_URL = edition.URL;
			try
			{
				// A missing English read-me is tolerated and leaves _ReadMeFile null. A failure
				// reading the English license file on the next call propagates and stops
				// Initialize part way, with the client name, server name and URL already set.
				_ReadMeFile = edition.GetReadMeFileLang("ENG");
			}
			catch (System.Exception)
			{
			}
			_LicenseFile = edition.GetLicenseFileLang("ENG");
			_CompanyName = oem.CompanyName;
			_ProgramGroup = edition.ProgramGroup;
			_ShortcutName = edition.ShortcutName;
			_InstallDir = edition.DefaultInstallPath;
			_OperatingSystems = edition.OperatingSystems;
			_LocalIPOnly = edition.LocalIPOnly;
			_MinPasswordLength = edition.MinPasswordLength;
			_MaxProcessors = edition.MaxProcessors;

			_SQLServerAgentName = edition.SQLAgentName;
			_SMTPAgentName = edition.SMTPAgentName;
			_ScheduleAgentName = edition.SchedulerAgentName;
			_DefaultSQLStoreDBName = edition.SQLStoreDefaultDatabase;
			_WorkflowAgentName = edition.WorkflowAgentName;
			_FileSystemEventAgentName = edition.FileSystemAgentName;
			

			//now some read only parameters
			_MyTaskCentreName = edition.WebPortalName;
			
			// The product name, bitmaps, OEM paths and data-modeller option come from the
			// installation definition, not from the edition.
			_ProductName = insdef.ProductName;
			_BmpLeft = insdef.BmpLeft;
			_BmpBanner = insdef.BmpBanner;
			_BmpSplash = insdef.BmpSplash;
			_OEMExe = insdef.OemExe;
			_OEMResDir = insdef.OemResDir;
			_LongProductName = insdef.LongProductName;
			_CanInstallDataModeller = insdef.InstallDataModeller;
		}

		public static string SQLServerAgentName {
			get 
			{
				return _SQLServerAgentName;
			}
		}

		public static string SMTPAgentName 
		{
			get 
			{
				return _SMTPAgentName;
			}
		}
		public static string ScheduleAgentName 
		{
			get 
			{
				return _ScheduleAgentName;
			}
		}

		public static string WorkflowAgentName 
		{
			get 
			{
				return _WorkflowAgentName;
			}
		}
		public static string DefaultSQLStoreDBName {
			get 
			{
				return _DefaultSQLStoreDBName;
			}
		}

		public static string ProdNameServer 
		{
			get {return _ProdNameServer;}
		}

		public static string ProdNameClient {
			get {return _ProdNameClient;}
		}

		public static string CompanyName 
		{
			get {return _CompanyName;}
		}
		public static string ProductName 
		{
			get { return _ProductName; }
		}
		public static string LongProductName
		{
			get { return _LongProductName; }
		}
		public static string BmpBanner 
		{
			get 
			{
				return _BmpBanner;
			}
		}
		public static string BmpSplash 
		{
			get 
			{
				return _BmpSplash;
			}
		}

		public static int MinPasswordLength
		{
			get { return _MinPasswordLength; }
		}

		public static string MyTaskCentreName 
		{
			get { return _MyTaskCentreName; }
		}
		public static string FileSystemEventAgentName 
		{
			get {return _FileSystemEventAgentName;}
		}

		/// <summary>
		/// Replacements run in a fixed order, and each is skipped when its name is empty, which
		/// leaves that placeholder in the text. For example, with ProductName "X" and no long name,
		/// "$$TaskCentre$$ ($$TaskCentreLong$$)" becomes "X (X)".
		/// </summary>
		public static string OEMText(string text)
		{
			string formattedText = text;
			if(!string.IsNullOrEmpty(MyTaskCentreName))
			{
				formattedText = _myTaskCentreRegex.Replace(formattedText, MyTaskCentreName);
			}

			if(!string.IsNullOrEmpty(ProductName))
			{
				formattedText = _productNameRegex.Replace(formattedText, ProductName);
			}

			if(!string.IsNullOrEmpty(LongProductName))
			{
				formattedText = _longProductNameRegex.Replace(formattedText, LongProductName);
			}
			else 
			{
				// With no long name loaded, $$TaskCentreLong$$ falls back to ProductName.
				formattedText = _longProductNameRegex.Replace(formattedText, ProductName);
			}

			return formattedText;
		}
	}
}
