// Stand-in for the control library's base of view models (property change notification).
using System.Collections.Generic;
using System.ComponentModel;

namespace Saitek.WPF_ControlLib.MVVM
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected ViewModelBase()
		{
		}

		/// <summary>Raises PropertyChanged; overrides call the base to keep it raised.</summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Stores <paramref name="value"/> in <paramref name="field"/> and raises OnPropertyChanged
		/// when it differs; returns whether it changed.
		/// </summary>
		protected bool Set<T>(string propertyName, ref T field, T value)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}
	}
}
