/*
 * Copies from the source's current position to the destination in 2048-byte chunks and returns the
 * total bytes copied.
 */
using System.IO;

public static class StreamExtensions
{
    public static long CopyTo(this Stream a_source, Stream a_destination)
    {
        byte[] buffer = new byte[2048];
        int bytesRead;
        long totalBytes = 0;
        while ((bytesRead = a_source.Read(buffer, 0, buffer.Length)) > 0)
        {
            a_destination.Write(buffer, 0, bytesRead);
            totalBytes += bytesRead;
        }
        return totalBytes;
    }
}
