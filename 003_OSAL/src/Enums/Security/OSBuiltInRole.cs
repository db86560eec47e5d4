/*
 * Platform-neutral role names, converted to Windows roles by ToWindowsBuiltInRole.
 */
namespace OSAL.Enums.Security
{
	public enum OSBuiltInRole
	{
		Administrator
	}
}
