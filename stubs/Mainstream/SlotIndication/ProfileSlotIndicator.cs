// Stand-in for the framework's indicator of the mouse's selected profile slot.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Saitek.RATPro.SlotIndication
{
	/// <summary>
	/// Four dots, one per slot: the selected slot's dot in its colour, the others grey.
	/// </summary>
	public class ProfileSlotIndicator : UserControl
	{
		private const int SlotCount = 4;

		private readonly RatProInterface m_rat;
		private readonly FourColour m_colours;
		private readonly Ellipse[] m_dots = new Ellipse[SlotCount];

		/// <summary>
		/// Builds the dots and follows the selected slot of rat from then on.
		/// </summary>
		public ProfileSlotIndicator(RatProInterface rat, FourColour colours)
		{
			m_rat = rat;
			m_colours = colours;

			StackPanel dots = new StackPanel() { Orientation = Orientation.Horizontal };
			for (int slot = 0; slot < SlotCount; slot++)
			{
				m_dots[slot] = new Ellipse() { Width = 12, Height = 12, Margin = new Thickness(2), Stroke = Brushes.DimGray, StrokeThickness = 1 };
				dots.Children.Add(m_dots[slot]);
			}
			Content = dots;

			m_rat.SelectedProfileChanged += Event_SlotChanged;
			m_rat.ProfileDeviceUpdated += Event_SlotChanged;
			ShowSelectedSlot();
		}

		/// <summary>
		/// Reads the selected slot from the device (0xFF means none) and colours the dots.
		/// </summary>
		private void ShowSelectedSlot()
		{
			int selected = m_rat.SelectedProfile;
			for (int slot = 0; slot < SlotCount; slot++)
				m_dots[slot].Fill = slot == selected ? new SolidColorBrush(m_colours[slot]) : Brushes.LightGray;
		}

		private void Event_SlotChanged(object sender, EventArgs e)
		{
			// The device's events may come from another thread.
			Dispatcher.BeginInvoke(new Action(ShowSelectedSlot));
		}
	}
}
