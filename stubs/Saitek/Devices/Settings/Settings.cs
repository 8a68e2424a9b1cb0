// Stand-in for the framework's LED settings: the effect, the zone colours and the indicator
// brightness.
using System.Collections.Generic;

namespace Saitek.Devices.Settings
{
	public class LedEffect
	{
		/// <summary>
		/// The effects, under the device writer's names and the names the pages give them.
		/// Heartbeat is known to the preview only.
		/// </summary>
		public enum EffectType
		{
			Constant,
			Pulse,
			ColourCycle,
			Rainbow,
			Border,
			Heartbeat,
			Static = Constant,
			NoEffect = Constant,
			Breath = Pulse,
			Breathing = Pulse,
			ColorCycle = ColourCycle,
			ColourChase = Border,
			ColorChase = Border
		}

		public EffectType CurrentEffectType { get; set; }

		public ushort Brightness { get; set; }

		/// <summary>
		/// The length of one pass of the effect, in milliseconds.
		/// </summary>
		public ushort Speed { get; set; }

		/// <summary>
		/// Four bytes: the effect, the speed little-endian and the brightness.
		/// </summary>
		public void Serialize(ref byte[] buffer, int offset)
		{
			buffer[offset++] = (byte)CurrentEffectType;
			buffer[offset++] = (byte)(Speed & 0xFF);
			buffer[offset++] = (byte)(Speed >> 8);
			buffer[offset] = (byte)Brightness;
		}
	}

	public class Colour
	{
		public ushort R { get; set; }
		public ushort G { get; set; }
		public ushort B { get; set; }
	}

	/// <summary>
	/// The colour of each LED zone.
	/// </summary>
	public class ColourZones : List<Colour>
	{
		/// <summary>
		/// Bytes taken by Serialize: R, G and B of each zone.
		/// </summary>
		public int Size
		{
			get { return Count * 3; }
		}

		public void Serialize(ref byte[] buffer, int offset)
		{
			foreach (Colour colour in this)
			{
				buffer[offset++] = (byte)colour.R;
				buffer[offset++] = (byte)colour.G;
				buffer[offset++] = (byte)colour.B;
			}
		}
	}

	/// <summary>
	/// The brightness of each indicator LED.
	/// </summary>
	public class LedBrightness : List<byte>
	{
		public int Size
		{
			get { return Count; }
		}

		public void Serialize(ref byte[] buffer, int offset)
		{
			CopyTo(buffer, offset);
		}

		public static LedBrightness Deserialize(byte[] buffer, int offset, int count)
		{
			LedBrightness brightness = new LedBrightness();
			for (int i = 0; i < count; i++)
				brightness.Add(buffer[offset + i]);
			return brightness;
		}
	}
}
