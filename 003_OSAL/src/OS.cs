/*
 * Static Windows wrappers over Win32 and WMI for shutdown, UEFI BootOrder and Boot#### variables,
 * thread execution state, privileges, roles, processor architecture and power status. The firmware
 * reads start with a small buffer, double it and retry while the call fails with
 * ERROR_INSUFFICIENT_BUFFER. Any other failure returns false with the error left as the thread's
 * last error. Exit enables its own shutdown privilege, but the firmware methods enable nothing;
 * AdjustPrivilegeAccessFirmwareEnvironmentVariable is the method that enables the
 * system-environment privilege.
 */
using OSAL.Enums.Security;
using OSAL.Enums.Power;
using System;
using System.ComponentModel;
using System.Management;
using OSAL.Enums.System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Win32Native;

// ReSharper disable once CheckNamespace
namespace OSAL
{
	public static class OS
	{
		public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		/// <summary>
		/// Vendor GUID under which both BootOrder and Boot#### are read and written.
		/// </summary>
		private const string EfiGlobalVariableGuid = "{8be4df61-93ca-11d2-aa0d-00e098032b8c}";
		private const string EfiBootOrderVariableName = "BootOrder";

		
		/// <summary>
		/// Enables the shutdown privilege, runs beforeExit, then calls ExitWindowsEx, whose result
		/// is not checked. If the privilege step fails, it throws before beforeExit runs.
		/// </summary>
		public static void Exit(SystemShutdownType shutdownType, SystemShutdownReason shutdownReason, Action beforeExit = null)
		{
			// Single privilege entry; LookupPrivilegeValue fills its Luid in place through the ref
			// argument.
			var tokenPrivilege = new TOKEN_PRIVILEGES { PrivilegeCount = 1, Attributes = 0x00000002 };

			if (!Win32.OpenProcessToken(Win32.GetCurrentProcess(), 40, out IntPtr tempProcessToken))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			try
			{
				if (!Win32.LookupPrivilegeValue(null, "SeShutdownPrivilege", ref tokenPrivilege.Luid) ||
				    !Win32.AdjustTokenPrivileges(
					    tempProcessToken,
					    false,
					    ref tokenPrivilege,
					    0,
					    IntPtr.Zero,
					    IntPtr.Zero
				    ))
				{
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			}
			finally
			{
				// The handle is closed in finally, so it is released even when the privilege step
				// throws.
				Win32.CloseHandle(tempProcessToken);
			}

			beforeExit?.Invoke();


			// Run down process and dlls
			Win32.ExitWindowsEx((uint)shutdownType, (uint)shutdownReason);
			// No need check last win32 error if return true

			// https://msdn.microsoft.com/ko-kr/library/windows/desktop/bb776813(v=vs.85).aspx
			// ExitWindowsEx API can stop running processes by timeout. 
			// Check if the OS is x64.
			if (IntPtr.Size == 8)
			{
				// Only the first matching flag is acted on, in the order Shutdown, Reboot,
				// PowerOff. Shutdown|Reboot takes the first branch, and LogOff, being zero,
				// matches none.
				if ((shutdownType & SystemShutdownType.Shutdown) != 0)
					Win32.NtShutdownSystem(0);
				else if ((shutdownType & SystemShutdownType.Reboot) != 0)
					Win32.NtShutdownSystem(1);
				else if ((shutdownType & SystemShutdownType.PowerOff) != 0)
					Win32.NtShutdownSystem(2);
			}
		}

		/// <summary>
		/// Reads "Boot####" with the option number as four uppercase hex digits, as firmware names
		/// them, e.g. 10 gives "Boot000A".
		/// </summary>
		public static bool GetBootOption(ushort optionNumber, out BootOption bootOption)
		{
			// Starts at 512 bytes; each ERROR_INSUFFICIENT_BUFFER doubles it, 512 to 1024 to 2048,
			// until the variable fits.
			var buffer = new byte[512];
			bootOption = null;
			string name = "Boot" + optionNumber.ToString("X4");

			uint bytesReturned;
			for (;;)
			{
				bytesReturned = Win32.GetFirmwareEnvironmentVariable(name, EfiGlobalVariableGuid, buffer, (uint)buffer.Length);
				if (bytesReturned != 0)
				{
					// Successful.
					break;
				}

				// The error is written back so it is still the thread's last error when false is
				// returned.
				int lastError = Marshal.GetLastWin32Error();
				Win32.SetLastError((uint)lastError);
				if (lastError != 122) // ERROR_INSUFFICIENT_BUFFER
				{
					// Failed.
					return false;
				}
				buffer = new byte[buffer.Length << 1];
				// Try again.
			}

			// Passing bytesReturned rather than buffer.Length keeps the buffer's unused tail out
			// of OptionalData. A malformed option returns false with ERROR_INVALID_DATA.
			if (!BootOption.Constructor(buffer, (int)bytesReturned, out bootOption))
			{
				Win32.SetLastError(13U); // ERROR_INVALID_DATA
				return false;
			}

			bootOption.OptionNumber = optionNumber;
			return true;
		}

		public static bool GetBootOrder(out ushort[] bootOrder)
		{
			// Entries are 16-bit, so byte sizes are entry counts shifted left by one: 32 entries
			// are 64 bytes.
			var buffer = new ushort[32];
			uint bytesReturned;
			for (;;)
			{
				bytesReturned = Win32.GetFirmwareEnvironmentVariable(EfiBootOrderVariableName, EfiGlobalVariableGuid, buffer, (uint)(buffer.Length << 1));
				if (bytesReturned != 0)
				{
					// Successful.
					break;
				}

				int lastError = Marshal.GetLastWin32Error();
				Win32.SetLastError((uint)lastError);
				if (lastError != 122) // ERROR_INSUFFICIENT_BUFFER
				{
					// Failed.
					bootOrder = null;
					return false;
				}
				buffer = new ushort[buffer.Length << 1];
				// Try again.
			}

			// Trims to the returned bytes halved into entries, so 6 bytes give three entries.
			if (bytesReturned != (buffer.Length << 1))
			{
				Array.Resize(ref buffer, (int)bytesReturned >> 1);
			}

			// Successful. Reuse the buffer.
			bootOrder = buffer;
			return true;
		}

		/// <summary>
		/// Writes the whole BootOrder variable as Length * 2 bytes. Null or empty input throws, and
		/// the native result is returned as is.
		/// </summary>
		public static bool SetBootOrder(ushort[] bootOrder)
		{
			if (bootOrder == null)
			{
				throw new ArgumentNullException(nameof(bootOrder));
			}

			if (bootOrder.Length == 0)
			{
				throw new ArgumentException("The bootOrder argument is a zero-length array.", nameof(bootOrder));
			}

			return Win32.SetFirmwareEnvironmentVariable(EfiBootOrderVariableName, EfiGlobalVariableGuid, bootOrder, (uint)(bootOrder.Length << 1));
		}

		/// <summary>
		/// Converts the request to the native type, then maps the native return value back flag by
		/// flag into the reused parameter. Native bits outside the five flags are dropped.
		/// </summary>
		public static ExecutionState SetThreadExecutionState(ExecutionState executionState)
		{
			EXECUTION_STATE result = Win32.SetThreadExecutionState(executionState.ToWindowsExecutionState());
			executionState = 0;

			if ((result & EXECUTION_STATE.AwayModeRequired) != 0)
				executionState |= ExecutionState.AwayModeRequired;
			if ((result & EXECUTION_STATE.Continuous) != 0)
				executionState |= ExecutionState.Continuous;
			if ((result & EXECUTION_STATE.DisplayRequired) != 0)
				executionState |= ExecutionState.DisplayRequired;
			if ((result & EXECUTION_STATE.SystemRequired) != 0)
				executionState |= ExecutionState.SystemRequired;
			if ((result & EXECUTION_STATE.UserPresent) != 0)
				executionState |= ExecutionState.UserPresent;

			return executionState;
		}

		// ReSharper disable once InconsistentNaming
		public static void AdjustPrivilegeAccessFirmwareEnvironmentVariable()
		{
			// Uses the same pattern as Exit, but reuses one entry for three privileges, with each
			// lookup overwriting Luid before its adjust. The || chain throws at the first failing
			// call, and privileges enabled before it stay enabled.
			var tokenPrivilege = new TOKEN_PRIVILEGES { PrivilegeCount = 1, Attributes = 0x00000002 };

			if (!Win32.OpenProcessToken(Win32.GetCurrentProcess(), 32, out IntPtr tempProcessToken))
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			try
			{
				if (!Win32.LookupPrivilegeValue(null, "SeSystemEnvironmentPrivilege", ref tokenPrivilege.Luid) ||
				    !Win32.AdjustTokenPrivileges(
					    tempProcessToken,
					    false,
					    ref tokenPrivilege,
					    0,
					    IntPtr.Zero,
					    IntPtr.Zero
				    ) ||
				    !Win32.LookupPrivilegeValue(null, "SeBackupPrivilege", ref tokenPrivilege.Luid) ||
				    !Win32.AdjustTokenPrivileges(
					    tempProcessToken,
					    false,
					    ref tokenPrivilege,
					    0,
					    IntPtr.Zero,
					    IntPtr.Zero
				    ) ||
				    !Win32.LookupPrivilegeValue(null, "SeRestorePrivilege", ref tokenPrivilege.Luid) ||
				    !Win32.AdjustTokenPrivileges(
					    tempProcessToken,
					    false,
					    ref tokenPrivilege,
					    0,
					    IntPtr.Zero,
					    IntPtr.Zero
				    ))
				{
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			}
			finally
			{
				Win32.CloseHandle(tempProcessToken);
			}
		}

		/// <summary>
		/// Checks the current process identity, which is disposed once the check returns.
		/// </summary>
		public static bool IsInRole(WindowsBuiltInRole role)
		{
			using (var windowsIdentity = WindowsIdentity.GetCurrent())
			{
				var windowsPrincipal = new WindowsPrincipal(windowsIdentity);
				return windowsPrincipal.IsInRole(role);
			}
		}
		/// <summary>
		/// Returns the architecture of the first WMI processor whose Architecture value is
		/// non-null. Codes 0, 5, 9 and 0x0C map to X86, Arm, X64 and Arm64. Any other code, or no
		/// usable processor, falls back to RuntimeInformation.OSArchitecture.
		/// </summary>
		public static Architecture GetProcessorArchitecture()
		{
			using (var searcher = new ManagementObjectSearcher("select * from Win32_Processor"))
			using (var moc = searcher.Get())
				foreach (ManagementObject mo in moc)
				{
					try
					{
						foreach (PropertyData pd in mo.Properties)
						{
							if (pd.Name != "Architecture")
								continue;

							object obj = pd.Value;
							// Null ends the scan for this processor only; the outer loop moves on
							// to the next one.
							if (obj == null)
								break;
							switch ((ushort)obj)
							{
                                case 0:
									return Architecture.X86;

								case 0x05:
									return Architecture.Arm;

								case 0x09:
									return Architecture.X64;

								case 0x0C:
									return Architecture.Arm64;

								default:
									return RuntimeInformation.OSArchitecture;
							}
						}
					}
					finally
					{
						// Runs even when a return in the switch leaves the loop.
						mo.Dispose();
					}
				}

			return RuntimeInformation.OSArchitecture;
		}

		/// <summary>
		/// Writes systemPowerStatus only on success; on failure the caller's struct is untouched.
		/// </summary>
		public static bool GetSystemPowerStatus(ref SystemPowerStatus systemPowerStatus)
		{
			SYSTEM_POWER_STATUS powerStatus = new SYSTEM_POWER_STATUS();
			if (!Win32.GetSystemPowerStatus(ref powerStatus))
				return false;

			// Only 0 and 1 have their own members; any other byte becomes UnknownStatus.
			switch (powerStatus.ACLineStatus)
			{
                case 0:
					systemPowerStatus.ACLineStatus = ACLineStatus.Offline;
					break;

				case 0x01:
					systemPowerStatus.ACLineStatus = ACLineStatus.Online;
					break;

				default:
					systemPowerStatus.ACLineStatus = ACLineStatus.UnknownStatus;
					break;
			}

			int flag = powerStatus.BatteryFlag;
			// These are whole values; 255 has every low bit set and would otherwise decode as
			// High.
			if (flag == (int)BatteryStatus.NoSystemBattery || flag == (int)BatteryStatus.UnknownStatus)
			{
				systemPowerStatus.BatteryStatus = (BatteryStatus)flag;
			}
			else
			{
				systemPowerStatus.BatteryStatus = (BatteryStatus)0;
				// Keeps at most one level, in priority High, Low, Critical, and adds Charging
				// separately. Flag 9 gives High|Charging; flag 6 gives Low only.
				if ((flag & (int)BatteryStatus.High) != 0)
					systemPowerStatus.BatteryStatus |= BatteryStatus.High;
				else if ((flag & (int)BatteryStatus.Low) != 0)
					systemPowerStatus.BatteryStatus |= BatteryStatus.Low;
				else if ((flag & (int)BatteryStatus.Critical) != 0)
					systemPowerStatus.BatteryStatus |= BatteryStatus.Critical;
				if ((flag & (int)BatteryStatus.Charging) != 0)
					systemPowerStatus.BatteryStatus |= BatteryStatus.Charging;
			}

			systemPowerStatus.BatteryLifePercent = powerStatus.BatteryLifePercent;

			return true;
		}
	}
}
