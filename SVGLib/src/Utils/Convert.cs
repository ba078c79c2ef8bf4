/*
 * Swaps six characters (double quote, <, >, &, newline, space) for the char values 245, 240, 241,
 * 242, 243 and 244 and back, one character at a time, so the length never changes. StringToXmlText
 * encodes, and XmlTextToString reverses it.
 */
using System;

namespace SVGLib.Utils
{
    class Convert
    {

        public static string StringToXmlText(string srcString)
        {
            // Null and empty input both give an empty string, so decoding cannot tell them apart.
            if (string.IsNullOrEmpty(srcString)) return string.Empty;
            char[] cs = srcString.ToCharArray();

            // Other characters pass through unchanged; for example "a<b" becomes 'a', (char)240,
            // 'b'.
            for(int i = 0; i < cs.Length;i++)
            {
                char c = cs[i];
                switch (c)
                {
                    case '"':
                        cs[i] = (char)245;
                        break;
                    case '<':
                        cs[i] = (char)240;
                        break;
                    case '>':
                        cs[i] = (char)241;
                        break;
                    case '&':
                        cs[i] = (char)242;
                        break;
                    case '\n':
                        cs[i] = (char)243;
                        break;
                    case ' ':
                        cs[i] = (char)244;
                        break;
                }
            }
            return new string(cs);
        }

        public static string XmlTextToString(string srcString)
        {
            // Restores all six characters, the double quote included.
            return XmlTextToString(srcString, true);
        }
        /// <summary>
        /// Text that already held values 240 to 245 before encoding decodes to the mapped
        /// characters, so a round trip is exact only without them.
        /// </summary>
        public static string XmlTextToString(string srcString,bool trans_conn)
        {
            if (string.IsNullOrEmpty(srcString)) return string.Empty;
            char[] cs = srcString.ToCharArray();

            for (int i = 0; i < cs.Length; i++)
            {
                if (cs[i] == (char)240)
                {
                    cs[i] = '<';
                }
                else if (cs[i] == (char)241)
                {
                    cs[i] = '>';
                }
                else if (cs[i] == (char)242)
                {
                    cs[i] = '&';
                }
                else if (cs[i] == (char)243)
                {
                    cs[i] = '\n';
                }
                else if (cs[i] == (char)244)
                {
                    cs[i] = ' ';
                }
                else if (trans_conn && cs[i] == (char)245)
                {
                    cs[i] = '"';
                }
            }
            return new string(cs);
        }
    }
}
