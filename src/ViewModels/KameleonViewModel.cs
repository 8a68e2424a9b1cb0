/*
 * Edits the LED settings of the PMW3389 sensor: four colour zones plus an effect type, speed and
 * brightness. The constructor fetches the shared sensor settings and registers itself with them.
 * The view binds to local copies held in four ColourViewModels and three fields. LoadFromSettings
 * and ResetToInitialValues copy the sensor settings into these locals, and SaveToSettings copies
 * them back. SetFeaturePackets, Serialize and Deserialize work on the sensor settings, never on
 * the locals. Every local change re-evaluates the Reset command, which is enabled only while the
 * locals differ from the settings.
 */
namespace RATS3.ViewModels
{
    using RATS3.Pages.Programming.PMW3389;
    using Saitek.Branding.Mainstream;
    using Saitek.Devices.Sensors;
    using Saitek.Devices.Settings;
    using Saitek.Helpers;
    using Saitek.RATPro;
    using Saitek.WPF_ControlLib.MVVM;
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Effect = Saitek.Devices.Settings.LedEffect.EffectType;

    public class KameleonViewModel : ViewModelBase, IProfileSetting
    {

        /// <summary>
        /// Shared sensor settings obtained in the constructor. Its ColourZones and LedEffect are
        /// the reference values that everything here compares against and writes to.
        /// </summary>
        private SensorSettings m_settings;
        /// <summary>
        /// Always four zones in order one to four, created once in the constructor; the zone
        /// properties and loops index into it by position.
        /// </summary>
        private List<ColourViewModel> m_colours;
        private Effect m_effect;
        private ushort m_speed;
        private byte m_brightness;

        public bool DeviceAvailable
        {
            get { return RatS3Interface.Instance.ProfileDevice != null; }
        }

        /// <summary>
        /// This controls the enabled setting of the "Reset" button
        /// on the Kameleon page. Modify the logic to show a different state.
        /// </summary>
        public bool IsDifferentFromProfile
        {
            get
            {
                // If the settings, the effect or the zones are missing there is nothing to
                // compare, so Reset stays disabled.
                if (this.m_settings == null)
                    return false;

                if (this.m_settings.LedEffect == null)
                    return false;

                if (this.m_settings.ColourZones == null)
                    return false;

                if (this.m_effect != this.m_settings.LedEffect.CurrentEffectType ||
                    this.m_brightness != this.m_settings.LedEffect.Brightness ||
                    this.m_speed != this.m_settings.LedEffect.Speed)
                    return true;

                // Checks exactly four zones and relies on SaveToSettings keeping ColourZones at
                // four. For example, local zone three at 0,255,0 against a stored 0,250,0 returns
                // true.
                for (int i = 0; i < 4; i++)
                {
                    if (this.m_colours[i].R != m_settings.ColourZones[i].R ||
                        this.m_colours[i].G != m_settings.ColourZones[i].G ||
                        this.m_colours[i].B != m_settings.ColourZones[i].B)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Allows for the ability to apply settings back to the device on demand.
        /// </summary>
        public DelegateCommand ApplyCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Allows for resetting back to default state on demand.
        /// </summary>
        public DelegateCommand ResetCommand
        {
            get;
            private set;
        }

        public ColourViewModel ZoneOne
        {
            get { return this.m_colours[0]; }
        }

        public ColourViewModel ZoneTwo
        {
            get { return this.m_colours[1]; }
        }

        public ColourViewModel ZoneThree
        {
            get { return this.m_colours[2]; }
        }

        /// <summary>
        /// Exposes the model's settings through properties accessible in XAML.
        /// </summary>
        public ColourViewModel ZoneFour
        {
            get { return this.m_colours[3]; }
        }
        public ushort Speed
        {
            get { return this.m_speed; }
            set
            {
                // Set stores the value and notifies the view. Reset is then re-evaluated, because
                // a speed change can make the locals differ from the settings; the other two
                // setters do the same.
                this.Set("Speed", ref this.m_speed, value);
                this.ResetCommand.RaiseCanExecuteChanged();
            }
        }

        public Effect EffectType
        {
            get { return this.m_effect; }
            set
            {
                this.Set("EffectType", ref this.m_effect, value);
                this.ResetCommand.RaiseCanExecuteChanged();
            }
        }

        public byte Brightness
        {
            get { return this.m_brightness; }
            set
            {
                this.Set("Brightness", ref this.m_brightness, value);
                this.ResetCommand.RaiseCanExecuteChanged();
            }
        }

        public KameleonViewModel()
            : base()
        {
            // Cast to SensorSettings because this view model uses its LedEffect and ColourZones;
            // AddProfileSetting then hands this instance to that settings object.
            this.m_settings = (SensorSettings)RatS3Interface.Instance.GetSensorSettings(RatProInterface.SupportedSensors.PMW3389);
            this.m_settings.AddProfileSetting(this);

            this.m_colours = new List<ColourViewModel>
            {
                new ColourViewModel(),
                new ColourViewModel(),
                new ColourViewModel(),
                new ColourViewModel()
            };

            // Apply passes no can-execute predicate. Reset runs ResetToInitialValues and is gated
            // by IsDifferentFromProfile.
            this.ApplyCommand = new DelegateCommand(a => this.Command_ApplySettings(), null);
            this.ResetCommand = new DelegateCommand((a) => this.ResetToInitialValues(), (p) => this.IsDifferentFromProfile);

            foreach (ColourViewModel item in this.m_colours)
            {
                item.PropertyChanged += (sender, args) => { this.ResetCommand.RaiseCanExecuteChanged(); };
            }

            // Relays any change inside a zone as a change of the zone property itself, so bindings
            // on the whole zone object refresh.
            this.ZoneOne.PropertyChanged += (sender, args) => { this.OnPropertyChanged("ZoneOne"); };
            this.ZoneTwo.PropertyChanged += (sender, args) => { this.OnPropertyChanged("ZoneTwo"); };
            this.ZoneThree.PropertyChanged += (sender, args) => { this.OnPropertyChanged("ZoneThree"); };
            this.ZoneFour.PropertyChanged += (sender, args) => { this.OnPropertyChanged("ZoneFour"); };

            // Keeps DeviceAvailable current whenever the profile device changes.
            RatS3Interface.Instance.ProfileDeviceUpdated += (sender, args) => { this.OnPropertyChanged("DeviceAvailable"); };
        }


        /// <summary>
        /// OBSOLETE
        /// </summary>
        [Obsolete]
        public void ApplyLocalizationStrings()
        {
            // Always throws NotSupportedException, so callers must not invoke it.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Allow resetting back to factory settings.
        /// </summary>
        public void Reset()
        {
            // Factory state sets every zone to red (255, 0, 0), a constant effect, speed 4000 and
            // brightness 255. The setters notify the view, then SaveToSettings writes the result
            // into the sensor settings.
            foreach (ColourViewModel item in this.m_colours)
            {
                item.R = 255;
                item.G = 0;
                item.B = 0;
            }

            this.EffectType = Effect.Constant;
            this.Speed = 4000;
            this.Brightness = 255;

            this.SaveToSettings();
        }

        /// <summary>
        /// Saves the setting, bypassing the device command. This allows for
        /// saving these values to a profile or other without doing a sensor
        /// write command.
        /// </summary>
        public XmlNode Serialize(
            XmlDocument xmlDoc,
            XmlNode parent)
        {
            // Effect and colour zones are written as siblings under the same parent; only the
            // colour-zone node is returned.
            SensorExtensions.Serialize(this.m_settings.LedEffect, xmlDoc, parent);
            return SensorExtensions.Serialize(this.m_settings.ColourZones, xmlDoc, parent);
        }

        /// <summary>
        /// Loads the setting from XML, bypassing the device command. This
        /// allows for loading of the LED colours without doing a sensor
        /// write command.
        /// </summary>
        public bool Deserialize(
            XmlNode parent)
        {
            // Colour zones load first, and because of && a failed zone load skips the effect. The
            // result is true only if both succeed. Only the sensor settings change here, so
            // LoadFromSettings must follow to update the view.
            return SensorExtensions.Deserialize(this.m_settings.ColourZones, Saitek.Helpers.Xml.FindNode(parent, SensorExtensions.XmlTag(this.m_settings.ColourZones))) && SensorExtensions.Deserialize(this.m_settings.LedEffect, Saitek.Helpers.Xml.FindNode(parent, SensorExtensions.XmlTag(this.m_settings.LedEffect)));
        }

        /// <summary>
        /// Generate a list of HID SetFeature packets that are required to re-apply this setting.
        /// </summary>
        /// <returns></returns>
        public List<byte[]> SetFeaturePackets()
        {
            List<byte[]> packets = new List<byte[]>();

            // The colour packet is Size + 1 bytes: report ID 25 in byte 0, then the zones
            // serialized from offset 1.
            byte[] colourPacket = new byte[this.m_settings.ColourZones.Size + 1];

            colourPacket[0] = 25;
            this.m_settings.ColourZones.Serialize(ref colourPacket, 1);

            packets.Add(colourPacket);

            // The effect packet has a fixed length of five bytes: report ID 254 in byte 0 and four
            // bytes after it for the serialized effect.
            byte[] effectPacket = new byte[5];

            effectPacket[0] = 254;
            this.m_settings.LedEffect.Serialize(ref effectPacket, 1);

            packets.Add(effectPacket);

            return packets;
        }

        /// <summary>
        /// Reloads currently active device values and repopulates the ViewModel.
        /// </summary>
        public void LoadFromSettings()
        {
            // If the stored zones are not exactly four, factory values are applied first. Reset
            // ends in SaveToSettings, which rebuilds the list to four entries, so the loop below
            // can read indices 0 to 3.
            if (this.m_settings.ColourZones.Count != 4)
                this.Reset();

            for (int i = 0; i < this.m_colours.Count; i++)
            {
                // Stored channel values are narrowed to byte for the colour view models.
                this.m_colours[i].R = (byte)this.m_settings.ColourZones[i].R;
                this.m_colours[i].G = (byte)this.m_settings.ColourZones[i].G;
                this.m_colours[i].B = (byte)this.m_settings.ColourZones[i].B;
            }

            // The effect fields go through the public setters, so each one notifies the view and
            // re-evaluates Reset.
            this.Brightness = (byte)this.m_settings.LedEffect.Brightness;
            this.Speed = this.m_settings.LedEffect.Speed;
            this.EffectType = this.m_settings.LedEffect.CurrentEffectType;

            this.ResetCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Updates the device with settings from the ViewModel.
        /// </summary>
        public void SaveToSettings()
        {
            // A list longer than four is emptied entirely rather than trimmed. Six zones become
            // zero and then four new default Colour entries, while two zones just gain two more.
            while (this.m_settings.ColourZones.Count > 4)
                this.m_settings.ColourZones.Clear();

            while (this.m_settings.ColourZones.Count != 4)
                this.m_settings.ColourZones.Add(new Colour());

            // Each stored zone then takes its local colour, and the effect fields follow. Only the
            // settings object changes; the device is not written here.
            for (int i = 0; i < this.m_colours.Count; i++)
            {
                this.m_settings.ColourZones[i].R = this.m_colours[i].R;
                this.m_settings.ColourZones[i].G = this.m_colours[i].G;
                this.m_settings.ColourZones[i].B = this.m_colours[i].B;
            }

            this.m_settings.LedEffect.Brightness = this.Brightness;
            this.m_settings.LedEffect.Speed = this.Speed;
            this.m_settings.LedEffect.CurrentEffectType = this.EffectType;

            this.ResetCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reset only, doesn't save to device.
        /// </summary>
        private void ResetToInitialValues()
        {
            // Performs the same copy as LoadFromSettings but without the four-zone check. The
            // Reset command uses it to drop local edits, so it assumes ColourZones already holds
            // four entries.
            this.EffectType = this.m_settings.LedEffect.CurrentEffectType;
            this.Brightness = (byte)this.m_settings.LedEffect.Brightness;
            this.Speed = this.m_settings.LedEffect.Speed;

            for (int i = 0; i < 4; i++)
            {
                this.m_colours[i].R = (byte)this.m_settings.ColourZones[i].R;
                this.m_colours[i].G = (byte)this.m_settings.ColourZones[i].G;
                this.m_colours[i].B = (byte)this.m_settings.ColourZones[i].B;
            }

            this.ResetCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Apply change back to device.
        /// </summary>
        private void Command_ApplySettings()
        {
            // Stores the locals in the sensor settings before the shared auto-apply call runs, so
            // that call sees the edited values.
            this.SaveToSettings();

            Saitek.Branding.Mainstream.Mainstream.Instance.ExplorerHiddenAutoApply();
        }
    }
}
