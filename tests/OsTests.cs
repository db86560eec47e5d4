/*
 * Exercises the static OS calls and a Windows instance against files in the shared state
 * directory. Firmware variables live under efivars, each named by the variable name plus a fixed
 * GUID suffix. The power status comes from a text file of three numbers, and shutdown requests are
 * appended to a log file. Boot order is stored as raw two-byte entries, so the tests write and
 * read those bytes directly to compare them with what the API returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using OSAL;
using OSAL.Enums.Power;
using OSAL.Enums.System;
using Xunit;

namespace Tests
{
    [Collection("StandIn")]
    public class OsTests
    {
        private const string Guid = "-8be4df61-93ca-11d2-aa0d-00e098032b8c";

        /// <summary>
        /// Reinterprets the variable file's bytes as two-byte entries in machine byte order, with
        /// no header.
        /// </summary>
        private static ushort[] Order(string name) =>
            MemoryMarshal.Cast<byte, ushort>(File.ReadAllBytes(StandIn.PathOf("efivars/" + name + Guid))).ToArray();

        [Fact]
        public void ReadsWritesAndReadsBackTheBootOrder()
        {
            // 40 entries do not fit the first 32-entry buffer.
            ushort[] order = Enumerable.Range(0, 40).Select(i => (ushort)(i * 3)).ToArray();
            StandIn.Write("efivars/BootOrder" + Guid, MemoryMarshal.AsBytes<ushort>(order).ToArray());
            // Each test that touches firmware variables requests this privilege before reading or
            // writing them.
            OS.AdjustPrivilegeAccessFirmwareEnvironmentVariable();

            Assert.True(OS.GetBootOrder(out ushort[] read));
            Assert.Equal(order, read);

            Assert.True(OS.SetBootOrder(new ushort[] { 2, 0, 1 }));
            // Three entries give a six-byte file, so the earlier 80-byte contents are replaced as
            // a whole rather than overwritten at the front.
            Assert.Equal(new ushort[] { 2, 0, 1 }, Order("BootOrder"));
            Assert.True(OS.GetBootOrder(out read));
            Assert.Equal(new ushort[] { 2, 0, 1 }, read);
            // An empty order is rejected with an exception rather than a false result.
            Assert.Throws<ArgumentException>(() => OS.SetBootOrder(new ushort[0]));
        }

        [Fact]
        public void ReadsBootOptionsOfAnySizeAndFailsForAMissingOne()
        {
            OS.AdjustPrivilegeAccessFirmwareEnvironmentVariable();
            StandIn.Write("efivars/Boot000A" + Guid, BootOptionTests.LoadOption("Windows Boot Manager", "HD(1,GPT)", new byte[2]));
            StandIn.Write("efivars/Boot000B" + Guid, BootOptionTests.LoadOption("Network", "MAC(0)", new byte[600]));
            // Option numbers appear in the file names as four hex digits, so 10 and 11 map to
            // Boot000A and Boot000B, and the file for 12 is made certain to be absent.
            File.Delete(StandIn.PathOf("efivars/Boot000C" + Guid));

            Assert.True(OS.GetBootOption(10, out BootOption option));
            Assert.Equal(10, option.OptionNumber);
            Assert.Equal("Windows Boot Manager", option.Description);

            Assert.True(OS.GetBootOption(11, out option));
            Assert.Equal("MAC(0)", option.DevicePath);
            Assert.Equal(600, option.OptionalData.Length);

            Assert.False(OS.GetBootOption(12, out option));
            Assert.Null(option);
            Assert.Equal(203, Marshal.GetLastWin32Error()); // ERROR_ENVVAR_NOT_FOUND
        }

        [Fact]
        public void TheInstanceForwardsToTheStaticCalls()
        {
            // Read as little-endian two-byte entries, these four bytes are the entries 3 and 1.
            StandIn.Write("efivars/BootOrder" + Guid, new byte[] { 3, 0, 1, 0 });
            OSAL.OperatingSystems.OS os = new OSAL.OperatingSystems.Windows();
            os.AdjustPrivilegeAccessFirmwareEnvironmentVariable();

            Assert.True(os.GetBootOrder(out ushort[] order));
            Assert.Equal(new ushort[] { 3, 1 }, order);
            Assert.True(os.SetBootOrder(new ushort[] { 1 }));
            Assert.Equal(new ushort[] { 1 }, Order("BootOrder"));
        }

        [Theory]
        [InlineData("0 9 80", ACLineStatus.Offline, BatteryStatus.High | BatteryStatus.Charging)]
        [InlineData("1 128 255", ACLineStatus.Online, BatteryStatus.NoSystemBattery)]
        [InlineData("7 6 3", ACLineStatus.UnknownStatus, BatteryStatus.Low)]
        public void ReducesThePowerStatus(string power, ACLineStatus line, BatteryStatus battery)
        {
            // The three numbers feed the AC line status, the battery flag and the percentage; for
            // example, "7 6 3" comes back as UnknownStatus, Low and 3.
            StandIn.WriteText("power", power);
            var status = new SystemPowerStatus();

            Assert.True(OS.GetSystemPowerStatus(ref status));
            Assert.Equal(line, status.ACLineStatus);
            Assert.Equal(battery, status.BatteryStatus);
            Assert.Equal(byte.Parse(power.Split(' ')[2]), status.BatteryLifePercent);
        }

        [Fact]
        public void ReturnsThePreviousExecutionState()
        {
            // Sets a known state first, because each call returns the state that was in force
            // before it.
            OS.SetThreadExecutionState(ExecutionState.Continuous);
            Assert.Equal(ExecutionState.Continuous,
                OS.SetThreadExecutionState(ExecutionState.Continuous | ExecutionState.SystemRequired | ExecutionState.AwayModeRequired));
            Assert.Equal(ExecutionState.Continuous | ExecutionState.SystemRequired | ExecutionState.AwayModeRequired,
                OS.SetThreadExecutionState(ExecutionState.Continuous));
        }

        [Fact]
        public void ExitRunsBeforeExitThenRequestsTheShutdown()
        {
            // Deleting the log lets the callback prove that no shutdown was requested before it
            // ran.
            File.Delete(StandIn.PathOf("shutdown"));
            bool ranBeforeExit = false;

            OS.Exit(SystemShutdownType.Reboot, SystemShutdownReason.MinorUpgrade, () =>
            {
                ranBeforeExit = true;
                Assert.False(File.Exists(StandIn.PathOf("shutdown")));
            });

            Assert.True(ranBeforeExit);
            // Both requests reach the log in this order, after the callback has run.
            Assert.Equal(new[] { "ExitWindowsEx 2 3", "NtShutdownSystem 1" }, File.ReadAllLines(StandIn.PathOf("shutdown")));
        }
    }
}
