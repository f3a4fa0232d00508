/*
 * GZip compression and stream-copy helpers. CompressTo and DecompressTo first buffer the rest of
 * the source with ReadToEnd, transform it in memory through the byte-array methods, then write the
 * result. The CopyTo overloads choose a path by argument type: a MemoryStream source writes its
 * contents directly, a seekable source reads straight into a destination MemoryStream's buffer,
 * and anything else loops through a chunk buffer.
 */
using System.IO;
using System.IO.Compression;
using UnityEngine;

public static class StreamExtensions
{
    public static byte[] Compress(byte[] input)
    {
        byte[] result;
        using (MemoryStream output = new MemoryStream())
        {
            // The GZipStream must be disposed before ToArray so it flushes its final block and
            // footer into output.
            using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
                zip.Write(input, 0, input.Length);
            result = output.ToArray();
        }
        return result;
    }
    static byte[] ReadToEnd(Stream source)
    {
        // Requires a seekable source, since Length and Position are read; the array is trimmed if
        // the stream ends early.
        byte[] input = new byte[source.Length - source.Position];
        int offset = 0, read;
        while (offset < input.Length && (read = source.Read(input, offset, input.Length - offset)) > 0)
            offset += read;
        if (offset < input.Length)
            System.Array.Resize(ref input, offset);
        return input;
    }
    public static void CompressTo(this Stream source, Stream destination)
    {
        byte[] input = Compress(ReadToEnd(source));
        destination.Write(input, 0, input.Length);
    }
    public static void CopyTo(this Stream source, Stream destination)
    {
        // The chunk is at most 8192 bytes, or smaller when fewer remain in a seekable source. For
        // example, 300 bytes left gives a 300-byte buffer, and 0 left gives an empty one whose
        // first Read returns 0 and ends the loop.
        byte[] buffer = new byte[source.CanSeek ? (int)Mathf.Min((int)(source.Length - source.Position), 8192) : 8192];
        int read = 0;
        do
        {
            read = source.Read(buffer, 0, buffer.Length);
            destination.Write(buffer, 0, read);
        }
        while (read != 0);
    }
    public static void CopyTo(this MemoryStream source, Stream destination)
    {
        source.WriteTo(destination);
    }
    public static void CopyTo(this Stream source, MemoryStream destination)
    {
        // Prefill the ms buffers to avoid extra reallocations.
        if (source.CanSeek)
        {
            int position = (int)destination.Position;
            int newSize = ((int)(source.Length - source.Position)) + position;
            destination.SetLength(newSize);
            while (position < newSize)
                position += source.Read(destination.GetBuffer(), position, newSize - position);
            return;
        }
        source.CopyTo((Stream)destination);
    }
    public static byte[] Decompress(byte[] input)
    {
        byte[] result;
        using (MemoryStream output = new MemoryStream())
        {
            using (MemoryStream tmp = new MemoryStream(input))
            {
                using (GZipStream zip = new GZipStream(tmp, CompressionMode.Decompress))
                {
                    zip.CopyTo(output);
                }
            }
            result = output.ToArray();
        }
        return result;
    }
    public static void DecompressTo(this Stream source, Stream destination)
    {
        byte[] input = Decompress(ReadToEnd(source));
        destination.Write(input, 0, input.Length);
    }
}
