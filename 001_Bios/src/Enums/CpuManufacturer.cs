/*
 * CPU vendor values stored in a byte, numbered from zero in declaration order.
 */
namespace Bios.Enums
{
    public enum CpuManufacturer : byte
    {
        Intel,
        AMD,
        Qualcomm
    }
}
