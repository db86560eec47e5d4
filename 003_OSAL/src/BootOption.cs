/*
 * Parses the raw bytes of a firmware boot option into a BootOption. The layout is a 32-bit
 * attributes word, a 16-bit path length, a NUL-terminated UTF-16 description, the path bytes and
 * then any optional data. OS.GetBootOption calls Constructor and then sets OptionNumber, which the
 * parse leaves at zero.
 */
using System;
using System.Text;
using OSAL.Enums.EFI;

namespace OSAL
{
	public sealed class BootOption
	{
		public ushort OptionNumber { get; set; }

		public EfiLoadOptionAttributes Attributes { get; set; }

		public string Description { get; set; }

		public string DevicePath { get; set; }

		public byte[] OptionalData { get; set; } = Array.Empty<byte>();

		/// <summary>
		/// Returns false with bootOption null if the data is under 8 bytes, has no terminator, or
		/// has a path length that runs past dataSize. Only the first dataSize bytes are read.
		/// </summary>
		public static bool Constructor(byte[] data, int dataSize, out BootOption bootOption)
		{
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}

			if (dataSize < 0 || dataSize > int.MaxValue - 3)
			{
				throw new ArgumentOutOfRangeException(nameof(dataSize));
			}

			bootOption = null;

			if (dataSize < 6 + 2)
			{
				return false;
			}

			uint attributes = BitConverter.ToUInt32(data, 0);
			var filePathListLength = BitConverter.ToUInt16(data, 4);

			// ignore zero padding
			int dataEnd = dataSize - 2;

			int descriptionEnd = -1; // Index of the first 16-bit zero C-string.
			string description = null;

			const int minDescriptionEndIndex = 6 + 0;
			// Steps in 2-byte UTF-16 units. The scan stops at dataSize - 2 so that data[i + 1]
			// stays inside the data.
			for (int i = minDescriptionEndIndex; i <= dataEnd; i += 2)
			{
				if (data[i] != 0 || data[i + 1] != 0)
				{
					continue;
				}

				description = Encoding.Unicode.GetString(data, 6, i - 6);
				descriptionEnd = i + 2;
				break;
			}

			if (descriptionEnd == -1 || filePathListLength > dataSize - descriptionEnd)
			{
				return false;
			}

			string devicePath = Encoding.Unicode.GetString(data, descriptionEnd, filePathListLength).TrimEnd('\0');

			bootOption = new BootOption
			{
				Attributes = (EfiLoadOptionAttributes)attributes,
				Description = description,
				DevicePath = devicePath
			};

			// This is whatever follows the path. For example, dataSize 20, descriptionEnd 10 and
			// an 8-byte path leave 2 bytes to copy.
			int optionalDataLength = dataSize - descriptionEnd - filePathListLength;
			if (optionalDataLength > 0)
			{
				var optionalData = new byte[optionalDataLength];
				Buffer.BlockCopy(data, descriptionEnd + filePathListLength, optionalData, 0, optionalDataLength);
				bootOption.OptionalData = optionalData;
			}

			return true;
		}

		public override string ToString() =>
			"OptionNumber: " +
			OptionNumber +
			", Attributes: " +
			Attributes +
			", Description: " +
			Description +
			", DevicePath: " +
			DevicePath +
			", OptionalDataLength: " +
			OptionalData.Length;
	}
}
