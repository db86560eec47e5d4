/*
 * Common header for typed structures. Type comes from the subclass constructor, Parse reads only
 * Length and then Handle from the table, and instances order by Type alone.
 */
using System;

namespace Bios.Smbios
{
    public class SmbiosStructureHeader : SmbiosStructure, IComparable<SmbiosStructureHeader>
    {
        public byte Type { get; set; }

        public byte Length { get; set; }

        public ushort Handle { get; set; }

        public SmbiosStructureHeader(byte type)
        {
            Type = type;
        }

        public int CompareTo(SmbiosStructureHeader other)
        {
            if (other == null)
                return 1;

            return Type.CompareTo(other.Type);
        }

        internal virtual void Parse(SmbiosTable smbiosTable)
        {
            Length = smbiosTable.GetByte();
            Handle = smbiosTable.GetWord();
        }
    }
}
