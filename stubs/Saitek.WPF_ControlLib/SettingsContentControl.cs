// Stand-in for the control library's settings page frame: the page, its description and the Apply and Reset buttons.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Saitek.WPF_ControlLib
{
	/// <summary>
	/// Frames a settings page: shows the content, the description under it and a row of
	/// Apply and Reset buttons. A button is shown only while its command is set.
	/// </summary>
	public class SettingsContentControl : ContentControl
	{
		#region Dependency properties

		public static readonly DependencyProperty SettingDescriptionProperty = DependencyProperty.Register(
			"SettingDescription", typeof(string), typeof(SettingsContentControl), new PropertyMetadata(null));

		public static readonly DependencyProperty ApplyContentProperty = DependencyProperty.Register(
			"ApplyContent", typeof(object), typeof(SettingsContentControl), new PropertyMetadata("APPLY"));

		public static readonly DependencyProperty ResetContentProperty = DependencyProperty.Register(
			"ResetContent", typeof(object), typeof(SettingsContentControl), new PropertyMetadata("RESET"));

		public static readonly DependencyProperty ResetToFactoryDefaultsContentProperty = DependencyProperty.Register(
			"ResetToFactoryDefaultsContent", typeof(object), typeof(SettingsContentControl), new PropertyMetadata("RESET TO FACTORY DEFAULTS"));

		public static readonly DependencyProperty ApplyCommandProperty = DependencyProperty.Register(
			"ApplyCommand", typeof(ICommand), typeof(SettingsContentControl), new PropertyMetadata(null));

		public static readonly DependencyProperty ResetCommandProperty = DependencyProperty.Register(
			"ResetCommand", typeof(ICommand), typeof(SettingsContentControl), new PropertyMetadata(null));

		#endregion

		static SettingsContentControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SettingsContentControl), new FrameworkPropertyMetadata(typeof(SettingsContentControl)));
		}

		#region Properties

		/// <summary>The text describing the setting, shown under the content.</summary>
		public string SettingDescription
		{
			get { return (string)GetValue(SettingDescriptionProperty); }
			set { SetValue(SettingDescriptionProperty, value); }
		}

		public object ApplyContent
		{
			get { return GetValue(ApplyContentProperty); }
			set { SetValue(ApplyContentProperty, value); }
		}

		public object ResetContent
		{
			get { return GetValue(ResetContentProperty); }
			set { SetValue(ResetContentProperty, value); }
		}

		/// <summary>Set by the views; the frame has no button that shows it.</summary>
		public object ResetToFactoryDefaultsContent
		{
			get { return GetValue(ResetToFactoryDefaultsContentProperty); }
			set { SetValue(ResetToFactoryDefaultsContentProperty, value); }
		}

		/// <summary>The Apply button's command; the button is hidden while this is null.</summary>
		public ICommand ApplyCommand
		{
			get { return (ICommand)GetValue(ApplyCommandProperty); }
			set { SetValue(ApplyCommandProperty, value); }
		}

		/// <summary>The Reset button's command; the button is hidden while this is null.</summary>
		public ICommand ResetCommand
		{
			get { return (ICommand)GetValue(ResetCommandProperty); }
			set { SetValue(ResetCommandProperty, value); }
		}

		#endregion
	}
}
