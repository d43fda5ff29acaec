using System.Collections.Generic;
using System.Text;

namespace Quest.Shared.Utils
{
    /// <summary>
    /// Helpers for strings
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Turns "\r\n" and a lone "\r" into "\n"
        /// </summary>
        /// <param name="text">Text</param>
        /// <returns>Text with "\n" line ends</returns>
        public static string NormalizeEndLinesToCFFormat(string text)
        {
            return text.Replace("\r\n", "\n").Replace('\r', '\n');
        }

        /// <summary>
        /// Joins the items with the delimiter
        /// </summary>
        /// <param name="delimiter">Delimiter</param>
        /// <param name="items">Items</param>
        /// <returns>Joined text</returns>
        public static string CombineWithDelimiter(string delimiter, IEnumerable<string> items)
        {
            return string.Join(delimiter, items);
        }

        /// <summary>
        /// Writes binary data as hex digits
        /// </summary>
        public static class HexProcessor
        {
            /// <summary>
            /// Gets the data as upper-case hex digits
            /// </summary>
            /// <param name="data">Data</param>
            /// <param name="prefix">Puts "0x" in front</param>
            /// <returns>Hex text</returns>
            public static string ToHex(byte[] data, bool prefix)
            {
                StringBuilder builder = new StringBuilder(data.Length * 2 + 2);
                if (prefix)
                    builder.Append("0x");
                foreach (byte item in data)
                    builder.Append(item.ToString("X2"));
                return builder.ToString();
            }
        }
    }
}
