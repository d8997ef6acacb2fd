/*
 * Code-behind for the login dialog. On load it starts a transparent login when the view model has
 * a default set and a forced login was not requested. It copies the password box's SecurePassword
 * into the view model on every change. It shows a caps-lock tooltip under the password box while
 * the box has focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BPAClientHost.BPAViewModel;
using BPAClientServices.BpaMessageBoxControl;
using FennoRen.Bpa.BpaApi;

namespace BPAClientHost.BPAView
{
  /// <summary>
  /// Interaction logic for LoginDlg.xaml
  /// </summary>
  public partial class LoginDlg
  {
    public LoginDlg() => InitializeComponent();

    private async void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
    {
      var vm = (BPAClientHost.BPAViewModel.Login)DataContext;

      //Check if we are forcing a manual login as requested the Resilient login
      if (vm.SetDefault && !vm.ForceLogin)
      {
        // IsBusy is set before the await, so it is already true while the login runs.
        vm.IsBusy = true;
        await vm.LoginTransparentAsync();
      }
    }

    private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Changing the selection clears the password, which raises PasswordChanged and so pushes the
      // empty password to the view model as well.
      TxtPassword?.Clear();
    }

    private void TxtPassword_PasswordChanged(object sender, RoutedEventArgs e)
    {
      ((BPAClientHost.BPAViewModel.Login)DataContext).Password = TxtPassword.SecurePassword;
    }

    private void PasswordBox_KeyDown(object sender, KeyEventArgs e)
    {
      HandleCapsLockTip(sender);
    }

    private void ComboBoxControlContent_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      this.ConnectionTypeCombo.IsDropDownOpen = true;
    }

    private void TxtPassword_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      HandleCapsLockTip(sender);
    }

    private void TxtPassword_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      HideCapsLockTip(sender);
    }

    private static void HandleCapsLockTip(object sender)
    {
      if ((Keyboard.GetKeyStates(Key.CapsLock) & KeyStates.Toggled) == KeyStates.Toggled)
        ShowCapsLockTip(sender);
      else
        HideCapsLockTip(sender);
    }

    private static void ShowCapsLockTip(object sender)
    {
      var box = sender as PasswordBox;
      if (box == null)
        return;

      // An existing tooltip means the tip is already shown; returning here avoids creating a new
      // one on every key press.
      if (box.ToolTip != null)
        return;

      var toolTip = new ToolTip()
      {
        PlacementTarget = box,
        Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom
      };
      box.ToolTip = toolTip;
      toolTip.IsOpen = true;
    }

    private static void HideCapsLockTip(object sender)
    {
      var box = sender as PasswordBox;
      if (box == null)
        return;

      if (box.ToolTip is ToolTip existingTip)
        existingTip.IsOpen = false;

      // Cleared so the next ShowCapsLockTip builds and opens a fresh tooltip.
      box.ToolTip = null;
    }
  }
}
