// Stand-in for the framework's PMW3389 lift-off height value.
namespace Saitek.Devices.Sensors.PMW3389
{
	public class LiftHeight
	{
		/// <summary>
		/// The fixed heights the sensor offers, and CALIBRATE for a height measured on the surface.
		/// </summary>
		public enum Distance : ushort
		{
			Value0,
			Value1,
			Value2,
			Value3,
			CALIBRATE
		}

		public Distance Value { get; set; } = Distance.Value1;

		/// <summary>
		/// The height stored at index of a profile block.
		/// </summary>
		public static Distance Deserialize(byte[] data, int index)
		{
			return (Distance)data[index];
		}
	}
}
