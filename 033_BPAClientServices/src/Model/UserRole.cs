/*
 * Administrator roles as bit flags. Each role is its own power of two, so several roles combine in
 * one int; for example, SystemAdministrator | TaskAdministrator is 0x11. None is 0, and
 * HasFlag(None) is always true.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace BPAClientServices.Model
{
    [Flags]
    public enum UserRole : int
    {
        None = 0x00000000,
        [Description("IsSystemAdministrator")]
        SystemAdministrator = 0x00000001,
        [Description("IsSecurityAdministrator")]
        SecurityAdministrator = 0x00000002,
        [Description("IsServerAdministrator")]
        ServerAdministrator = 0x00000004,
        [Description("IsToolAdministrator")]
        ToolAdministrator = 0x00000008,
        [Description("IsTaskAdministrator")]
        TaskAdministrator = 0x00000010,
        [Description("IsVariableAdministrator")]
        VariableAdministrator = 0x00000020,
        [Description("IsFormulaAdministrator")]
        FormulaAdministrator = 0x00000040,
        [Description("IsFunctionAdministrator")]
        FunctionAdministrator = 0x00000080,
        [Description("IsRepositoryAdministrator")]
        RepositoryAdministrator = 0x00000100,
        /// <summary>
        /// Equals 0x0A, so HasFlag with this value is true only when both the Security and Tool
        /// bits are set.
        /// </summary>
        ToolOrSecurityAdministrator = 0x00000002 | 0x00000008
    }
}
