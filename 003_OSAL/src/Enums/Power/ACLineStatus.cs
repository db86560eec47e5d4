/*
 * Power-source state that OS.GetSystemPowerStatus maps the native AC line byte into.
 */
namespace OSAL.Enums.Power
{
	public enum ACLineStatus : byte
	{
		Offline = 0x00,
		Online = 0x01,
		UnknownStatus = 0x02
	}
}
