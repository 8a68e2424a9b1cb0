// Stand-in for the host shell's editable DPI value of one DPI level.
using System.ComponentModel;

namespace Saitek.Branding.Mainstream.Models.Device
{
	/// <summary>
	/// The X and Y DPI of a level and whether they are linked, with change notification.
	/// </summary>
	public class ObservableDpiValue : INotifyPropertyChanged
	{
		private ushort m_xValue;
		private ushort m_yValue;
		private bool m_linked;

		public ObservableDpiValue(ushort x, ushort y, bool linked)
		{
			m_xValue = x;
			m_yValue = y;
			m_linked = linked;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ushort XValue
		{
			get { return m_xValue; }
			set
			{
				if (m_xValue == value)
					return;
				m_xValue = value;
				OnPropertyChanged("XValue");
			}
		}

		public ushort YValue
		{
			get { return m_yValue; }
			set
			{
				if (m_yValue == value)
					return;
				m_yValue = value;
				OnPropertyChanged("YValue");
			}
		}

		/// <summary>
		/// True when X and Y are set together.
		/// </summary>
		public bool Linked
		{
			get { return m_linked; }
			set
			{
				if (m_linked == value)
					return;
				m_linked = value;
				OnPropertyChanged("Linked");
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
