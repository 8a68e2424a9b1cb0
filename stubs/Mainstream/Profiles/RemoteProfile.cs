// Stand-in for the host shell's explorer profile item: its Apply menu item, flags and events.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Saitek.Branding.Mainstream.Profiles
{
	/// <summary>
	/// The explorer's profile item, through which the explorer asks the plug-in to apply the
	/// document and lets it adjust the item's menu when the menu opens.
	/// </summary>
	public class RemoteProfile
	{
		#region Data Members

		private MenuItem m_applyMenuItem;

		#endregion

		#region Events

		/// <summary>
		/// Raised when the user applies the item; a handler that applies it sets Handled.
		/// </summary>
		public event HandledEventHandler ApplyProfile;

		/// <summary>
		/// Raised when the item's menu opens, with the item as sender.
		/// </summary>
		public event EventHandler ContextMenuOpened;

		#endregion

		#region Properties

		/// <summary>
		/// Enables the host's Test entry for the item; this stand-in's menu has only Apply.
		/// </summary>
		public bool IsTestEnabled { get; set; }

		/// <summary>
		/// Enables the host's Link to program entry; this stand-in's menu has only Apply.
		/// </summary>
		public bool IsLinkToProgramEnabled { get; set; }

		/// <summary>
		/// Enables the host's Set as default entry; this stand-in's menu has only Apply.
		/// </summary>
		public bool IsSetAsDefaultEnabled { get; set; }

		/// <summary>
		/// The Apply entry of the item's menu, created on first use; a click raises ApplyProfile.
		/// </summary>
		public MenuItem ApplyMenuItem
		{
			get
			{
				if (m_applyMenuItem == null)
				{
					m_applyMenuItem = new MenuItem() { Header = Pr0fileEditorForms.Localize.Apply };
					m_applyMenuItem.Click += Event_ApplyMenuItem_Click;
				}

				return m_applyMenuItem;
			}
		}

		#endregion

		#region Raisers

		/// <summary>
		/// Raises ApplyProfile and returns whether a handler applied the item.
		/// </summary>
		internal bool RaiseApplyProfile()
		{
			HandledEventArgs args = new HandledEventArgs();
			ApplyProfile?.Invoke(this, args);
			return args.Handled;
		}

		internal void RaiseContextMenuOpened(object sender)
		{
			ContextMenuOpened?.Invoke(sender, EventArgs.Empty);
		}

		private void Event_ApplyMenuItem_Click(object sender, RoutedEventArgs e)
		{
			RaiseApplyProfile();
		}

		#endregion
	}
}
