/*
 * Hosts the programming page's Apply and Reset controls and relays profile edits from shared
 * profile events into stored profiles. The constructor hooks the given RemoteProfile's apply and
 * context-menu events. Initialize and Uninitialize add and remove handlers on the global language
 * and programmable-section events, so the two calls must be paired. The section handlers match a
 * control's Hid against RatS3Interface.Instance.ControlAssignments and write a command or the
 * latched flag into the profile section keyed by each matching entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Saitek.Branding.Mainstream;
using Saitek.Branding.Mainstream.Profiles;
using Saitek.RATPro;
using Pr0fileEditorForms;
using SaiNode.Schema.SD;


namespace RATS3.Pages.Programming
{
	/// <summary>
	/// Interaction logic for RATS3Programming.xaml
	/// </summary>
	public partial class RATS3Programming : UserControl
	{
		#region Member Variables

		/// <summary>
		/// Profile item whose context menu opened most recently.
		/// </summary>
		RemoteProfile m_profileItemContextMenu = null;
		byte m_selectedProfile = byte.MaxValue;
		Saitek.ProfileControl.StoredProfiles.Profile m_storedProfile = new Saitek.ProfileControl.StoredProfiles.Profile(RatS3Interface.PROGRAMMABLE_SECTION_COUNT);

		#endregion
		#region Constructors

		/// <summary>
		/// Both handlers stay attached to profileItem; nothing here detaches them.
		/// </summary>
		public RATS3Programming(ref RemoteProfile profileItem)
		{
			InitializeComponent();
			profileItem.ApplyProfile += Event_Apply_Click;
			profileItem.ContextMenuOpened += Event_ProfileItem_ContextMenuOpened;
		}

		#endregion
		#region Properties

        /// <summary>
        /// Supplied by the owner; while it is null, the Reset button does nothing.
        /// </summary>
        public Saitek.Branding.Mainstream.Programming ProgrammingParent { private get; set; }
		private Saitek.Devices.ProfileDevice ProfileDevice
		{
			get { return RatS3Interface.Instance.ProfileDevice; }
		}
		private byte SelectedProfile
		{
			get { return m_selectedProfile; }
		}
		
		#endregion
		#region Public Methods

		/// <summary>
		/// Strings are applied right away, then the global handlers are registered; call
		/// Uninitialize before discarding the control so those events stop reaching it.
		/// </summary>
		public void Initialize()
		{
			ApplyLocalizationStrings();
			Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Register(Event_LanguageChanged);
			Saitek.ProfileEvents.EventsInstance.Events.SetProgrammableSectionCommand.Register(Event_SetProgrammableSectionCommand);
			Saitek.ProfileEvents.EventsInstance.Events.SetProgrammableSectionFlag.Register(Event_SetProgrammableSectionFlag);
		}

		public void Uninitialize()
		{
			Saitek.ProfileEvents.EventsInstance.Events.LanguageChanged.Unregister(Event_LanguageChanged);
			Saitek.ProfileEvents.EventsInstance.Events.SetProgrammableSectionCommand.Unregister(Event_SetProgrammableSectionCommand);
			Saitek.ProfileEvents.EventsInstance.Events.SetProgrammableSectionFlag.Unregister(Event_SetProgrammableSectionFlag);
		}

		public void ApplyLocalizationStrings()
		{
			w_apply.Content = Localize.Apply.ToUpper();
			w_reset.Content = Localize.Reset.ToUpper();
		}

		/// <summary>
		/// ButtonFor is set on the shared interface before ExplorerHiddenAutoApply runs, so the
		/// value is already in place when the apply happens.
		/// </summary>
		private void Apply()
		{
            RatS3Interface.Instance.ButtonFor = 1;
			Mainstream.Instance.ExplorerHiddenAutoApply();
		}

		/// <summary>
		/// A null item is ignored, and any exception while setting the menu state is swallowed so
		/// the menu still opens.
		/// </summary>
		private void UpdateContextMenu(RemoteProfile profileItem)
		{
			if (profileItem == null)
				return;

			try
			{
				// Disable the features that are not available.
				profileItem.IsTestEnabled = false;
				profileItem.IsLinkToProgramEnabled = true;
				profileItem.IsSetAsDefaultEnabled = true;
				profileItem.ApplyMenuItem.Visibility = Visibility.Collapsed;
			}
			catch
			{
			}

		}
		
		#endregion
		#region Private Methods

		/// <summary>
		/// Handles apply requests from the profile item; it marks the request as handled so the
		/// item can see it was applied here.
		/// </summary>
		private void Event_Apply_Click(object sender, System.ComponentModel.HandledEventArgs e)
		{
			e.Handled = true;
			Apply();
		}

		/// <summary>
		/// Handles the page's own Apply button.
		/// </summary>
		private void Event_Apply_Click(object sender, RoutedEventArgs e)
		{
			Apply();
		}

		/// <summary>
		/// Every assignment whose Id equals control.Hid is written, with its dictionary key used as
		/// the section index. For example, an entry keyed 5 with Role Command and Band 2 sets
		/// section 5 to control.Command(2). Roles other than Command and Directional leave the
		/// section unchanged.
		/// </summary>
		private void Event_SetProgrammableSectionCommand(ControlProgrammable control, Saitek.ProfileControl.StoredProfiles.Profile profile)
		{
			int keyCode;

			foreach (KeyValuePair<int, Saitek.RATPro.ControlAssignment> item in RatS3Interface.Instance.ControlAssignments)
			{
				if (item.Value.Id == control.Hid)
				{
					keyCode = item.Key;
					Saitek.RATPro.ControlAssignment controlAssignment = item.Value;

					switch (controlAssignment.Role)
					{
						case PersistRole.EnumRoleType.Command:

							profile.ProgrammableSections[keyCode].Assignment = control.Command((uint)controlAssignment.Band);
							break;

						case PersistRole.EnumRoleType.Directional:

							profile.ProgrammableSections[keyCode].Assignment = Directional.GetCommand(control, controlAssignment.DirectionalAxis);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Uses the same Hid matching as the command handler; only the Latched bit is set or
		/// cleared, and the other section flags keep their values.
		/// </summary>
		private void Event_SetProgrammableSectionFlag(ControlButton control, Saitek.ProfileControl.StoredProfiles.Profile profile)
		{
			int keyCode;

			foreach (KeyValuePair<int, Saitek.RATPro.ControlAssignment> item in RatS3Interface.Instance.ControlAssignments)
			{
				if (item.Value.Id == control.Hid)
				{
					keyCode = item.Key;
					if (control.Latched == true)
					{
						profile.ProgrammableSections[keyCode].SectionFlags |= Saitek.ProfileControl.StoredProfiles.ProgrammableSection.Flags.Latched;
					}
					else
					{
						profile.ProgrammableSections[keyCode].SectionFlags &= ~Saitek.ProfileControl.StoredProfiles.ProgrammableSection.Flags.Latched;
					}
				}
			}
		}

		private void Event_LanguageChanged(Saitek.CustomArgs.NoArgs args)
		{
			ApplyLocalizationStrings();
		}

		private void Event_Reset_Click(object sender, RoutedEventArgs e)
		{
			if (ProgrammingParent == null)
				return;

			ProgrammingParent.Reset();
		}

		/// <summary>
		/// Steps to the next profile slot and wraps around: from the last slot,
		/// NUMBER_OF_PROFILE_SLOTS minus one, it goes back to slot 0.
		/// </summary>
		private void Event_ProfileIndicator_Click(object sender, RoutedEventArgs e)
		{
			if (RatS3Interface.Instance.SelectedProfile + 1 < RatS3Interface.NUMBER_OF_PROFILE_SLOTS)
			{
				RatS3Interface.Instance.SelectedProfile++;
			}
			else
			{
				RatS3Interface.Instance.SelectedProfile = 0;
			}
		}

		/// <summary>
		/// The sender is stored even if it isn't a RemoteProfile, in which case it is stored as
		/// null and UpdateContextMenu returns at once.
		/// </summary>
		private void Event_ProfileItem_ContextMenuOpened(object sender, EventArgs e)
		{
			m_profileItemContextMenu = sender as RemoteProfile;
			UpdateContextMenu(m_profileItemContextMenu);
		}


		#endregion


    }
}
