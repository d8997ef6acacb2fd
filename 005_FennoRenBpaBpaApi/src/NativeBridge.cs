// Managed rewrite of the parts of the native bridge (037, C++/CLI) that this assembly calls:
// the tool configuration host, the language service and the variable values builder. The other
// halves of these partial classes (fields, Dispose) are 037's src/FennoRen/Bpa/BpaApi/Methods.General.cs.
using System;
using System.Runtime.InteropServices;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// A tool's configuration COM object, reached through its configuration and import/export
    /// services.
    /// </summary>
    internal interface IToolConfigWrapper : IAPConfigServices, IAPImportExportServices, IDisposable
    {
    }

    /// <summary>
    /// Creates the configuration object of a tool from its class id and hands the calls on to
    /// it; disposing releases the object.
    /// </summary>
    partial class ToolConfigWrapper : IToolConfigWrapper
    {
        public ToolConfigWrapper(Guid toolConfigClsId)
        {
            var type = Type.GetTypeFromCLSID(toolConfigClsId, true);
            _targetComObject = Activator.CreateInstance(type);
        }

        private IAPConfigServices ConfigServices => (IAPConfigServices)Target;

        private IAPImportExportServices ImportExportServices => (IAPImportExportServices)Target;

        private object Target => _targetComObject ?? throw new ObjectDisposedException(nameof(ToolConfigWrapper));

        public void Init(IStoreMain pConfigStore, IStoreMain pLogStore, IAPConfigCallback pCallback, IWENTRYID eidAPDRoot, int bNewAction, byte[] rgbReserved)
            => ConfigServices.Init(pConfigStore, pLogStore, pCallback, eidAPDRoot, bNewAction, rgbReserved);

        public void SetActionData(IWENTRYID eidTask, IWENTRYID eidAction, byte[] rgbData)
            => ConfigServices.SetActionData(eidTask, eidAction, rgbData);

        public byte[] GetActionData(ref IWENTRYID peidTask, ref IWENTRYID peidAction)
            => ConfigServices.GetActionData(ref peidTask, ref peidAction);

        public void UpdateActionAttributes(string bstrName, string bstrDescription, object varReserved)
            => ConfigServices.UpdateActionAttributes(bstrName, bstrDescription, varReserved);

        public byte[] GetImpExpData(IStoreMain pConfigStore, IMPEXP_OPERATION operation, byte[] rgbData, IAPImportExportCallback pCallback)
            => ImportExportServices.GetImpExpData(pConfigStore, operation, rgbData, pCallback);

        public bool HasOutput() => ConfigServices.HasOutput();

        public byte[] GetSelectedInParams() => ConfigServices.GetSelectedInParams();

        private void DestroySchema()
        {
            if (_targetComObject != null && Marshal.IsComObject(_targetComObject))
            {
                Marshal.ReleaseComObject(_targetComObject);
            }
            _targetComObject = null;
        }
    }

    /// <summary>
    /// Texts from the server are looked up in the product's language resource DLL, which is not
    /// part of this build, so the text comes back as the server sent it.
    /// </summary>
    partial class NativeLanguageService
    {
        public string Translate(string text)
        {
            return text;
        }
    }

    /// <summary>
    /// Builds the variable values chunk (TVVD) of a task's disabled-state entry: a chunk set whose
    /// chunk -1 holds the number of values as a DWORD (the default TVVD is the same set with 0),
    /// and whose chunks 0 to n-1 each hold one variable's value as a chunk set with the variable's
    /// name (NAME) and its value as text (VVAL), the text form TaskVariable.Save stores. An
    /// encrypted variable's value is left out (NAME only): it is not written in plain text.
    /// </summary>
    partial class BuildVarValsChunkBuilder
    {
        public byte[] BuildVarVals(IntPtr clientConnector, IEntryId entryId, ITaskVariable[] variables)
        {
            var varVals = new ManagedCData();
            varVals.AddDWORDChunk(-1, variables.Length);
            for (var i = 0; i < variables.Length; i++)
            {
                var varVal = new ManagedCData().AddName(variables[i].Name);
                if (!variables[i].IsEncrypted)
                    varVal.AddTextChunk("VVAL", (variables[i].Value ?? "").ToString());
                varVals.AddChunk(i, varVal.GetChunkData());
            }
            return varVals.GetChunkData();
        }
    }
}

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Reads the main licence key the server holds, through the licensing of the server this
    /// session is logged on to. A server without a main licence gives an empty key.
    /// </summary>
    internal class OemServiceNative
    {
        private readonly Func<ITSLicensingWithErrorHandling> _getLicensing;

        public OemServiceNative(Func<ITSLicensingWithErrorHandling> getLicensing)
        {
            _getLicensing = getLicensing;
        }

        public string GetMainLicenseKey(string server)
        {
            _getLicensing().GetMainLicense(out var licenseEntry);
            return licenseEntry.LicenseKey.szLicenseKey ?? string.Empty;
        }
    }
}
