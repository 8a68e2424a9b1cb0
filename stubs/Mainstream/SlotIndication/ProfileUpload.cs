// Stand-in for the framework's profile slot list, which uploads the explorer's document to a slot.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Saitek.Branding.Mainstream;
using Saitek.ProfileEditorControl;

namespace Saitek.RATPro.SlotIndication
{
	/// <summary>
	/// A row per profile slot with the slot's colour, the name of the profile in it and a button
	/// that uploads the explorer's current document to it.
	/// </summary>
	public class ProfileUpload : UserControl
	{
		#region Data Members

		private readonly int m_firstSlot;
		private readonly RatProInterface m_rat;
		private readonly bool m_selectOnUpload;
		private readonly TextBlock[] m_names;

		#endregion

		#region Constructors

		/// <summary>
		/// Builds rows for slotCount slots from firstSlot; selectOnUpload also selects a slot on
		/// the device once uploaded to.
		/// </summary>
		public ProfileUpload(int firstSlot, int slotCount, FourColour colours, RatProInterface rat, bool selectOnUpload)
		{
			m_firstSlot = firstSlot;
			m_rat = rat;
			m_selectOnUpload = selectOnUpload;
			m_names = new TextBlock[slotCount];

			Grid rows = new Grid() { Margin = new Thickness(4) };
			rows.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
			rows.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			rows.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

			for (int i = 0; i < slotCount; i++)
			{
				byte slot = (byte)(firstSlot + i);
				rows.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

				Ellipse colour = new Ellipse() { Width = 12, Height = 12, Margin = new Thickness(2), Fill = new SolidColorBrush(colours[slot]) };
				m_names[i] = new TextBlock() { Margin = new Thickness(4, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center };
				Button upload = new Button() { Content = "Upload", Tag = slot, Margin = new Thickness(2), Padding = new Thickness(6, 0, 6, 0) };
				upload.Click += Event_Upload_Click;

				AddToRow(rows, colour, i, 0);
				AddToRow(rows, m_names[i], i, 1);
				AddToRow(rows, upload, i, 2);
			}

			Content = rows;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Follows the device's arrival and removal, and reads the slots' names.
		/// </summary>
		public void Initialize()
		{
			m_rat.ProfileDeviceUpdated += Event_ProfileDeviceUpdated;
			UpdateLoadedProfiles();
		}

		public void Uninitialize()
		{
			m_rat.ProfileDeviceUpdated -= Event_ProfileDeviceUpdated;
		}

		/// <summary>
		/// Reads the name of the profile in each slot again.
		/// </summary>
		public void UpdateLoadedProfiles()
		{
			for (int i = 0; i < m_names.Length; i++)
				m_names[i].Text = m_rat.GetProfileName((byte)(m_firstSlot + i)) ?? string.Empty;
		}

		private static void AddToRow(Grid grid, UIElement element, int row, int column)
		{
			Grid.SetRow(element, row);
			Grid.SetColumn(element, column);
			grid.Children.Add(element);
		}

		#endregion

		#region Event Handlers

		private void Event_Upload_Click(object sender, RoutedEventArgs e)
		{
			byte slot = (byte)((Button)sender).Tag;
			Mainstream shell = Mainstream.Instance;
			ProfileDoc doc = shell == null ? null : shell.Explorer.CurrentProfile;
			if (doc == null || m_rat.ProfileDevice == null)
				return;

			m_rat.SendProfileToDevice(doc, m_rat.ProfileDevice, slot);
			if (m_selectOnUpload)
				m_rat.SelectedProfile = slot;
			UpdateLoadedProfiles();
		}

		private void Event_ProfileDeviceUpdated(object sender, EventArgs e)
		{
			// The device's events may come from another thread.
			Dispatcher.BeginInvoke(new Action(UpdateLoadedProfiles));
		}

		#endregion
	}
}
