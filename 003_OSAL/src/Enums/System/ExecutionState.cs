/*
 * Execution-state flags for OS.SetThreadExecutionState, which converts them to and from the native
 * type.
 */
using System;

namespace OSAL.Enums.System
{
	[Flags]
	public enum ExecutionState : uint
	{
		AwayModeRequired = 0x00000040, // ES_AWAYMODE_REQUIRED
		Continuous = 0x80000000, // ES_CONTINUOUS
		DisplayRequired = 0x00000002, // ES_DISPLAY_REQUIRED
		SystemRequired = 0x00000001, // ES_SYSTEM_REQUIRED
		UserPresent = 0x00000004 // ES_USER_PRESENT
	}
}
