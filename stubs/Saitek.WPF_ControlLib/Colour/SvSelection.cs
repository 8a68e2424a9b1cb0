// Stand-in for the control library's saturation/value square of a colour picker.
using System.Windows;
using System.Windows.Controls;

namespace Saitek.WPF_ControlLib.Colour
{
	/// <summary>
	/// Shows the saturation/value square of a colour picker, darkening to black from top to bottom.
	/// </summary>
	public class SvSelection : Control
	{
		static SvSelection()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SvSelection), new FrameworkPropertyMetadata(typeof(SvSelection)));
		}
	}
}
