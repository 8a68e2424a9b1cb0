// Stand-in for the control library's command that calls delegates.
using System;
using System.Windows.Input;

namespace Saitek.WPF_ControlLib.MVVM
{
	/// <summary>
	/// A command that runs a delegate; CanExecuteChanged is raised only by RaiseCanExecuteChanged.
	/// </summary>
	public class DelegateCommand : ICommand
	{
		private readonly Action<object> m_execute;
		private readonly Predicate<object> m_canExecute;

		public event EventHandler CanExecuteChanged;

		/// <param name="execute">Run by Execute.</param>
		/// <param name="canExecute">Asked by CanExecute; null means the command can always execute.</param>
		public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
		{
			m_execute = execute;
			m_canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return m_canExecute == null || m_canExecute(parameter);
		}

		public void Execute(object parameter)
		{
			if (m_execute != null)
			{
				m_execute(parameter);
			}
		}

		public void RaiseCanExecuteChanged()
		{
			EventHandler handler = CanExecuteChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
