/*
 * Identifies the machine by matching brand entries from an XML profile against SMBIOS strings,
 * then copies the first match into the inherited properties. Entries are tried in file order. Each
 * entry is validated first, so an invalid entry throws before later entries are tried.
 */
using Bios.Smbios;
using System;
using SwissArmyKnife.Xml;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Bios.Phoenix
{
    public class PhoenixBiosRuntimeInformation : BiosRuntimeInformation
    {
        public PhoenixBiosRuntimeInformation(string profile)
        {
            SmbiosParser smbiosParser = new SmbiosParser();

            smbiosParser.Parse();

            PhoenixBiosBrand[] brands = XmlUtils.DeserializeFromFile<PhoenixBiosBrand[]>(profile);

            foreach (var brand in brands)
            {
                brand.CheckAfterDeserialization();

                // BrandProbeField must name a byte property that holds a string number, because
                // the value is unboxed to byte and passed to GetString. Example: field
                // Manufacturer on type 1 with value 1 reads Strings[0], and keyword abc matches
                // XABCY because both sides are lowercased.
                if (smbiosParser.TryGetStructures(brand.BrandProbeType, out IEnumerable<SmbiosStructureHeader> structures))
                {
                    foreach (var structure in structures)
                    {
                        PropertyInfo propertyInfo = structure.GetType().GetProperty(brand.BrandProbeField);

                        if (propertyInfo != null)
                        {
                            if (structure.GetString((byte)propertyInfo.GetValue(structure)).ToLower().Contains(brand.BrandKeyword.ToLower()))
                            {
                                OnProbeSuccess(brand);

                                return;
                            }
                        }
                    }
                }
            }

            // Reached only when no entry matched, including when a probe type has no structures or
            // the field name is not a property.
            throw new NotSupportedException("Machine not supported.");
        }

        private void OnProbeSuccess(PhoenixBiosBrand brand)
        {
            Manufacturer = brand.Manufacturer;
            DeveloperNation = brand.DeveloperNation;
            BrandName = brand.Name;
            HasBuiltInBattery = brand.HasBuiltInBattery;
            CpuManufacturer = brand.CpuManufacturer;

            // ProcessorArchitecture was set by the base constructor, which runs before this
            // constructor body.
            if (BrandName == "ThinkPad" && ProcessorArchitecture == Architecture.Arm64)
            {
                CpuManufacturer = Enums.CpuManufacturer.Qualcomm;
            }
        }
    }
}
