// Stand-in for the control library's saturation/value square of a colour picker.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Saitek.WPF_ControlLib.Colour
{
	/// <summary>
	/// Shows the saturation/value square of a hue: white to the hue from left to right, darkening
	/// to black from top to bottom.
	/// </summary>
	[TemplatePart(Name = "PART_Hue", Type = typeof(Rectangle))]
	public class SvSelection : Control
	{
		public static readonly DependencyProperty HueProperty = DependencyProperty.Register(
			"Hue", typeof(Color), typeof(SvSelection), new PropertyMetadata(Colors.Red, Event_HueChanged));

		private Rectangle m_hueRectangle;

		static SvSelection()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SvSelection), new FrameworkPropertyMetadata(typeof(SvSelection)));
		}

		/// <summary>The hue the square shows at full saturation and value.</summary>
		public Color Hue
		{
			get { return (Color)GetValue(HueProperty); }
			set { SetValue(HueProperty, value); }
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			m_hueRectangle = GetTemplateChild("PART_Hue") as Rectangle;
			UpdateHue();
		}

		private static void Event_HueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((SvSelection)d).UpdateHue();
		}

		private void UpdateHue()
		{
			if (m_hueRectangle != null)
			{
				m_hueRectangle.Fill = new LinearGradientBrush(Colors.White, Hue, 0.0);
			}
		}
	}
}
