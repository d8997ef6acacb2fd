/*
 * Shows a tooltip under a PasswordBox while Caps Lock is toggled on, and removes it otherwise.
 * HandleCapsLockTip reads the key state and calls either ShowCapsLockTip or HideCapsLockTip, and
 * both of those ignore any sender that is not a PasswordBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BPAClientControl.BPAView.Templates
{
    class Common
    {
        internal static void HandleCapsLockTip(object sender, bool showCapsLockTooltipIfNeeded)
        {
            // The tip is shown only when Caps Lock is toggled and the caller allows it; if either
            // is false, the tip is hidden.
            if ((Keyboard.GetKeyStates(Key.Capital) & KeyStates.Toggled) == KeyStates.Toggled && showCapsLockTooltipIfNeeded)
            {
                ShowCapsLockTip(sender);
            }
            else
            {
                HideCapsLockTip(sender);
            }
        }

        private static void ShowCapsLockTip(object sender)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            // Any tooltip already set on the box is left in place, so repeated calls do not create
            // a second one.
            if (passwordBox.ToolTip != null)
            {
                return;
            }
            ToolTip tooltip = new ToolTip
            {
                Content = "Caps Lock is on",
                PlacementTarget = passwordBox,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
            };
            passwordBox.ToolTip = tooltip;
            tooltip.IsOpen = true;
        }

        private static void HideCapsLockTip(object sender)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            if (passwordBox.ToolTip is ToolTip toolTip)
            {
                toolTip.IsOpen = false;
            }
            // Clearing the tooltip lets the next ShowCapsLockTip call create a fresh one.
            passwordBox.ToolTip = null;
        }

    }
}
