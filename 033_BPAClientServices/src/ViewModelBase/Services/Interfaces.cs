/*
 * Declares service contracts for importing items, terminating server tasks, looking up tool
 * licenses, resolving folder paths and reading OEM branding data, plus the delegates they use to
 * report progress and ask about mappings.
 */
using System.Collections.Generic;
using FennoRen.Bpa.BpaApi;
using BPAClientServices.Model;
using System;

namespace BPAClientServices.ViewModelBase.Services
{
	public interface IBpaImporter
	{
		/// <summary>
		/// When several handlers subscribe to this Func&lt;bool&gt; event, invoking it returns only
		/// the last handler's result.
		/// </summary>
		event Func<bool> OnDisableOnImport;
		event Action OnHide;
		event EventHandler Finished;
		event SetRangeHandler OnSetRange;
		event StepItHandler OnStepIt;
		event TaskImportItemMappingHandler OnItemMappingHandler;

		/// <summary>
		/// The folder parameter defaults to null.
		/// </summary>
		void Import(string path, IRegularFolder folder = null);
	}

	public interface ITaskTerminator
	{
		void TerminateTask(ServerStatusMonitorStatusInfo t);
	}

	public interface IToolLicenses
	{
		void Refresh ();
		IToolLicense Get(uint keyType);
	}

	public interface IFolderUtils
	{
		string GetFullPath (IRegularFolder toFind);
	}

	public delegate void SolutionRemappingEventHandler (object source, SolutionRemappingEventArgs args);

	public delegate void StepItHandler (int nStep);

	public delegate void SetRangeHandler (int nMin, int nMax);

	/// <summary>
	/// cancelImport is passed by ref so a handler can set it to cancel, and each handler in a
	/// multicast list sees the value left by the one before it.
	/// </summary>
	public delegate void TaskImportItemMappingHandler (IRegularFolder folder, string path, IEnumerable<IImportItemHeader> entries, ref bool cancelImport);
	public delegate void ConfirmObjectReplaceHandler(string folder, IEnumerable<ObjectToReplace> entries, ref bool cancelImport);
	public interface IImportedItemsValueExtractor
	{
		event Func<bool> OnDisableOnImport;
		event Action OnHide;
		event StepItHandler OnStepIt;
		event SetRangeHandler OnSetRange;
		event EventHandler ImportFinished;
		event ConfirmObjectReplaceHandler OnItemMappingHandler;
		void Import(string path, IRegularFolder folder);
	}

    public interface IOEMService
    {
        string ClientName { get; }
        string LongProductName { get;  }
        string AboutDialogImagePath { get; }
        int MinimumPasswordLength { get; }
        string LicenseKey { get; }
        string ServerBuildNo{ get; }
        string CompanyName { get; }
        string CopyrightMessage { get; }
        /// <summary>
        /// poemData and length are ref so the method can hand back a native pointer and its byte
        /// count.
        /// </summary>
        void ExtractOEMAPData(byte licenseKeyType, ref IntPtr poemData, ref uint length);
    }
}
