// Stand-in for the framework's feature mapping: which button carries each of the mouse's
// built-in features.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Saitek.Devices
{
	public class FeatureMapping
	{
		/// <summary>
		/// The features, by the names of the device writer and of the pages that assign them.
		/// </summary>
		public enum Id
		{
			MouseVerticalScroll,
			MouseHorizontalScroll,
			PrecisionAim,
			SniperMode,
			DpiCycle = MouseVerticalScroll,
			DpiUp = MouseHorizontalScroll,
			DpiDown = PrecisionAim
		}

		/// <summary>
		/// The value of a feature that no button carries.
		/// </summary>
		private const byte UNASSIGNED = 0xFF;

		private readonly Dictionary<Id, byte> m_assignments = new Dictionary<Id, byte>();

		/// <summary>
		/// Raised when an assignment changes, so every view of the mapping follows it.
		/// </summary>
		public event EventHandler ReloadMappingData;

		public byte GetFeatureAssignment(Id feature)
		{
			return m_assignments.TryGetValue(feature, out byte button) ? button : UNASSIGNED;
		}

		public void GetFeatureAssignment(Id feature, out byte button)
		{
			button = GetFeatureAssignment(feature);
		}

		public void SetFeatureAssignment(byte button, Id feature)
		{
			if (GetFeatureAssignment(feature) == button)
				return;

			m_assignments[feature] = button;
			ReloadMappingData?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// One block: the button of each feature, in the order of Id.
		/// </summary>
		public IEnumerable<byte[]> Serialize()
		{
			yield return Enum.GetValues(typeof(Id)).Cast<Id>().Distinct().Select(GetFeatureAssignment).ToArray();
		}
	}
}
