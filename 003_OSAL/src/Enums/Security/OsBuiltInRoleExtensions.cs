/*
 * Maps OSBuiltInRole to WindowsBuiltInRole. Administrator is the only mapped value; any other
 * value throws ArgumentOutOfRangeException.
 */
using System;
using System.Security.Principal;

namespace OSAL.Enums.Security
{
	public static class OsBuiltInRoleExtensions
	{
		public static WindowsBuiltInRole ToWindowsBuiltInRole(this OSBuiltInRole role)
		{
			if (role == OSBuiltInRole.Administrator)
			{
				return WindowsBuiltInRole.Administrator;
			}

			throw new ArgumentOutOfRangeException(nameof(role));
		}
	}
}
