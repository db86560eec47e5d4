/*
 * Builds a version-2.4 SMBIOS table and a two-entry brand XML file in the shared state directory,
 * then checks that PhoenixBiosRuntimeInformation picks the entry whose keyword occurs in the
 * system version string and copies that entry's attributes. Find does all the file setup before
 * calling the constructor, so a version that matches nothing, or a malformed entry, throws from
 * construction itself.
 */
using System;
using Bios.Enums;
using Bios.Phoenix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Joins the serial collection because every test in it rewrites the same RSMB file and other
    /// files in the one state directory.
    /// </summary>
    [Collection("StandIn")]
    public class BrandTests
    {
        private static string Profile(string keyword) =>
            "<ArrayOfPhoenixBiosBrand>" +
            "<PhoenixBiosBrand Name=\"IdeaPad\" Manufacturer=\"LENOVO\" DeveloperNation=\"China\" CpuManufacturer=\"AMD\" HasBuiltInBattery=\"false\">" +
            "<BrandProbeType>1</BrandProbeType><BrandProbeField>Version</BrandProbeField><BrandKeyword>IdeaPad</BrandKeyword></PhoenixBiosBrand>" +
            "<PhoenixBiosBrand Name=\"ThinkPad\" Manufacturer=\"LENOVO\" DeveloperNation=\"China\" CpuManufacturer=\"Intel\" HasBuiltInBattery=\"true\">" +
            "<BrandProbeType>1</BrandProbeType><BrandProbeField>Version</BrandProbeField>" + keyword + "</PhoenixBiosBrand>" +
            "</ArrayOfPhoenixBiosBrand>";

        private static PhoenixBiosRuntimeInformation Find(string version, string keyword)
        {
            StandIn.WriteSmbios(2, 4, StandIn.Type0(), StandIn.Type1(version));
            StandIn.WriteText("brands.xml", Profile(keyword));
            return new PhoenixBiosRuntimeInformation(StandIn.PathOf("brands.xml"));
        }

        [Fact]
        public void AMatchingEntryFillsTheBrand()
        {
            // The keyword is lowercase, yet it still matches the capitalised version string.
            PhoenixBiosRuntimeInformation info = Find("ThinkPad X1 Carbon Gen 9", "<BrandKeyword>thinkpad</BrandKeyword>");

            // The brand fields are read only after Check has run.
            info.Check();
            Assert.Equal("ThinkPad", info.BrandName);
            Assert.Equal("LENOVO", info.Manufacturer);
            Assert.Equal("China", info.DeveloperNation);
            Assert.True(info.HasBuiltInBattery);
            Assert.Equal(CpuManufacturer.Intel, info.CpuManufacturer);
            Assert.Contains("BrandName: ThinkPad", info.ToString());
        }

        [Fact]
        public void NoMatchOrAMissingKeywordThrows()
        {
            Assert.Throws<NotSupportedException>(() => Find("Legion 5", "<BrandKeyword>ThinkPad</BrandKeyword>"));
            // An empty keyword argument leaves the second entry without any BrandKeyword element.
            Assert.Throws<FormatException>(() => Find("ThinkPad X1", ""));
        }
    }
}
