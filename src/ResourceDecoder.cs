/*
 * Reads a stream whose first byte is a header flag and returns the remaining bytes, inverting each
 * one when the header's 32 bit is set.
 */
namespace App
{
    internal sealed class ResourceDecoder
    {
        internal static byte[] ReadResourceBytes(System.IO.Stream stream)
        {
            var header = (byte) stream.ReadByte();
            var data = new byte[stream.Length - 1];
            stream.Read(data, 0, data.Length);

            if ((header & 32) != 0)
            {
                for (var i = 0; i < data.Length; i++)
                {
                    data[i] = (byte) ~data[i];
                }
            }

            return data;
        }
    }
}
