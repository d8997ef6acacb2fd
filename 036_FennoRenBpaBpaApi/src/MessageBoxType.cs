/*
 * Combines one button set in the low nibble with one icon in the next. For example, YesNo |
 * IconWarning is 0x34.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;

    [Flags]
    public enum MessageBoxType
    {
        OK = 0x0000,

        OKCancel = 0x0001,

        AbortRetryIgnore = 0x0002,

        YesNoCancel = 0x0003,

        YesNo = 0x0004,

        RetryCancel = 0x0005,

        IconError = 0x0010,

        IconQuestion = 0x0020,

        IconWarning = 0x0030,

        IconAsterisk = 0x0040
    }
}
