/*
 * Shutdown flags cast straight to uint for ExitWindowsEx; OS.Exit also tests three of them.
 */
using System;

namespace OSAL.Enums.System
{
	[Flags]
	public enum SystemShutdownType : uint
	{
		LogOff = 0x00000000,
		Shutdown = 0x00000001,
		Reboot = 0x00000002,
		PowerOff = 0x00000008,
		RestartApps = 0x00000040,
		HybridShutdown = 0x00400000,
		Force = 0x00000004,
		ForceIfHung = 0x00000010
	}
}
