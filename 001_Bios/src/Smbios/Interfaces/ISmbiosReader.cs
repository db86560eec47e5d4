/*
 * Supplies raw SMBIOS table bytes and the version bytes reported with them.
 */
namespace Bios.Smbios.Interfaces
{
    internal interface ISmbiosReader
    {
        byte SmbiosMajorVersion { get; }

        byte SmbiosMinorVersion { get; }

        byte DmiRevision { get; }

        byte[] ReadRawData();
    }
}
