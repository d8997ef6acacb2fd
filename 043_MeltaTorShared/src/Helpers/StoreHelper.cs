using System;
using MeltaTor.Shared.Classes;
using MeltaTor.Shared.Delegates;

namespace MeltaTor.Shared.Helpers
{
    /// <summary>
    /// Facade of the product's store engine: the store settings it keeps in the product's registry
    /// key and the progress callbacks it reports store migrations through.
    /// </summary>
    public static class StoreHelper
    {
        /// <summary>Registry value holding the store kind: "SQL" or "INT".</summary>
        public const string StoreTypeValueName = "StoreType";

        /// <summary>Registry value holding the folder of the internal store.</summary>
        public const string InternalStorePathValueName = "InternalStorePath";

        private static SetProgressLabelCallBack _labelCallBack;
        private static SetUpdateProgressCallBack _progressCallBack;

        /// <summary>Callbacks the store engine reports migration progress through.</summary>
        public static void RegisterProgressFnc(SetProgressLabelCallBack labelCallBack, SetUpdateProgressCallBack progressCallBack)
        {
            _labelCallBack = labelCallBack;
            _progressCallBack = progressCallBack;
        }

        /// <summary>Reports a migration stage to the registered callbacks.</summary>
        public static void ReportProgress(int labelNumber, int total, int stage)
        {
            _labelCallBack?.Invoke(labelNumber);
            _progressCallBack?.Invoke(total, stage);
        }

        /// <summary>The internal store folder, or "" when none is registered.</summary>
        public static void GetInternalStoreInfoReg(out string path)
        {
            path = TaskCentreHelper.GetRegString(InternalStorePathValueName, string.Empty);
        }

        public static StoreMode GetStoreMode()
        {
            string type = TaskCentreHelper.GetRegString(StoreTypeValueName, string.Empty);
            if (string.Equals(type, "SQL", StringComparison.OrdinalIgnoreCase))
            {
                return StoreMode.SQL;
            }
            if (string.Equals(type, "INT", StringComparison.OrdinalIgnoreCase))
            {
                return StoreMode.Internal;
            }
            return StoreMode.Unknown;
        }
    }
}
