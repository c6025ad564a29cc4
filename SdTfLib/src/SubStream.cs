using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ElviDex.Public.SdDtf
{
    [ExcludeFromCodeCoverage]
    internal class SubStream : Stream
    {

        /// <summary>
        /// The underlying stream.
        /// </summary>
        private Stream baseStream = null;

        /// <summary>
        /// The length of substream.
        /// </summary>
        private readonly long length = 0;

        /// <summary>
        /// The start offset.
        /// </summary>
        private readonly long offset = 0;

        /// <summary>
        /// current positon of the stream.
        /// </summary>
        private long position = 0;

        /// <summary>
        /// Wraps a read-only window of length bytes starting at offset in a seekable base stream,
        /// and takes ownership of that stream: disposing this disposes the base stream.
        /// </summary>
        public SubStream(Stream baseStream, long offset, long length)
        {
            if (baseStream == null)
            {
                throw new ArgumentNullException("baseStream");
            }
            
            if (!baseStream.CanRead)
            {
                throw new ArgumentException("can't read base stream");
            }
            
            if (!baseStream.CanSeek)
            {
                throw new ArgumentException("can't seek base stream");
            }

            this.baseStream = baseStream;
            this.length = length;
            this.offset = offset;

            // Places the base stream at the window start so a first Read without a Seek begins at
            // position 0 of the window.
            baseStream.Seek(offset, SeekOrigin.Begin);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            CheckDisposed();
            if (CanSeek)
            {
                // Re-seeks the base stream to offset + position before each read, so other users
                // moving the shared base stream between reads do not shift the window.
                Seek(0, SeekOrigin.Current);
            }
            long remaining = length - position;
            if (remaining <= 0)
            {
                return 0;
            }
            // Caps the read at the window end; for example, with length 100 and position 90, a
            // request for 50 bytes reads at most 10.
            if (remaining < count)
            {
                count = (int)remaining;
            }
            int read = baseStream.Read(buffer, offset, count);
            position += read;
            return read;
        }

        private void CheckDisposed()
        {
            if (baseStream == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        public override long Length
        {
            get
            {
                CheckDisposed();
                return length;
            }
        }

        public override bool CanRead
        {
            get
            {
                CheckDisposed();
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
                CheckDisposed();
                return false;
            }
        }

        public override bool CanSeek
        {
            get
            {
                CheckDisposed();
                return baseStream.CanSeek;
            }
        }

        public override long Position
        {
            get
            {
                CheckDisposed();
                return position;
            }
            set
            {
                if (!CanSeek)
                {
                    throw new NotSupportedException();
                }
                Seek(value, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Positions are relative to the window start and clamped to [0, length], so seeking past
        /// either end never raises an error; for example, Seek(-5, Begin) lands on 0.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!CanSeek)
            {
                throw new NotSupportedException();
            }
            long realPosition = 0;
            switch (origin)
            {
                case SeekOrigin.Begin:
                    realPosition = offset;
                    break;
                case SeekOrigin.Current:
                    realPosition = position + offset;
                    break;
                case SeekOrigin.End:
                    realPosition = length + offset;
                    break;
            }
            if (realPosition < 0)
            {
                realPosition = 0;
            }
            else if (realPosition > length)
            {
                realPosition = length;
            }
            position = realPosition;
            // Returns the base stream's resulting position translated back into window
            // coordinates.
            return baseStream.Seek(this.offset + position, SeekOrigin.Begin) - this.offset;
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Flush()
        {
            CheckDisposed();
            baseStream.Flush();
        }

        /// <summary>
        /// Errors from disposing the base stream are swallowed; setting the field to null
        /// afterwards makes every later member call throw ObjectDisposedException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && baseStream != null)
            {
                try
                {
                    baseStream.Dispose();
                }
                catch
                {
                    // Ignore
                }
                baseStream = null;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
