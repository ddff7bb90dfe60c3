/*
 * Converts a string to its UTF-8 byte representation.
 */
using System.Text;

namespace PDFCombiner.Common
{
    public static class ExtensionMethods
    {
        //Only UTF-8 support
        public static byte[] ToBytes(this string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }
    }
}
