/*
 * Keeps a PasswordBox's Password, which cannot be data-bound directly, in step with the bindable
 * BoundPassword attached property. A change to BoundPassword is written into the box, and the
 * box's PasswordChanged event writes back into BoundPassword. The private UpdatingPassword flag
 * marks that write-back, so the first path does not assign Password again. BindPassword turns the
 * event subscription on and off.
 */
using System.Windows;
using System.Windows.Controls;

namespace BPAClientControl.Services.Behaviours
{
    public static class PasswordBoxHelper
    {
        public static readonly DependencyProperty BoundPassword = DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxHelper), new PropertyMetadata(string.Empty, OnBoundPasswordChanged));
        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached("BindPassword", typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(true, OnBindPasswordChanged));
        private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached("UpdatingPassword", typeof(bool), typeof(PasswordBoxHelper), new PropertyMetadata(false));

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = d as PasswordBox;
            if (d == null || !GetBindPassword(d))
            {
                return;
            }
            // Detaching first keeps the Password assignment from re-entering
            // HandlePasswordChanged, and adding it back afterwards leaves one subscription even if
            // one already existed.
            box.PasswordChanged -= HandlePasswordChanged;
            string newPassword = (string)e.NewValue;
            // When the change came from HandlePasswordChanged, the box already holds this value,
            // so it is not assigned back.
            if (!GetUpdatingPassword(box))
            {
                box.Password = newPassword;
            }
            box.PasswordChanged += HandlePasswordChanged;
        }

        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox box = dp as PasswordBox;
            if (box == null)
            {
                return;
            }
            bool wasBound = (bool)e.OldValue;
            bool needToBind = (bool)e.NewValue;
            // Removing the handler for the old value and adding it for the new one keeps the
            // subscription in line with the flag when it is toggled.
            if (wasBound)
            {
                box.PasswordChanged -= HandlePasswordChanged;
            }
            if (needToBind)
            {
                box.PasswordChanged += HandlePasswordChanged;
            }
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as PasswordBox;
            // The flag is set only while SetBoundPassword runs, so OnBoundPasswordChanged skips
            // writing the same text back into the box.
            SetUpdatingPassword(box, true);
            SetBoundPassword(box, box.Password);
            SetUpdatingPassword(box, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string GetBoundPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(BoundPassword);
        }

        public static void SetBoundPassword(DependencyObject dp, string value)
        {
            dp.SetValue(BoundPassword, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }
}
