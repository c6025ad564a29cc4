/*
 * Wraps the given byte array by reference, and Length reads that array's current length.
 */
using System;

namespace ElviDex.Public.Misc {
    /// <summary>
    /// Byte array;
    /// </summary>
    public class ByteArray : IByteArray {
        public ByteArray(byte[] bytes) {
            Bytes = bytes;
        }

        public byte[] Bytes { get; private set; }
        public int Length => this.Bytes.Length;

    }
}
