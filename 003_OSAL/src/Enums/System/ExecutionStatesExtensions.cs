/*
 * Converts ExecutionState to the native EXECUTION_STATE flag by flag rather than by a cast, so
 * only the five named bits carry over and any other set bits are dropped. For example,
 * Continuous|SystemRequired gives the native Continuous|SystemRequired. OS.SetThreadExecutionState
 * performs the reverse mapping on the native result.
 */
using Win32Native;

namespace OSAL.Enums.System
{
	public static class ExecutionStatesExtensions
	{
		public static EXECUTION_STATE ToWindowsExecutionState(this ExecutionState state)
		{
			var windowsExecutionState = (EXECUTION_STATE) 0;
			if ((state & ExecutionState.AwayModeRequired) != 0)
				windowsExecutionState |= EXECUTION_STATE.AwayModeRequired;
			if ((state & ExecutionState.Continuous) != 0)
				windowsExecutionState |= EXECUTION_STATE.Continuous;
			if ((state & ExecutionState.DisplayRequired) != 0)
				windowsExecutionState |= EXECUTION_STATE.DisplayRequired;
			if ((state & ExecutionState.SystemRequired) != 0)
				windowsExecutionState |= EXECUTION_STATE.SystemRequired;
			if ((state & ExecutionState.UserPresent) != 0)
				windowsExecutionState |= EXECUTION_STATE.UserPresent;

			return windowsExecutionState;
		}
	}
}
