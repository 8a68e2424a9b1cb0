// Stand-in for the control library's on/off switch for a mouse's angle snapping.
using System.Windows;
using System.Windows.Controls;

namespace Saitek.WPF_ControlLib.Mice
{
	/// <summary>
	/// An on/off switch: a toggle button showing OnLabel while IsOn and OffLabel otherwise.
	/// </summary>
	public class AngleSnapControl : Control
	{
		public static readonly DependencyProperty IsOnProperty = DependencyProperty.Register(
			"IsOn", typeof(bool), typeof(AngleSnapControl),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty OnLabelProperty = DependencyProperty.Register(
			"OnLabel", typeof(string), typeof(AngleSnapControl), new PropertyMetadata("ON"));

		public static readonly DependencyProperty OffLabelProperty = DependencyProperty.Register(
			"OffLabel", typeof(string), typeof(AngleSnapControl), new PropertyMetadata("OFF"));

		static AngleSnapControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AngleSnapControl), new FrameworkPropertyMetadata(typeof(AngleSnapControl)));
		}

		public bool IsOn
		{
			get { return (bool)GetValue(IsOnProperty); }
			set { SetValue(IsOnProperty, value); }
		}

		public string OnLabel
		{
			get { return (string)GetValue(OnLabelProperty); }
			set { SetValue(OnLabelProperty, value); }
		}

		public string OffLabel
		{
			get { return (string)GetValue(OffLabelProperty); }
			set { SetValue(OffLabelProperty, value); }
		}
	}
}
