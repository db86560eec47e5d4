// Part of the BiosUpdateTool stand-in (see Bios.cs).
using System.Xml.Serialization;

namespace BiosUpdateTool
{
    /// <summary>
    /// The firmware the stand-in pretends to update, read from BiosUpdateTool.xml beside it.
    /// </summary>
    public sealed class BiosUpdateToolSettings
    {
        [XmlAttribute]
        public string SupervisorPassword { get; set; }

        [XmlAttribute]
        public string RomVersion { get; set; }

        [XmlAttribute]
        public string ImageVersion { get; set; }
    }
}
