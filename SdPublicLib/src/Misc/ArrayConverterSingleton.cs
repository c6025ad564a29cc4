/*
 * Copies a primitive array's raw bytes into a new byte buffer sized elementsize × length. For
 * example, three floats give 12 bytes.
 */
using System;

namespace ElviDex.Public.Misc {
    public class ArrayConverterSingleton : IArrayConverter {
        public IByteArray ConvertToByteArray<T>(T[] array, int bytesPerElement, int srcOffset = 0, int dstOffset = 0) {
            int sizeInBytes = bytesPerElement * array.Length;
            byte[] bytes = new byte[sizeInBytes];
            // Offsets count bytes, but the whole array's size is always copied, so any nonzero
            // offset exceeds a bound and BlockCopy throws.
            Buffer.BlockCopy(array, srcOffset, bytes, dstOffset, sizeInBytes);
            return new ByteArray(bytes);
        }

        public IByteArray ConvertToByteArray(float[] array, int srcOffset = 0, int dstOffset = 0) {
            return ConvertToByteArray(array, 4, srcOffset, dstOffset); // 4 as size of of float is fixed
        }
    }
}
