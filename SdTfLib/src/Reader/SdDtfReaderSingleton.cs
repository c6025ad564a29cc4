/*
 * Reads a binary SdDtf asset made of a 20-byte header, a UTF-8 JSON content block and a trailing
 * binary buffer. The header is checked and parsed in stream order, and then the JSON is parsed.
 * The asset is loaded from the JSON together with a stream over the binary part, through the
 * component factory, which must be set beforehand.
 */
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Factory;
using System;
using System.IO;
using System.Text;

namespace ElviDex.Public.SdDtf.Reader
{
	public class SdDtfReaderSingleton : ISdDtfReader
	{
		public ISdDtfComponentFactory ComponentFactory { private get; set; }

		public ISdDtfAsset ReadFromFile(string filePath)
		{
			// The whole file is loaded into memory, so ReadFromStream gets a rewound stream and
			// the file is closed before parsing.
			System.IO.Stream fileStream = ReadSdDtfFile(filePath);
			return ReadFromStream(fileStream);
		}

		public ISdDtfAsset ReadFromStream(Stream stream)
		{
			var magic = ReadMagic(stream);
			if (magic != "sdtf")
				throw new ArgumentException("Not a binary SdDtf asset");

			// Header fields are read strictly in this order: magic, version, total length, content
			// length, content format.
			var version = ReadUInt(stream);

			var totalLength = ReadUInt(stream);
			var contentLength = ReadUInt(stream);

			var contentFormat = ReadUInt(stream);
			if (contentFormat != 0)
				throw new ArgumentException("Unexpected format for content");

			var sdDtfStr = ReadContent(stream, contentLength);
			var jsonObject = JObject.Parse(sdDtfStr);
			
			// 12 + 4 + 4 covers the 20 header bytes, so the binary part begins right after the
			// JSON. For example, contentLength 100 and totalLength 200 give a start of 120 and a
			// length of 80.
			var binarySdDtfBufferStart = contentLength + 12 + 4 + 4;
			var binarySdDtfBufferLength = totalLength - binarySdDtfBufferStart;
			Stream binarySdDtfBuffer = new SubStream(stream, binarySdDtfBufferStart, binarySdDtfBufferLength);

			var asset = ComponentFactory.CreateAsset(null);
			asset.LoadFromJObject(jsonObject, binarySdDtfBuffer, ComponentFactory);

			return asset;
		}

		private static string ReadMagic(Stream memoryStream)
		{
			byte[] buffer = new byte[4];
			memoryStream.Read(buffer, 0, 4);

			return Encoding.ASCII.GetString(buffer);
		}

		uint ReadUInt(Stream stream, int start = -1)
		{
			if (start >= 0)
			{
				if (!stream.CanSeek)
					throw new ArgumentException("Stream does not support seeking");
				stream.Seek(start, SeekOrigin.Begin);
			}

			byte[] buffer = new byte[4];
			stream.Read(buffer, 0, 4);

			// BitConverter decodes the four bytes in the machine's byte order.
			return BitConverter.ToUInt32(buffer, 0);
		}

		string ReadContent(System.IO.Stream stream, uint contentLength)
		{
			if (stream.CanSeek && contentLength > stream.Length - stream.Position)
				throw new ArgumentException("Content length exceeds the size of the asset");

			using (var content = new MemoryStream())
			{
				byte[] buffer = new byte[(int)Math.Min(contentLength, 81920u)];	//content grows with the data actually read
				uint bytesleftToRead = contentLength;
				// Loops until contentLength bytes are copied or Read returns 0, so a stream that
				// ends early yields only the bytes that were there.
				while (bytesleftToRead > 0)
				{
					int read = stream.Read(buffer, 0, (int)Math.Min(bytesleftToRead, (uint)buffer.Length));
					if (read == 0)
						break;
					content.Write(buffer, 0, read);
					bytesleftToRead -= (uint)read;
				}
				return System.Text.Encoding.UTF8.GetString(content.GetBuffer(), 0, (int)content.Length);
			}
		}

		private Stream ReadSdDtfFile(string filepath)
		{
			var memoryStream = new MemoryStream();
			using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filepath))
			{
				var byteArray = new byte[fileStream.Length];
				var bytesLeft = (int)fileStream.Length;
				var offset = 0;
				while (bytesLeft > 0)
				{
					int read = fileStream.Read(byteArray, offset, bytesLeft);
					if (read == 0)
					{
						//not expected to happen
						break;
					}
					offset += read;
					bytesLeft -= read;
				}
				bytesLeft = byteArray.Length;
				memoryStream.Write(byteArray, 0, bytesLeft);
			}
			memoryStream.Seek(0, SeekOrigin.Begin);
			return memoryStream;
		}
	}
}
