using System;
using System.Globalization;
using System.Windows;
using BPAClientServices.Interfaces;
using Microsoft.Win32;

namespace BPAClientServices.Services
{
    /// <summary>
    /// Position, size and state of a dialog or editor window, kept per layout id in the client's
    /// registry key (HKCU) between runs.
    /// </summary>
    public static class ProcessEditorSizeService
    {
        private const string KeyPath = @"SOFTWARE\Allador Software\TaskCentre\Client\Layouts\";

        /// <summary>The saved layout of the item, or null when none was saved.</summary>
        public static WindowLayout Get(ILayoutObjectData item)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KeyPath + item.LayoutID))
            {
                if (key == null)
                    return null;
                try
                {
                    return new WindowLayout
                    {
                        Left = Read(key, "Left"),
                        Top = Read(key, "Top"),
                        Width = Read(key, "Width"),
                        Height = Read(key, "Height"),
                        State = (WindowState)Enum.Parse(typeof(WindowState), (string)key.GetValue("State"))
                    };
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>The saved layout of a legacy tool's object browser.</summary>
        public static WindowLayout GetLegacyBrowser(ILayoutObjectData browser)
        {
            return Get(browser);
        }

        public static void Save(ILayoutObjectData item, WindowLayout layout)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KeyPath + item.LayoutID))
            {
                key.SetValue("Left", layout.Left.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Top", layout.Top.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Width", layout.Width.ToString(CultureInfo.InvariantCulture));
                key.SetValue("Height", layout.Height.ToString(CultureInfo.InvariantCulture));
                key.SetValue("State", layout.State.ToString());
            }
        }

        private static double Read(RegistryKey key, string name)
        {
            return double.Parse((string)key.GetValue(name), CultureInfo.InvariantCulture);
        }
    }
}
