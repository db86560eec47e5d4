/*
 * Declares the native structures and functions through which OSAL.OS adjusts token privileges,
 * reads and writes firmware environment variables, reads power status, keeps the system awake and
 * shuts down or restarts Windows. Each structure keeps the field order of its Windows counterpart
 * so that it marshals to the same layout. Functions declared with SetLastError = true let a caller
 * read the failure code afterwards with Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace Win32Native
{
	/// <summary>
	/// Values combine with |. Without Continuous, SetThreadExecutionState only resets the idle
	/// timer once instead of holding the state until the next call.
	/// </summary>
	[Flags]
	public enum EXECUTION_STATE : uint
	{
		AwayModeRequired = 0x00000040, // ES_AWAYMODE_REQUIRED
		Continuous = 0x80000000, // ES_CONTINUOUS
		DisplayRequired = 0x00000002, // ES_DISPLAY_REQUIRED
		SystemRequired = 0x00000001, // ES_SYSTEM_REQUIRED
		UserPresent = 0x00000004 // ES_USER_PRESENT
	}

	/// <summary>
	/// One LUID_AND_ATTRIBUTES entry, laid out as the Windows structure with a single privilege.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct TOKEN_PRIVILEGES
	{
		/// <summary>
		/// Pack = 4 puts the 8-byte LUID at offset 4, right after the count, and Attributes at
		/// offset 12, for 16 bytes as in the native structure. Default packing would move the LUID
		/// to offset 8 and give 24 bytes.
		/// </summary>
		public uint PrivilegeCount;
		public long Luid;
		public uint Attributes;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SYSTEM_POWER_STATUS
	{
		/// <summary>
		/// Raw Windows values: BatteryLifePercent is 255 when unknown, and both life times are -1
		/// when unknown.
		/// </summary>
		public byte ACLineStatus;
		public byte BatteryFlag;
		public byte BatteryLifePercent;
		public byte SystemStatusFlag;
		public int BatteryLifeTime;
		public int BatteryFullLifeTime;
	}

	/// <summary>
	/// P/Invoke declarations of the Windows API functions that OSAL.OS calls.
	/// </summary>
	public static class Win32
	{
		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "LookupPrivilegeValueW")]
		public static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref long lpLuid);

		[DllImport("advapi32.dll", SetLastError = true)]
		public static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState, uint bufferLength, IntPtr previousState, IntPtr returnLength);

		[DllImport("kernel32.dll")]
		public static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);

		/// <summary>
		/// Returns the number of bytes stored in pBuffer, or 0 on failure.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "GetFirmwareEnvironmentVariableW")]
		public static extern uint GetFirmwareEnvironmentVariable(string lpName, string lpGuid, byte[] pBuffer, uint nSize);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "GetFirmwareEnvironmentVariableW")]
		public static extern uint GetFirmwareEnvironmentVariable(string lpName, string lpGuid, ushort[] pBuffer, uint nSize);

		/// <summary>
		/// nSize counts bytes, not array elements, so a 3-element ushort array is passed with nSize
		/// 6.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode, EntryPoint = "SetFirmwareEnvironmentVariableW")]
		public static extern bool SetFirmwareEnvironmentVariable(string lpName, string lpGuid, ushort[] pValue, uint nSize);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern void SetLastError(uint dwErrCode);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GetSystemPowerStatus(ref SYSTEM_POWER_STATUS lpSystemPowerStatus);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

		/// <summary>
		/// Returns an NTSTATUS, where 0 means success, rather than a bool like ExitWindowsEx.
		/// </summary>
		[DllImport("ntdll.dll")]
		public static extern uint NtShutdownSystem(int action);
	}
}
