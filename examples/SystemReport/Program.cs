/*
 * Calls each reader once, in a fixed order, and writes its result to the console. The order is the
 * SMBIOS records, the brand information, the power status, then the firmware boot order and each
 * entry in it. The exit code is 2 for a wrong argument count and 0 otherwise.
 */
using System;
using System.Linq;
using Bios.Phoenix;
using Bios.Smbios;
using OSAL;

namespace SystemReport
{
    /// <summary>
    /// Prints what the libraries read from the machine: the SMBIOS records, the brand found from
    /// the brand profile named on the command line, the power status and the boot entries.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: SystemReport <brand profile>");
                return 2;
            }

            var smbiosParser = new SmbiosParser();
            smbiosParser.Parse();
            foreach (SmbiosStructureHeader structure in smbiosParser)
            {
                // Each record formats itself for the SMBIOS version that Parse found.
                Console.Write(structure.ToString(smbiosParser.SmbiosMajorVersion, smbiosParser.SmbiosMinorVersion).Replace("\r\n", "\n"));
            }

            Console.WriteLine(new PhoenixBiosRuntimeInformation(args[0]));

            var powerStatus = new SystemPowerStatus();
            Console.WriteLine(OS.GetSystemPowerStatus(ref powerStatus) ? powerStatus.ToString() : "Power status: not available.");

            OS.AdjustPrivilegeAccessFirmwareEnvironmentVariable();
            if (!OS.GetBootOrder(out ushort[] bootOrder))
            {
                Console.WriteLine("BootOrder: not available.");
                // Boot entries are skipped when the order cannot be read, and this still counts as
                // success.
                return 0;
            }

            // Option numbers print as four lowercase hex digits, so 10 shows as 000a. The failure
            // line below uses uppercase, as in Boot000A.
            Console.WriteLine("BootOrder: " + string.Join(", ", bootOrder.Select(n => n.ToString("x4"))));
            foreach (ushort optionNumber in bootOrder)
            {
                Console.WriteLine(OS.GetBootOption(optionNumber, out BootOption bootOption)
                    ? bootOption.ToString()
                    : "Boot" + optionNumber.ToString("X4") + ": not readable.");
            }

            return 0;
        }
    }
}
