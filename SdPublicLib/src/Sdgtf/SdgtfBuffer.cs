/*
 * Holds the single growing byte stream that all geometry data is appended to. Callers keep the
 * offsets that Append returns, and they can pad to an alignment first.
 */
using ElviDex.Public.Misc;
using System.IO;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{
  internal class SdgtfBuffer : ISdgtfBuffer
  {
    #region Constructor

    public SdgtfBuffer()
    {
      this.Stream = new MemoryStream();
    }

    #endregion

    #region Properties
    public Stream Stream { get; private set; }
    public long ByteLength { get { return this.Stream.Length; } }
    #endregion

    #region Methods
    public long Append(byte[] data, int offset, int count)
    {
      long end = this.ByteLength;
      this.Stream.Seek(0, SeekOrigin.End);
      this.Stream.Write(data, offset, count);
      // The offset returned is the length before writing, which is where the new data begins.
      return end;
    }

    public long Append(IByteArray data, int offset = 0, int count = -1)
    {
      long end = this.ByteLength;
      this.Stream.Seek(0, SeekOrigin.End);
      // A negative count means the whole byte array is written.
      this.Stream.Write(data.Bytes, offset, count >= 0 ? count : data.Length);
      return end;
    }

    public uint FillToMultipleBytes(uint divisor)
    {
      // This pads up to the next multiple of divisor, which must be nonzero. For example, length
      // 10 with divisor 4 gives (4 - 2) % 4 = 2 zero bytes, while length 12 gives (4 - 0) % 4 = 0.
      uint n = (divisor - (uint)(this.ByteLength % divisor)) % divisor;
      if(n > 0)
      {
        byte[] padding = new byte[n];
        this.Append(padding, 0, (int)n);
      }
      return n;
    }

    #endregion
  }
}
