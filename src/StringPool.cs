/*
 * Loads a byte blob from an embedded resource once, then reads length-prefixed UTF-16 strings from
 * it at given offsets and returns them interned.
 */
namespace App
{
    internal sealed class StringPool
    {
        internal static byte[] CompressedData;

        static StringPool()
        {
            if (StringPool.CompressedData == null)
            {
                // The resource name is kept as Base64 text and turned into a UTF-8 string before
                // the lookup.
                var nameBytes = System.Convert.FromBase64String("a3RrdA==");
                var resourceName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                StringPool.CompressedData = ResourceDecoder.ReadResourceBytes(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
            }
        }

        internal static string ReadPackedString(int offset)
        {
            int num;

            // The length prefix takes 1, 2 or 4 bytes. If the top bit is clear, it is one byte. If
            // the top bits are 10, it is two bytes with bit 7 cleared. If the top bits are 11, it
            // is four bytes with bits 7 and 6 cleared. Example: 0x81 0x02 gives (0x01 << 8) | 0x02
            // = 258.
            if ((StringPool.CompressedData[offset] & 128) == 0)
            {
                num = StringPool.CompressedData[offset];
                offset += 1;
            }
            else if ((StringPool.CompressedData[offset] & 64) == 0)
            {
                num = ((StringPool.CompressedData[offset] & -129) << 8);
                num |= StringPool.CompressedData[offset + 1];
                offset += 2;
            }
            else
            {
                num = ((StringPool.CompressedData[offset] & -193) << 24);
                num |= StringPool.CompressedData[offset + 1] << 16;
                num |= StringPool.CompressedData[offset + 2] << 8;
                num |= StringPool.CompressedData[offset + 3];
                offset += 4;
            }

            if (num < 1)
                return "";

            // The length counts bytes, not characters.
            var str = System.Text.Encoding.Unicode.GetString(StringPool.CompressedData, offset, num);
            return System.String.Intern(str);
        }
    }
}
