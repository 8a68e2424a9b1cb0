// Stand-in for the control library's slider that the mouse wheel moves.
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Saitek.WPF_ControlLib
{
	/// <summary>
	/// A slider whose value the mouse wheel moves by SmallChange, within Minimum and Maximum.
	/// It keeps the Slider's default style.
	/// </summary>
	public class ScrollWheelSlider : Slider
	{
		protected override void OnMouseWheel(MouseWheelEventArgs e)
		{
			double step = e.Delta > 0 ? SmallChange : (e.Delta < 0 ? -SmallChange : 0);
			Value = Math.Max(Minimum, Math.Min(Maximum, Value + step));
			e.Handled = true;
		}
	}
}
