/*
 * Battery flags; NoSystemBattery and UnknownStatus are whole values copied without bit decoding.
 */
using System;

namespace OSAL.Enums.Power
{
	[Flags]
	public enum BatteryStatus
	{
		High = 0x00000001,
		Low = 0x00000002,
		Critical = 0x00000004,
		Charging = 0x00000008,
		NoSystemBattery = 0x00000080,
		UnknownStatus = 0x000000ff
	}
}
