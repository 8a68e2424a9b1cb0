/*
 * Maps the three DPI features (cycle, up and down) to mouse buttons, using three ButtonComboBox
 * controls and a shared FeatureMapping. LoadFromSettings reads each feature's button byte from the
 * mapping into its combo box, and the mapping's ReloadMappingData event calls it again. Each
 * per-feature selection handler copies the chosen image into the panel and writes the id back to
 * the mapping. SetFeaturePackets frames the mapping's serialized bytes as outgoing packets.
 * SettingReference is used unchecked by loading, the selection handlers and packet building, so it
 * must be set first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Saitek.RATPro;
using Saitek.Devices;
using Pr0fileEditorForms;

namespace RATS3.Pages.Programming.PMW3389
{
	/// <summary>
	/// Interaction logic for DpiButtons.xaml
	/// </summary>
	public partial class DpiButtons : UserControl, IProfileSetting
	{
		#region Member Variables

		private FeatureMapping m_featureMapping;

		#endregion

		#region Constructors

        public DpiButtons()
		{
			InitializeComponent();
		}
		
		#endregion

		#region Properties

        public FeatureMapping SettingReference
        {
            get { return m_featureMapping; }
            // Detaches from the old mapping before swapping, so a replaced mapping no longer
            // triggers reloads here; null is accepted and leaves nothing subscribed.
            set
            {
                if (m_featureMapping != null)
                {
                    m_featureMapping.ReloadMappingData -= Event_ReloadMappingData;
                }

                m_featureMapping = value;

                if (m_featureMapping != null)
                {
                    m_featureMapping.ReloadMappingData += Event_ReloadMappingData;
                }
            }
        }

        /// <summary>
        /// Passes through to the combo box, so setting an id also selects its item and updates the
        /// image through the selection handling.
        /// </summary>
        public RatS3Interface.ButtonId DpiCycleButtonId
        {
            get { return w_dpiCycleSelection.ButtonId; }
            set { w_dpiCycleSelection.ButtonId = value; }
        }
        public RatS3Interface.ButtonId DpiUpButtonId
        {
            get { return w_dpiUpSelection.ButtonId; }
            set { w_dpiUpSelection.ButtonId = value; }
        }
        public RatS3Interface.ButtonId DpiDownButtonId
        {
            get { return w_dpiDownSelection.ButtonId; }
            set { w_dpiDownSelection.ButtonId = value; }
        }

        /// <summary>
        /// Ids that Reset restores; nothing in this class assigns them.
        /// </summary>
        public RatS3Interface.ButtonId DpiCycleDefault { get; set; }
        public RatS3Interface.ButtonId DpiUpDefault { get; set; }
        public RatS3Interface.ButtonId DpiDownDefault { get; set; }

        #endregion

		#region Public Methods

		public void ApplyLocalizationStrings()
		{
			w_reset.Content = Localize.ResetToDefaults.ToUpper();
			w_dpiCycleTitle.Content = Localize.DpiCycle.ToUpper();
			w_description.Text = Localize.DpiButtons_FeatureMap_Description;
			w_dpiCycleSelection.ApplyLocalizationStrings();

            w_dpiUpSelection.ApplyLocalizationStrings();
            w_dpiDownSelection.ApplyLocalizationStrings();
		}

		/// <summary>
		/// Each assignment changes a combo box only when the default differs from its current id,
		/// since the ButtonId callback fires only on change.
		/// </summary>
		public void Reset()
        {
            DpiCycleButtonId = DpiCycleDefault;
            DpiUpButtonId = DpiUpDefault;
            DpiDownButtonId = DpiDownDefault;

		}

        public XmlNode Serialize(XmlDocument xmlDoc, XmlNode parent)
        {
			return null;
        }

        public bool Deserialize(XmlNode parent)
        {
			return true;
        }

        /// <summary>
        /// Builds one packet per serialized entry: a three-byte header followed by the entry's
        /// bytes. A 4-byte entry [a,b,c,d] becomes the 7-byte packet [1,6,1,a,b,c,d]; if the
        /// mapping serializes nothing, the list is empty.
        /// </summary>
        public List<byte[]> SetFeaturePackets()
        {
            List<byte[]> byteSetFeaturePackets = new List<byte[]>();

            foreach (byte[] bytes in SettingReference.Serialize())
            {
                byte[] setFeature = new byte[bytes.Length + 3];

                setFeature[0] = 1;
                setFeature[1] = 6;
                setFeature[2] = 1;

                // Shifts every payload byte by three places to leave room for the header.
                for (int index = 0; index < bytes.Length; index++)
                {
                    setFeature[index + 3] = bytes[index];
                }
                byteSetFeaturePackets.Add(setFeature);
            }

            return byteSetFeaturePackets;
        }

		/// <summary>
		/// The raw byte is cast to ButtonId without checking; a value the combo box has no item for
		/// leaves its selection as it was. The same out variable is reused for all three reads.
		/// </summary>
		public void LoadFromSettings()
		{
            byte button;

            // Dpi Cycle
            SettingReference.GetFeatureAssignment(FeatureMapping.Id.DpiCycle, out button);
            DpiCycleButtonId = (RatS3Interface.ButtonId)button;

            // Dpi Up
            SettingReference.GetFeatureAssignment(FeatureMapping.Id.DpiUp, out button);
            DpiUpButtonId = (RatS3Interface.ButtonId)button;

            // Dpi Down
            SettingReference.GetFeatureAssignment(FeatureMapping.Id.DpiDown, out button);
            DpiDownButtonId = (RatS3Interface.ButtonId)button;
		}

        public void SaveToSettings()
        {
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Updates the visible image first, then stores the current id as a byte under the DpiCycle
        /// feature in the shared mapping.
        /// </summary>
        private void Event_DpiCycle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            w_dpiCycleSelection.SetImage(w_dpiCycleImage);
            SettingReference.SetFeatureAssignment((byte)DpiCycleButtonId, FeatureMapping.Id.DpiCycle);
        }

        /// <summary>
        /// Same pattern as the cycle handler, for the DpiUp feature.
        /// </summary>
        private void Event_DpiUp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            w_dpiUpSelection.SetImage(w_dpiUpImage);
            SettingReference.SetFeatureAssignment((byte)DpiUpButtonId, FeatureMapping.Id.DpiUp);
        }

        /// <summary>
        /// Same pattern as the cycle handler, for the DpiDown feature.
        /// </summary>
        private void Event_DpiDown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            w_dpiDownSelection.SetImage(w_dpiDownImage);
            SettingReference.SetFeatureAssignment((byte)DpiDownButtonId, FeatureMapping.Id.DpiDown);
        }


        #endregion

        #region Event Dispatch

        /// <summary>
        /// Reloaded mapping data is pulled back into the three combo boxes.
        /// </summary>
        private void Event_ReloadMappingData(object sender, EventArgs e)
        {
            LoadFromSettings();
        }

        private void Event_Reset_Click(object sender, RoutedEventArgs e)
        {
            Reset();
        }

        #endregion
    }
}
