using System;

namespace OSAL.Enums.EFI
{
	/// <summary>
	/// Category is a five-bit field, not a single flag.
	/// </summary>
	[Flags]
	public enum EfiLoadOptionAttributes : uint
	{
		Active = 0x00000001,   // Active
		ForcceReconnect = 0x00000002,   // Force Reconnect
		Hidden = 0x00000008,   // Hidden Driver
		Category = 0x00001F00    // Load Option Category
	}
}
