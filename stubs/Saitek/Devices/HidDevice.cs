// Stand-in for the mouse itself: a simulated mouse that answers its feature reports the way the
// mouse's firmware does and sends its own notices as input reports.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Saitek.Devices
{
	/// <summary>
	/// A simulated mouse with four profile slots. It is reached through its interfaces (Device);
	/// interface 1, column 3 carries the profile commands.
	/// </summary>
	public class HidDevice
	{
		#region Constants

		public const int SLOT_COUNT = 4;
		public const int BLOCK_SIZE = 923;
		public const int NAME_SIZE = 47;

		#endregion

		#region Data Members

		private readonly byte[][] m_slots = new byte[SLOT_COUNT][];
		private readonly byte[][] m_names = new byte[SLOT_COUNT][];
		private readonly Dictionary<byte, byte[]> m_macros = new Dictionary<byte, byte[]>();
		private readonly Dictionary<byte, byte[]> m_replies = new Dictionary<byte, byte[]>();
		private readonly byte[] m_ledBrightness = new byte[] { 255, 255 };
		private readonly object m_lock = new object();

		#endregion

		public HidDevice()
		{
			// Each mouse gets link names of its own, as a second mouse plugged in would.
			string instance = Guid.NewGuid().ToString("N");
			Interfaces = new List<Device>()
			{
				new Device(this, 0x12CF, 0x0CF1, 0, 1, @"\\?\hid#vid_12cf&pid_0cf1&mi_00#" + instance),
				new Device(this, 0x12CF, 0x0CF1, 1, 3, @"\\?\hid#vid_12cf&pid_0cf1&mi_01&col03#" + instance)
			};

			for (byte slot = 0; slot < SLOT_COUNT; slot++)
			{
				m_slots[slot] = FactoryBlock();
				m_names[slot] = new byte[NAME_SIZE];
			}
		}

		#region Properties

		/// <summary>
		/// The firmware the mouse runs; the updater stand-in carries a newer one.
		/// </summary>
		public byte FirmwareVersion { get; } = 0x11;

		/// <summary>
		/// The slot the mouse is using.
		/// </summary>
		public byte SelectedSlot { get; private set; }

		/// <summary>
		/// The interfaces the mouse reports to the system.
		/// </summary>
		public IList<Device> Interfaces { get; private set; }

		/// <summary>
		/// Fault injection: while set, data replies carry a wrong checksum and writes are not
		/// acknowledged.
		/// </summary>
		public bool CorruptReplies { get; set; }

		/// <summary>
		/// The two LED brightness bytes of report 12.
		/// </summary>
		public byte[] LedBrightness
		{
			get { lock (m_lock) return (byte[])m_ledBrightness.Clone(); }
		}

		/// <summary>
		/// Raised for each input report the mouse sends.
		/// </summary>
		public event EventHandler<HidDataEventArgs> InputReport;

		#endregion

		#region Firmware

		/// <summary>
		/// The block of a slot as the mouse stores it: the 920 bytes of the profile and 3 more.
		/// </summary>
		public byte[] GetSlot(byte slot)
		{
			lock (m_lock) return (byte[])m_slots[slot].Clone();
		}

		/// <summary>
		/// The 47-byte name block of a slot.
		/// </summary>
		public byte[] GetName(byte slot)
		{
			lock (m_lock) return (byte[])m_names[slot].Clone();
		}

		/// <summary>
		/// The data of an uploaded macro, or null.
		/// </summary>
		public byte[] GetMacro(byte number)
		{
			lock (m_lock) return m_macros.TryGetValue(number, out byte[] data) ? (byte[])data.Clone() : null;
		}

		/// <summary>
		/// Handles a feature report sent to the mouse. Returns 0 when it is accepted.
		/// </summary>
		internal int SetFeature(byte[] report)
		{
			if (report == null || report.Length == 0)
				return -1;

			lock (m_lock)
			{
				switch (report[0])
				{
					case 0x0C:
						// Report 12 carries both the commands, which start 0xC4, and the two LED
						// brightness bytes.
						if (report.Length > 2 && report[1] == 0xC4)
							return Command(report);
						if (report.Length >= 3)
						{
							m_ledBrightness[0] = report[1];
							m_ledBrightness[1] = report[2];
						}
						return 0;

					case 0x06:
						return Write(report, 0x06, m_names[SlotOf(report)], NAME_SIZE);

					case 0x05:
						return Write(report, 0x05, m_slots[SlotOf(report)], 920);

					case 0x04:
						if (report.Length < 4)
							return -1;
						byte[] macro = new byte[report.Length - 4];
						Array.Copy(report, 4, macro, 0, macro.Length);
						if (Acknowledge(0x04, report[2], report[3], macro))
							m_macros[report[2]] = macro;
						return 0;

					default:
						return 0;
				}
			}
		}

		/// <summary>
		/// Returns the reply waiting on a report id, once. With none waiting, report 12 reads as
		/// the LED brightness and any other as zeros.
		/// </summary>
		internal byte[] GetFeature(byte reportId)
		{
			byte[] report = new byte[4 + BLOCK_SIZE];

			lock (m_lock)
			{
				if (m_replies.TryGetValue(reportId, out byte[] reply))
				{
					m_replies.Remove(reportId);
					Array.Copy(reply, report, reply.Length);
				}
				else if (reportId == 0x0C)
				{
					report[0] = 0x0C;
					report[1] = m_ledBrightness[0];
					report[2] = m_ledBrightness[1];
				}
			}

			return report;
		}

		/// <summary>
		/// The mouse's own profile button: the slot changes and the mouse says so.
		/// </summary>
		public void SwitchSlot(byte slot)
		{
			lock (m_lock) SelectedSlot = slot;
			SendInput(0x03, 0xA2, slot);
		}

		/// <summary>
		/// The mouse's own DPI button: the level changes and the mouse says so.
		/// </summary>
		public void SwitchDpiLevel(byte level)
		{
			SendInput(0x03, 0xA3, level);
		}

		private void SendInput(params byte[] data)
		{
			EventHandler<HidDataEventArgs> handler = InputReport;
			if (handler != null)
				handler(this, new HidDataEventArgs(data));
		}

		private int Command(byte[] report)
		{
			byte argument = report.Length > 3 ? report[3] : (byte)0;

			switch (report[2])
			{
				case 0x08:
					Reply(0x0C, 0xB0, 0x55, 0xAA, FirmwareVersion);
					break;

				case 0x16:
					Reply(0x0C, 0xB0, 0xC6, SelectedSlot);
					break;

				case 0x07:
					if (argument >= SLOT_COUNT)
						return -1;
					SelectedSlot = argument;
					break;

				case 0x17:
					if (argument >= SLOT_COUNT)
						return -1;
					m_slots[argument] = FactoryBlock();
					m_names[argument] = new byte[NAME_SIZE];
					Reply(0x0C, 0xB0, argument);
					break;

				case 0x0C:
					if (argument >= SLOT_COUNT)
						return -1;
					if (report.Length > 4 && report[4] == 0x02)
						ReplyBlock(0x06, argument, m_names[argument]);
					else
						ReplyBlock(0x05, argument, m_slots[argument]);
					break;

				case 0x06:
					if (argument == 0x07)
					{
						// The sensor measures the surface and reports its start and its success.
						Task.Run(() =>
						{
							SendInput(0x03, 0xAB, 0x00);
							SendInput(0x03, 0xAB, 0x01);
						});
					}
					break;
			}

			return 0;
		}

		private int Write(byte[] report, byte reportId, byte[] destination, int length)
		{
			if (report.Length < 4 + length || report[2] >= SLOT_COUNT)
				return -1;

			byte[] data = new byte[length];
			Array.Copy(report, 4, data, 0, length);

			if (Acknowledge(reportId, report[2], report[3], data))
				Array.Copy(data, destination, length);

			return 0;
		}

		/// <summary>
		/// Checks the sum of a write and acknowledges it on 0x0C; a wrong sum leaves the
		/// acknowledgement's last two bytes unequal.
		/// </summary>
		private bool Acknowledge(byte reportId, byte number, byte checkSum, byte[] data)
		{
			bool valid = checkSum == CheckSum(data, 0, data.Length) && !CorruptReplies;
			Reply(0x0C, 0xB0, reportId, number, checkSum, valid ? checkSum : (byte)(checkSum ^ 0xFF));
			return valid;
		}

		private void ReplyBlock(byte reportId, byte slot, byte[] data)
		{
			byte[] reply = new byte[4 + data.Length];
			reply[0] = reportId;
			reply[1] = 0xB0;
			reply[2] = slot;
			reply[3] = CheckSum(data, 0, data.Length);
			if (CorruptReplies)
				reply[3] ^= 0x5A;
			Array.Copy(data, 0, reply, 4, data.Length);
			m_replies[reportId] = reply;
		}

		private void Reply(byte reportId, params byte[] reply)
		{
			m_replies[reportId] = reply;
		}

		private static int SlotOf(byte[] report)
		{
			return report.Length > 2 && report[2] < SLOT_COUNT ? report[2] : 0;
		}

		/// <summary>
		/// The two's complement of the byte sum; a zero sum stays zero.
		/// </summary>
		private static byte CheckSum(byte[] data, int index, int length)
		{
			byte sum = 0;
			for (int i = index; i < index + length; i++)
				sum += data[i];
			return (byte)(0x100 - sum);
		}

		/// <summary>
		/// The block a slot holds when it leaves the factory or is cleared.
		/// </summary>
		private static byte[] FactoryBlock()
		{
			byte[] block = new byte[BLOCK_SIZE];

			block[0] = 0x01;                        // poll rate 1000 Hz
			block[2] = 0x00;                        // angle snap off
			block[3] = 0x01;                        // lift height 1
			block[7] = 0x00;                        // rotax 0
			block[17] = 0x00;                       // DPI level 0
			block[18] = 800 / 50;
			block[19] = 1600 / 50;
			block[20] = 3200 / 50;
			block[21] = 7200 / 50;

			byte[][] buttons = new byte[][]
			{
				new byte[] { 0x01, 0x01, 0x00, 0x00, 0x00 },    // left
				new byte[] { 0x01, 0x02, 0x00, 0x00, 0x00 },    // right
				new byte[] { 0x01, 0x04, 0x00, 0x00, 0x00 },    // middle
				new byte[] { 0x01, 0x08, 0x00, 0x00, 0x00 },    // back
				new byte[] { 0x01, 0x10, 0x00, 0x00, 0x00 },    // forward
				new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 },    // button 6
				new byte[] { 0x10, 0x04, 0x04, 0x00, 0x00 },    // precision aim
				new byte[] { 0x0B, 0x00, 0x00, 0x00, 0x00 },    // DPI
				new byte[] { 0x00, 0x01, 0x00, 0x00, 0x00 },    // scroll down
				new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00 }     // scroll up
			};
			for (int i = 0; i < buttons.Length; i++)
				Array.Copy(buttons[i], 0, block, 80 + i * 5, 5);

			for (int zone = 0; zone < 4; zone++)
			{
				int index = 160 + zone * 191;
				block[index] = 0x01;                // constant
				block[index + 1] = 0xFF;            // brightness
				block[index + 2] = 0xFF;            // red
			}

			return block;
		}

		#endregion
	}
}
