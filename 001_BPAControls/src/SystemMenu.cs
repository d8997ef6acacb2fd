/*
 * Defines a WPF control with no logic of its own that exposes minimize, maximize, restore and
 * close commands and two Boolean box flags as dependency properties, so a template or host window
 * can bind them. The static constructor registers all of them once and sets the default style key
 * to this type, so the visuals come from a theme style keyed by SystemMenu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BPAControls
{
    public class SystemMenu : Control
    {
		public static readonly DependencyProperty OnMinimizeProperty;
		public static readonly DependencyProperty MinimizeBoxProperty;

		public static readonly DependencyProperty OnMaximizeProperty;
		public static readonly DependencyProperty MaximizeBoxProperty;
		public static readonly DependencyProperty OnRestoreProperty;

		public static readonly DependencyProperty OnCloseProperty;

		public ICommand OnMinimize
		{
			get => (ICommand)GetValue(OnMinimizeProperty);
			set => SetValue(OnMinimizeProperty, value);
		}

		public Boolean MinimizeBox
		{
			get => (Boolean)GetValue(MinimizeBoxProperty);
			set => SetValue(MinimizeBoxProperty, value);
		}



		public ICommand OnMaximize
		{
			get => (ICommand)GetValue(OnMaximizeProperty);
			set => SetValue(OnMaximizeProperty, value);
		}

		public Boolean MaximizeBox
		{
			get => (Boolean)GetValue(MaximizeBoxProperty);
			set => SetValue(MaximizeBoxProperty, value);
		}


		public ICommand OnRestore
		{
			get => (ICommand)GetValue(OnRestoreProperty);
			set => SetValue(OnRestoreProperty, value);
		}

		public ICommand OnClose
		{
			get => (ICommand)GetValue(OnCloseProperty);
			set => SetValue(OnCloseProperty, value);
		}

		static SystemMenu()
		{
			// No metadata is given, so the Boolean properties default to false and the commands to
			// null until they are set or bound.
			OnMinimizeProperty = DependencyProperty.Register("OnMinimize", typeof(ICommand), typeof(SystemMenu));
			MinimizeBoxProperty = DependencyProperty.Register("MinimizeBox", typeof(Boolean), typeof(SystemMenu));

			OnMaximizeProperty = DependencyProperty.Register("OnMaximize", typeof(ICommand), typeof(SystemMenu));
			MaximizeBoxProperty = DependencyProperty.Register("MaximizeBox", typeof(Boolean), typeof(SystemMenu));
			// OnRestore has no box flag of its own.
			OnRestoreProperty = DependencyProperty.Register("OnRestore", typeof(ICommand), typeof(SystemMenu));

			OnCloseProperty = DependencyProperty.Register("OnClose", typeof(ICommand), typeof(SystemMenu));

			// Without this, WPF would look up the base Control style instead of one keyed by
			// SystemMenu.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SystemMenu), new FrameworkPropertyMetadata(typeof(SystemMenu)));
		}
    }
}
