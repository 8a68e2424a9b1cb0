using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using RATS3.ViewModels;
using Saitek.WPF_ControlLib;



namespace RATS3.Controls
{
	/// <summary>
	/// This is a control that represents the background colour effects control for the 6 colour zones.
	/// </summary>
	public class BackgroundColourEffectsControl : Control
	{
		/// <summary>
		/// Store the dependency properties.
		/// </summary>
		public static readonly DependencyProperty VisibleColourProperty;
		/// <summary>
		/// Both properties are registered in the static constructor, so they exist before any
		/// instance or style reads them.
		/// </summary>
		public static readonly DependencyProperty GlowOpacityProperty;

		/// <summary>
		/// Static constructor to setup the dependency properties.
		/// </summary>
		static BackgroundColourEffectsControl()
		{	// OK to register our dependency properties.

			// Register the dependency property and provide it with metadata.
			VisibleColourProperty = DependencyProperty.Register
			(
				"VisibleColour", //name
				typeof(Color), // value type
				typeof(BackgroundColourEffectsControl), // owner
				new UIPropertyMetadata(Colors.White) // default value
			);

			// Register the dependency property and provide it with metadata.
			GlowOpacityProperty = DependencyProperty.Register
			(
				"GlowOpacity", //name
				typeof(double), // value type
				typeof(BackgroundColourEffectsControl), // owner
				new UIPropertyMetadata(1.0) // default value
			);

			// Override the default style key for this control.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata
			(
				typeof(BackgroundColourEffectsControl),
				new FrameworkPropertyMetadata(typeof(BackgroundColourEffectsControl))
			);
		}


		/// <summary>
		/// WPF property mapped to the dependency property VisibleColourProperty
		/// </summary>
		public Color VisibleColour
		{
			// The cast is valid because the property is registered as Color with a Color default
			// of white.
			get { return (Color)GetValue(VisibleColourProperty); }
			set { SetValue(VisibleColourProperty, value); }
		}


		/// <summary>
		/// WPF property mapped to the dependency property GlowOpacityProperty
		/// </summary>
		public double GlowOpacity
		{
			// Registered as double with a default of 1.0, so the glow is fully opaque unless a
			// style or binding lowers it.
			get { return (double)GetValue(GlowOpacityProperty); }
			set { SetValue(GlowOpacityProperty, value); }
		}
	}
}
