using System.Windows.Controls;
using System.Windows;

namespace RATS3.Views
{
	/// <summary>
	/// Interaction logic for ColourEditorView.xaml
	/// </summary>
	public partial class ColourEditorView : UserControl
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ColourEditorView"/> class.
		/// </summary>
		public ColourEditorView()
		{
			InitializeComponent();
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Event handler for White button.
		/// Sets the Leds to white.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void White_Button_Click(object sender, RoutedEventArgs e)
		{
			// The sliders run from 0 to 255, so these presets use the full channel range.
			w_blueSlider.Value = 255;
			w_greenSlider.Value = 255;
			w_redSlider.Value = 255;
		}

		/// <summary>
		/// Event handler for Blue button.
		/// Sets the Leds to blue.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Blue_Button_Click(object sender, RoutedEventArgs e)
		{
			w_blueSlider.Value = 255;
			w_greenSlider.Value = 0;
			w_redSlider.Value = 0;
		}

		/// <summary>
		/// Event handler for Off button.
		/// Sets the Leds to off.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Off_Button_Click(object sender, RoutedEventArgs e)
		{
            w_blueSlider.Value = 0;
            w_redSlider.Value = 0;
            w_greenSlider.Value = 0;
		}

		/// <summary>
		/// Event handler for Green button.
		/// Sets the Leds to green.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Green_Button_Click(object sender, RoutedEventArgs e)
		{
			w_greenSlider.Value = 255;
			w_blueSlider.Value = 0;
			w_redSlider.Value = 0;
		}

		/// <summary>
		/// Event handler for Red button.
		/// Sets the Leds to red.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Red_Button_Click(object sender, RoutedEventArgs e)
		{
            w_redSlider.Value = 255;
            w_blueSlider.Value = 0;
            w_greenSlider.Value = 0;
		}

		/// <summary>
		/// Red and blue at full strength with green off.
		/// </summary>
		private void Magenta_Button_Click(object sender, RoutedEventArgs e)
		{
			w_redSlider.Value = 255;
			w_blueSlider.Value = 255;
			w_greenSlider.Value = 0;
		}

		/// <summary>
		/// Green and blue at full strength with red off.
		/// </summary>
		private void Cyan_Button_Click(object sender, RoutedEventArgs e)
		{
			w_blueSlider.Value = 255;
			w_greenSlider.Value = 255;
			w_redSlider.Value = 0;
		}

		/// <summary>
		/// Red and green at full strength with blue off.
		/// </summary>
		private void Yellow_Button_Click(object sender, RoutedEventArgs e)
		{
			w_redSlider.Value = 255;
			w_greenSlider.Value = 255;
			w_blueSlider.Value = 0;
		}

		/// <summary>
		/// Green at 165 with full red gives orange (255, 165, 0).
		/// </summary>
		private void Orange_Button_Click(object sender, RoutedEventArgs e)
		{
			w_redSlider.Value = 255;
			w_greenSlider.Value = 165;
			w_blueSlider.Value = 0;
		}

		/// <summary>
		/// Brown is 165, 42, 42.
		/// </summary>
		private void Brown_Button_Click(object sender, RoutedEventArgs e)
		{
			w_redSlider.Value = 165;
			w_greenSlider.Value = 42;
			w_blueSlider.Value = 42;
		}

		#endregion

	}
}
