/*
 * Abstract platform interface for the library's OS services. Callers can hold an OS reference
 * instead of calling the static OSAL.OS class, which the Windows subclass forwards every member
 * to.
 */
using OSAL.Enums.Security;
using OSAL.Enums.System;
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;


namespace OSAL.OperatingSystems
{
	public abstract class OS
	{
		public abstract bool IsInRole(WindowsBuiltInRole role);

		public abstract Architecture GetProcessorArchitecture();

		public abstract bool GetSystemPowerStatus(ref SystemPowerStatus systemPowerStatus);

		public abstract ExecutionState SetThreadExecutionState(ExecutionState executionState);
		
		public abstract void AdjustPrivilegeAccessFirmwareEnvironmentVariable();
		
		public abstract void Exit(SystemShutdownType shutdownType, SystemShutdownReason shutdownReason, Action beforeExit = null);
		
		public abstract bool GetBootOrder(out ushort[] bootOrder);
		
		public abstract bool SetBootOrder(ushort[] bootOrder);
	}
}
