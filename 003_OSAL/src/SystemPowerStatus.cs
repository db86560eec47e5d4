/*
 * Power snapshot filled by OS.GetSystemPowerStatus. BatteryLifePercent is the native byte
 * unchanged, and ToString prints it with a percent sign.
 */
using OSAL.Enums.Power;

namespace OSAL
{
	public struct SystemPowerStatus
	{
		public ACLineStatus ACLineStatus { get; set; }

		public BatteryStatus BatteryStatus { get; set; }

		public byte BatteryLifePercent { get; set; }

		public override string ToString() =>
			"ACLineStatus: " +
			ACLineStatus +
			", BatteryStatus: " +
			BatteryStatus +
			", BatteryLifePercent: " +
			BatteryLifePercent +
			"%.";
	}
}
