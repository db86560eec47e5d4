/*
 * Holds the tool settings that XmlSerializer fills from the attributes of a ToolProfile root
 * element. RT.Initialize loads it once at startup and exposes it as RT.ToolProfile.
 */
using System.Xml.Serialization;
using WpfExtension.Enums;

namespace VeltaTro
{
    /// <summary>
    /// The tool's settings, read from Profiles/ToolProfile.xml.
    /// </summary>
    public sealed class ToolProfile
    {
        [XmlAttribute]
        public string CopyRight { get; set; }

        /// <summary>
        /// Names the logo, CompanyLogos/&lt;CompanyName&gt;.png.
        /// </summary>
        [XmlAttribute]
        public string CompanyName { get; set; }

        [XmlAttribute]
        public double CompanyLogoWidth { get; set; }

        [XmlAttribute]
        public double CompanyLogoHeight { get; set; }

        /// <summary>
        /// XmlSerializer matches the attribute text to a member name, None or Fade; any other text
        /// makes the whole profile fail to load.
        /// </summary>
        [XmlAttribute]
        public PageTransitionType PageTransitionAnimation { get; set; }

        [XmlAttribute]
        public bool IsUpdateSerialNumberSupported { get; set; }

        [XmlAttribute]
        public bool IsUpdateMachineTypeSupported { get; set; }

        [XmlAttribute]
        public bool IsUpdateModelNumberSupported { get; set; }

        /// <summary>
        /// A byte attribute takes 0 to 255. A larger number, a negative one or text that is not a
        /// number makes deserialization fail with InvalidOperationException.
        /// </summary>
        [XmlAttribute]
        public byte SerialNumberLength { get; set; }

        [XmlAttribute]
        public byte MachineTypeLength { get; set; }

        [XmlAttribute]
        public byte ModelNumberLength { get; set; }
    }
}
