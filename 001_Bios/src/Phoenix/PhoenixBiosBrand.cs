/*
 * One brand entry from an XML profile: the descriptive values, plus how to detect the brand from
 * SMBIOS data. CheckAfterDeserialization throws FormatException for the first required string that
 * is null or empty, and must run before the entry is used for probing.
 */
using Bios.Enums;
using System;
using System.Xml.Serialization;

namespace Bios.Phoenix
{
    public sealed class PhoenixBiosBrand
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Manufacturer { get; set; }

        [XmlAttribute]
        public string DeveloperNation { get; set; }

        [XmlAttribute]
        public CpuManufacturer CpuManufacturer { get; set; }

        [XmlAttribute]
        public bool HasBuiltInBattery { get; set; }

        /// <summary>
        /// These three probe properties have no XmlAttribute, so they are serialized as child
        /// elements. An absent type element leaves the type at zero, which selects type 0
        /// structures.
        /// </summary>
        public byte BrandProbeType { get; set; }

        public string BrandProbeField { get; set; }

        public string BrandKeyword { get; set; }

        public void CheckAfterDeserialization()
        {
            if (string.IsNullOrEmpty(Name))
            {
                throw new FormatException("The 'Name' attribute cannot be empty or null.");
            }

            if (string.IsNullOrEmpty(Manufacturer))
            {
                throw new FormatException("The 'Manufacturer' attribute cannot be empty or null.");
            }

            if (string.IsNullOrEmpty(DeveloperNation))
            {
                throw new FormatException("The 'DeveloperNation' attribute cannot be empty or null.");
            }

            if (string.IsNullOrEmpty(BrandProbeField))
            {
                throw new FormatException("The 'BrandProbeField' property cannot be empty or null.");
            }

            if (string.IsNullOrEmpty(BrandKeyword))
            {
                throw new FormatException("The 'BrandKeyword' property cannot be empty or null.");
            }
        }
    }
}
