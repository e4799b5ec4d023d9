/*
 * ComputeHash reads the stream from its current position to the end in 64 KiB blocks and folds
 * each byte into the CRC through a lookup table built once by the static initializer.
 */
using System;
using System.IO;

namespace Intel.SoftwareManager.Core.Tools
{
    /// <summary>
    /// Standard CRC-32 (polynomial 0xEDB88320) of a stream.
    /// </summary>
    public class CRC32
    {
        private static readonly uint[] _table = MakeTable();

        private static uint[] MakeTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                    c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
                table[i] = c;
            }
            return table;
        }

        public uint ComputeHash(Stream stream)
        {
            // Starting from all ones and inverting at the end gives an empty stream the result 0
            // (0xFFFFFFFF ^ 0xFFFFFFFF).
            uint crc = 0xFFFFFFFF;
            byte[] buffer = new byte[65536];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                    crc = _table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }
    }
}
