/*
 * Compresses and restores byte arrays with GZip, holding the whole payload in memory streams.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;

namespace FrostweepGames.VoicePro
{
    public static class Compressor
	{
		public static byte
				[] Compress(byte[] data)
		{
			var output = new MemoryStream();
			// Disposing the GZip stream flushes its final block into output; ToArray still works
			// after the MemoryStream has been closed.
			using (var dstream = new GZipStream(output, CompressionLevel.Optimal))
			dstream.Write(data, 0, data.Length);
			return output.ToArray();
		}

		public static byte
				[] Decompress(byte[] data)
		{
			var input = new MemoryStream(data);
			var output = new MemoryStream();
			using (var dstream = new GZipStream(input, CompressionMode.Decompress))
			dstream.CopyTo(output);
			return output.ToArray();
		}
	}
}
