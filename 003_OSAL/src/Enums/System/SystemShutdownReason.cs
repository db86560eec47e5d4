/*
 * Reason code that OS.Exit passes to ExitWindowsEx as a raw uint.
 */
using System;

namespace OSAL.Enums.System
{
	[Flags]
	public enum SystemShutdownReason : uint
	{
		MinorUpgrade = 0x00000003
	}
}
