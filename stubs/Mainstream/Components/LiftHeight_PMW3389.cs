// Stand-in for the host shell's PMW3389 lift-off height picker.
using System.Windows;
using System.Windows.Controls;
using Saitek.Devices.Sensors.PMW3389;

namespace Saitek.Branding.Mainstream
{
	/// <summary>
	/// Five choices of lift-off height (heights 0 to 3 and a calibrated height) and the state of
	/// the calibration.
	/// </summary>
	public class LiftHeight_PMW3389 : UserControl
	{
		public enum CALIBRATState
		{
			NOT_CALIBRATED,
			CALIBRATED,
			CALIBRATING
		}

		public delegate void ValueChangeEventHandler(LiftHeight.Distance value);

		#region Data Members

		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
			"Value", typeof(LiftHeight.Distance), typeof(LiftHeight_PMW3389),
			new FrameworkPropertyMetadata(LiftHeight.Distance.Value0, Event_ValueChanged));

		private static readonly LiftHeight.Distance[] s_distances =
		{
			LiftHeight.Distance.Value0,
			LiftHeight.Distance.Value1,
			LiftHeight.Distance.Value2,
			LiftHeight.Distance.Value3,
			LiftHeight.Distance.CALIBRATE
		};

		private readonly RadioButton[] m_choices = new RadioButton[s_distances.Length];
		private readonly TextBlock m_state;

		/// <summary>
		/// True while the choices follow a Value set from code, so no event is raised.
		/// </summary>
		private bool m_updatingChoices;

		#endregion

		#region Constructors

		public LiftHeight_PMW3389()
		{
			StackPanel choices = new StackPanel() { Orientation = Orientation.Horizontal };
			for (int i = 0; i < s_distances.Length; i++)
			{
				string label = s_distances[i] == LiftHeight.Distance.CALIBRATE ? "CALIBRATE" : i.ToString();
				m_choices[i] = new RadioButton() { Content = label, Tag = s_distances[i], Margin = new Thickness(4) };
				m_choices[i].Checked += Event_Choice_Checked;
				choices.Children.Add(m_choices[i]);
			}

			m_state = new TextBlock() { Margin = new Thickness(4) };

			StackPanel panel = new StackPanel();
			panel.Children.Add(choices);
			panel.Children.Add(m_state);
			Content = panel;

			ShowValue(Value);
			SetCALIBRATState(CALIBRATState.NOT_CALIBRATED);
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised when the user picks a height.
		/// </summary>
		public event ValueChangeEventHandler ValueChangeEvent;

		#endregion

		#region Properties

		/// <summary>
		/// The chosen height; setting it from code raises no ValueChangeEvent.
		/// </summary>
		public LiftHeight.Distance Value
		{
			get { return (LiftHeight.Distance)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shows the state of the calibration.
		/// </summary>
		public void SetCALIBRATState(CALIBRATState state)
		{
			switch (state)
			{
				case CALIBRATState.CALIBRATED:
					m_state.Text = "Calibrated";
					break;
				case CALIBRATState.CALIBRATING:
					m_state.Text = "Calibrating...";
					break;
				default:
					m_state.Text = "Not calibrated";
					break;
			}
		}

		/// <summary>
		/// Checks the choice of the height; a height with no choice unchecks them all.
		/// </summary>
		private void ShowValue(LiftHeight.Distance value)
		{
			m_updatingChoices = true;
			foreach (RadioButton choice in m_choices)
				choice.IsChecked = (LiftHeight.Distance)choice.Tag == value;
			m_updatingChoices = false;
		}

		#endregion

		#region Event Handlers

		private static void Event_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((LiftHeight_PMW3389)d).ShowValue((LiftHeight.Distance)e.NewValue);
		}

		private void Event_Choice_Checked(object sender, RoutedEventArgs e)
		{
			if (m_updatingChoices)
				return;

			LiftHeight.Distance value = (LiftHeight.Distance)((RadioButton)sender).Tag;
			Value = value;
			ValueChangeEvent?.Invoke(value);
		}

		#endregion
	}
}
