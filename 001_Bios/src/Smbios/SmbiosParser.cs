/*
 * Reads the raw SMBIOS table through a reader, builds the known structure types from it and groups
 * them by type. Parse must run before any lookup or enumeration, since the groups start empty, and
 * each Parse discards the earlier groups. The groups stay sorted by type so TryGetStructures can
 * binary search them. Enumeration yields types in ascending order, each group in table order.
 */
using Bios.Smbios.Interfaces;
using Bios.Smbios.Windows;
using SwissArmyKnife.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Bios.Smbios
{
    public sealed class SmbiosParser : IEnumerable<SmbiosStructureHeader>
    {
        private readonly ISmbiosReader _smbiosReader;

        /// <summary>
        /// Both versions come from the reader and read as zero until Parse has fetched the table.
        /// </summary>
        public byte SmbiosMajorVersion => _smbiosReader.SmbiosMajorVersion;

        public byte SmbiosMinorVersion => _smbiosReader.SmbiosMinorVersion;

        /// <summary>
        /// One group per structure type, compared only by type so List.BinarySearch can locate it.
        /// An empty group with just the type set serves as a search key.
        /// </summary>
        private class SmbiosStructureCollection : List<SmbiosStructureHeader>, IComparable<SmbiosStructureCollection>
        {
            public byte SmbiosStructureType { get; set; }

            public SmbiosStructureCollection() { }

            public SmbiosStructureCollection(byte smbiosStructureType)
            {
                SmbiosStructureType = smbiosStructureType;
            }

            public int CompareTo(SmbiosStructureCollection other)
            {
                if (other == null)
                    return 1;

                return SmbiosStructureType.CompareTo(other.SmbiosStructureType);
            }
        }

        private readonly List<SmbiosStructureCollection> _smbiosStructures = new List<SmbiosStructureCollection>();

        public SmbiosParser()
        {
            _smbiosReader = new SmbiosParserOnWindows();
        }

        public void Parse()
        {
            SmbiosTable smbiosTable = new SmbiosTable(_smbiosReader.ReadRawData());

            // Reused search key; only its type changes for each structure.
            SmbiosStructureCollection collectionToSearch = new SmbiosStructureCollection();

            _smbiosStructures.Clear();

            while (!smbiosTable.Eof)
            {
                SmbiosStructureHeader header = null;

                switch (smbiosTable.GetStructureType())
                {
                    case 0x0:
                        header = new SmbiosStructureType0();
                        break;

                    case 0x1:
                        header = new SmbiosStructureType1();
                        break;

                    case 0x02:
                        header = new SmbiosStructureType2();
                        break;
                    // Other types produce no header, so nothing is stored for them, and the
                    // GetStrings result is discarded.
                    default:
                        smbiosTable.GetStrings(smbiosTable.GetByte());
                        break;
                }

                if (header != null)
                {
                    try
                    {
                        // Parse reads the typed fields, then GetStrings receives the header's
                        // Length. If either raises EndOfStreamException, the group update below is
                        // skipped, so the structure is dropped and the loop goes on.
                        header.Parse(smbiosTable);
                        header.Strings = smbiosTable.GetStrings(header.Length);

                        collectionToSearch.SmbiosStructureType = header.Type;

                        // A hit appends to the existing group. A miss returns the complement of
                        // the insertion point: with groups for types 0 and 2, type 1 gives -2, and
                        // ~(-2) = 1 inserts between them, keeping the list sorted.
                        int index = _smbiosStructures.BinarySearch(collectionToSearch);

                        if (index >= 0)
                        {
                            _smbiosStructures[index].Add(header);
                        }
                        else
                        {
                            _smbiosStructures.Insert(~index, new SmbiosStructureCollection(header.Type) { header });
                        }
                    }
                    catch (EndOfStreamException) { }
                }
            }
        }

        public IEnumerable<SmbiosStructureHeader> GetStructures(byte type)
        {
            if (TryGetStructures(type, out IEnumerable<SmbiosStructureHeader> structures))
                return structures;

            throw new NotFoundException($"Smbios Structure Type{type} does not exist.");
        }

        public bool TryGetStructures(byte type, out IEnumerable<SmbiosStructureHeader> structures)
        {
            int index = _smbiosStructures.BinarySearch(new SmbiosStructureCollection(type));

            if (index < 0)
            {
                structures = null;
                return false;
            }
            
            // Returns the stored group itself, not a copy.
            structures = _smbiosStructures[index];

            return true;
        }

        public IEnumerator<SmbiosStructureHeader> GetEnumerator()
        {
            foreach (SmbiosStructureCollection structureCollection in _smbiosStructures)
            {
                foreach (SmbiosStructureHeader structureHeader in structureCollection)
                {
                    yield return structureHeader;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
