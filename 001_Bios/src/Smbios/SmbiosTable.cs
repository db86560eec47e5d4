using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Bios.Smbios
{
    /// <summary>
    /// Reader over the raw table bytes; every read past the end throws EndOfStreamException.
    /// </summary>
    internal class SmbiosTable
    {
        private readonly byte[] _data;
        private int _position;
        private int _structureStart;

        public SmbiosTable(byte[] data)
        {
            _data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public bool Eof => _position >= _data.Length;

        /// <summary>
        /// Reads the type byte that starts a record and remembers where that record starts.
        /// </summary>
        public byte GetStructureType()
        {
            _structureStart = _position;

            return GetByte();
        }

        public byte GetByte()
        {
            if (Eof)
            {
                throw new EndOfStreamException();
            }

            return _data[_position++];
        }

        public ushort GetWord()
        {
            return (ushort)(GetByte() | (GetByte() << 8));
        }

        public byte[] GetBytes(int count)
        {
            if (count > _data.Length - _position)
            {
                throw new EndOfStreamException();
            }

            var bytes = new byte[count];
            Array.Copy(_data, _position, bytes, 0, count);
            _position += count;

            return bytes;
        }

        /// <summary>
        /// Reads the strings after the formatted area of <paramref name="length"/> bytes and leaves
        /// the position on the next record; string number 1 is the first in the list.
        /// </summary>
        public IList<string> GetStrings(int length)
        {
            _position = _structureStart + length;

            var strings = new List<string>();

            while (true)
            {
                int end = Eof ? -1 : Array.IndexOf(_data, (byte)0, _position);

                if (end < 0)
                {
                    throw new EndOfStreamException();
                }

                if (end == _position)
                {
                    _position++;

                    // A record without strings ends with two NULs.
                    if (strings.Count == 0)
                    {
                        GetByte();
                    }

                    return strings;
                }

                strings.Add(Encoding.UTF8.GetString(_data, _position, end - _position));
                _position = end + 1;
            }
        }
    }
}
