/*
 * Windows implementation of the abstract OS. Every override forwards to the static OSAL.OS method
 * with the same arguments, so behaviour, exceptions and last-error handling come from there. The
 * qualified name OSAL.OS is needed because a bare OS here resolves to the abstract base class.
 */
using OSAL.Enums.Security;
using OSAL.Enums.System;
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;


namespace OSAL.OperatingSystems
{
	public class Windows : OS
	{
		public override bool IsInRole(WindowsBuiltInRole role) => OSAL.OS.IsInRole(role);

		public override Architecture GetProcessorArchitecture() => OSAL.OS.GetProcessorArchitecture();

		public override bool GetSystemPowerStatus(ref SystemPowerStatus systemPowerStatus) => OSAL.OS.GetSystemPowerStatus(ref systemPowerStatus);

		public override ExecutionState SetThreadExecutionState(ExecutionState executionState) => OSAL.OS.SetThreadExecutionState(executionState);

		public override void AdjustPrivilegeAccessFirmwareEnvironmentVariable() => OSAL.OS.AdjustPrivilegeAccessFirmwareEnvironmentVariable();

		public override void Exit(SystemShutdownType shutdownType, SystemShutdownReason shutdownReason, Action beforeExit = null) => OSAL.OS.Exit(shutdownType, shutdownReason, beforeExit);

		public override bool GetBootOrder(out ushort[] bootOrder) => OSAL.OS.GetBootOrder(out bootOrder);

		public override bool SetBootOrder(ushort[] bootOrder) => OSAL.OS.SetBootOrder(bootOrder);
	}
}
