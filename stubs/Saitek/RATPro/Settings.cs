// Stand-in for the framework's programmable sections and the settings a device's pages keep.
using System.Collections.Generic;
using System.Xml;
using SaiNode.Schema.SD;

namespace Saitek.RATPro
{
	/// <summary>
	/// The control and band a programmable section of the device takes its command from.
	/// </summary>
	public class ControlAssignment
	{
		public ControlAssignment(int id, int band, PersistRole.EnumRoleType role)
			: this(id, band, role, Directional.AxisDirection.POSITIVE)
		{
		}

		public ControlAssignment(int id, int band, PersistRole.EnumRoleType role, Directional.AxisDirection directionalAxis)
		{
			Id = id;
			Band = band;
			Role = role;
			DirectionalAxis = directionalAxis;
		}

		public int Id { get; private set; }
		public int Band { get; private set; }
		public PersistRole.EnumRoleType Role { get; private set; }
		public Directional.AxisDirection DirectionalAxis { get; private set; }
	}

	/// <summary>
	/// The device settings of a sensor, which a profile document carries.
	/// </summary>
	public interface ISensorSettings
	{
		/// <summary>
		/// Writes the settings under parent.
		/// </summary>
		XmlNode Serialize(XmlDocument xmlDoc, XmlNode parent);

		/// <summary>
		/// Reads the settings from under parent.
		/// </summary>
		bool Deserialize(XmlNode parent);
	}

	/// <summary>
	/// A setting that a page edits: kept in the sensor settings, saved in profile documents and
	/// sent to the device.
	/// </summary>
	public interface IProfileSetting
	{
		void Reset();
		XmlNode Serialize(XmlDocument xmlDoc, XmlNode parent);
		bool Deserialize(XmlNode parent);
		List<byte[]> SetFeaturePackets();
		void LoadFromSettings();
		void SaveToSettings();
	}
}
