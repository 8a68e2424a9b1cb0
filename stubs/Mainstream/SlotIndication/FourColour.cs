// Stand-in for the framework's colours of the four profile slots.
using System.Windows.Media;

namespace Saitek.RATPro.SlotIndication
{
	/// <summary>
	/// The colour of each of four profile slots: red, green, blue and yellow.
	/// </summary>
	public class FourColour
	{
		private readonly Color[] m_colours = { Colors.Red, Colors.Green, Colors.Blue, Colors.Yellow };

		/// <summary>
		/// The colour of slot 0 to 3.
		/// </summary>
		public Color this[int slot]
		{
			get { return m_colours[slot]; }
		}
	}
}
