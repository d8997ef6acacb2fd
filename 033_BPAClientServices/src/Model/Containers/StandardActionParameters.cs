/*
 * Produces the list of standard per-action parameters that GetStandardActionProps reports, each a
 * by-value ParameterInfo tied to the given action name and entry ID.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IWTYPESLib;

namespace BPAClientServices.Model.Containers
{
    public static class StandardActionParameters
    {
        /// <summary>
        /// Yields twelve entries in a fixed order, so position identifies each property; the
        /// sequence is lazy and rebuilt on every enumeration.
        /// </summary>
        public static IEnumerable<ParameterInfo> Create(string actionName, IWENTRYID actionEid)
        {
            yield return Create("Name", (int)VarEnum.VT_BSTR, actionName, actionEid);
            yield return Create("Description", (int)VarEnum.VT_BSTR, actionName, actionEid);
            yield return Create("Status", (int)VarEnum.VT_I4, actionName, actionEid);
            yield return Create("Started", (int)VarEnum.VT_DATE, actionName, actionEid);
            yield return Create("Finished", (int)VarEnum.VT_DATE, actionName, actionEid);
            yield return Create("RunCount", (int)VarEnum.VT_I4, actionName, actionEid);
            yield return Create("StatusText", (int)VarEnum.VT_BSTR, actionName, actionEid);
            yield return Create("ProgressText", (int)VarEnum.VT_BSTR, actionName, actionEid);
            yield return Create("StatusDescription", (int)VarEnum.VT_BSTR, actionName, actionEid);
            yield return Create("SuccessCount", (int)VarEnum.VT_I4, actionName, actionEid);
            yield return Create("FailCount", (int)VarEnum.VT_I4, actionName, actionEid);
            yield return Create("WarningCount", (int)VarEnum.VT_I4, actionName, actionEid);
        }

        /// <summary>
        /// The display name equals the parameter name, flags are zero, and the variant type is
        /// narrowed to ushort.
        /// </summary>
        static ParameterInfo Create(string name, int vt, string actionName, IWENTRYID actionEid) => new ParameterInfo
        {
            szParamName = name,
            szParamDispName = name,
            szActionName = actionName,
            dwFlags = 0,
            bByValue = true,
            vt = (ushort)vt,
            eidAction = actionEid
        };
    }
}
