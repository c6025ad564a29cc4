using System;

namespace ElviDex.Public.Sdgtf
{
    internal static class SdgtfFloatBlock
    {
        /// <summary>
        /// Appends the floats as one block, starting on a multiple of 4 bytes, and returns the
        /// accessor that describes it.
        /// </summary>
        public static ISdgtfAccessor Append(ISdgtfBuffer buffer, float[] values, uint count, SdgtfAccessorType type, SdgtfAccessorName name)
        {
            byte[] data = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, data, 0, data.Length);
            buffer.FillToMultipleBytes(4);
            long byteOffset = buffer.Append(data, 0, data.Length);
            return new SdgtfAccessor(byteOffset, data.Length, SdgtfAccessorComponentType.TYPE_FLOAT, count, type, name);
        }
    }
}
