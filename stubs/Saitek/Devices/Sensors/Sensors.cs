// Stand-in for the framework's sensor values and their XML form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Saitek.Devices.Settings;

namespace Saitek.Devices.Sensors
{
	public class PollRate
	{
		/// <summary>
		/// One-based, in the order a list of rates shows them.
		/// </summary>
		public enum Hz
		{
			Hz1000 = 1,
			Hz500,
			Hz250,
			Hz125
		}

		public Hz Value { get; set; } = Hz.Hz1000;
	}

	public class AngleSnap
	{
		public bool Value { get; set; }
	}

	public class Rotax
	{
		/// <summary>
		/// The rotation in degrees, negative to the left.
		/// </summary>
		public sbyte Angle { get; set; }
	}

	public class DpiValue
	{
		public ushort XAxis { get; set; }
		public ushort YAxis { get; set; }
		public bool Linked { get; set; }
	}

	/// <summary>
	/// The DPI of each level.
	/// </summary>
	public class DpiValues
	{
		private readonly List<DpiValue> m_values = new List<DpiValue>();

		public DpiValues(int count)
		{
			for (int i = 0; i < count; i++)
				m_values.Add(new DpiValue());
		}

		public int Count
		{
			get { return m_values.Count; }
		}

		public DpiValue this[int index]
		{
			get { return m_values[index]; }
		}

		public IEnumerable<DpiValue> Values
		{
			get { return m_values; }
		}

		/// <summary>
		/// Bytes taken by Serialize: X and Y of each level, little-endian.
		/// </summary>
		public int Size
		{
			get { return m_values.Count * 4; }
		}

		public void Serialize(ref byte[] buffer, int offset)
		{
			foreach (DpiValue value in m_values)
			{
				buffer[offset++] = (byte)(value.XAxis & 0xFF);
				buffer[offset++] = (byte)(value.XAxis >> 8);
				buffer[offset++] = (byte)(value.YAxis & 0xFF);
				buffer[offset++] = (byte)(value.YAxis >> 8);
			}
		}
	}

	/// <summary>
	/// The XML form of the sensor values and LED settings in a profile document.
	/// </summary>
	public static class SensorExtensions
	{
		public static string XmlTag(this DpiValues values)
		{
			return "DpiValues";
		}

		public static string XmlTag(this ColourZones zones)
		{
			return "ColourZones";
		}

		public static string XmlTag(this LedEffect effect)
		{
			return "LedEffect";
		}

		public static XmlNode Serialize(DpiValues values, XmlDocument xmlDoc, XmlNode parent)
		{
			XmlElement node = Append(xmlDoc, parent, values.XmlTag());
			foreach (DpiValue value in values.Values)
			{
				XmlElement level = Append(xmlDoc, node, "Dpi");
				level.SetAttribute("X", value.XAxis.ToString(CultureInfo.InvariantCulture));
				level.SetAttribute("Y", value.YAxis.ToString(CultureInfo.InvariantCulture));
				level.SetAttribute("Linked", value.Linked.ToString());
			}
			return node;
		}

		public static XmlNode Serialize(ColourZones zones, XmlDocument xmlDoc, XmlNode parent)
		{
			XmlElement node = Append(xmlDoc, parent, zones.XmlTag());
			for (int i = 0; i < zones.Count; i++)
			{
				XmlElement zone = Append(xmlDoc, node, "Colour");
				zone.SetAttribute("R", zones[i].R.ToString(CultureInfo.InvariantCulture));
				zone.SetAttribute("G", zones[i].G.ToString(CultureInfo.InvariantCulture));
				zone.SetAttribute("B", zones[i].B.ToString(CultureInfo.InvariantCulture));
			}
			return node;
		}

		public static XmlNode Serialize(LedEffect effect, XmlDocument xmlDoc, XmlNode parent)
		{
			XmlElement node = Append(xmlDoc, parent, effect.XmlTag());
			node.SetAttribute("Type", effect.CurrentEffectType.ToString());
			node.SetAttribute("Speed", effect.Speed.ToString(CultureInfo.InvariantCulture));
			node.SetAttribute("Brightness", effect.Brightness.ToString(CultureInfo.InvariantCulture));
			return node;
		}

		/// <summary>
		/// Reads the levels back; false when the node is missing or does not hold every level.
		/// </summary>
		public static bool Deserialize(DpiValues values, XmlNode node)
		{
			List<XmlElement> levels = Children(node, "Dpi");
			if (levels == null || levels.Count != values.Count)
				return false;

			for (int i = 0; i < levels.Count; i++)
			{
				values[i].XAxis = ushort.Parse(levels[i].GetAttribute("X"), CultureInfo.InvariantCulture);
				values[i].YAxis = ushort.Parse(levels[i].GetAttribute("Y"), CultureInfo.InvariantCulture);
				values[i].Linked = bool.Parse(levels[i].GetAttribute("Linked"));
			}
			return true;
		}

		public static bool Deserialize(ColourZones zones, XmlNode node)
		{
			List<XmlElement> colours = Children(node, "Colour");
			if (colours == null)
				return false;

			zones.Clear();
			foreach (XmlElement colour in colours)
			{
				zones.Add(new Colour()
				{
					R = ushort.Parse(colour.GetAttribute("R"), CultureInfo.InvariantCulture),
					G = ushort.Parse(colour.GetAttribute("G"), CultureInfo.InvariantCulture),
					B = ushort.Parse(colour.GetAttribute("B"), CultureInfo.InvariantCulture)
				});
			}
			return true;
		}

		public static bool Deserialize(LedEffect effect, XmlNode node)
		{
			XmlElement element = node as XmlElement;
			if (element == null)
				return false;

			effect.CurrentEffectType = (LedEffect.EffectType)Enum.Parse(typeof(LedEffect.EffectType), element.GetAttribute("Type"));
			effect.Speed = ushort.Parse(element.GetAttribute("Speed"), CultureInfo.InvariantCulture);
			effect.Brightness = ushort.Parse(element.GetAttribute("Brightness"), CultureInfo.InvariantCulture);
			return true;
		}

		private static XmlElement Append(XmlDocument xmlDoc, XmlNode parent, string tag)
		{
			XmlElement node = xmlDoc.CreateElement(tag);
			parent.AppendChild(node);
			return node;
		}

		private static List<XmlElement> Children(XmlNode node, string tag)
		{
			return node == null ? null : node.ChildNodes.OfType<XmlElement>().Where(e => e.Name == tag).ToList();
		}
	}
}
