using System;
using System.Linq;
using System.Text;

namespace Intel.RemoteMonitoring.Tools
{
    //convert string for usave in JSON
    public class JsonStringConverter
    {
        /// <summary>
        /// The input must not be null. The result is for use inside a JSON string without its
        /// surrounding quotes, for example a tab becomes the two characters backslash and t.
        /// </summary>
        public static string ToJsonEscapedString(string s)
        {            
            StringBuilder sb = new StringBuilder("", s.Length);

            // Step through the passed string one character at a time.
            for (int i = 0; i < s.Length; ++i)
            {
                // See if the current character is on that must be escaped...
                char c = s[i];
                string cEscape = "";
                switch (c)
                {
                    case '\n':	// - Linefeed
                        cEscape = @"\n";
                        break;
                    case '\t':	// - Tab	
                        cEscape = @"\t";
                        break;
                    case '\r':	// - Carriage return
                        cEscape = @"\r";
                        break;
                    case '\f':	// - Formfeed
                        cEscape = @"\f";
                        break;
                    case '\b':	// - Backspace
                        cEscape = @"\b";
                        break;
                    case '\"':	// - Double quote
                        cEscape = @"\""";
                        break;
                    case '\\':	// - Backslash
                        cEscape = @"\\";
                        break;
                    // Escape these characters
                    case '\u0085':	// - Next line (0X85)
                        cEscape = @"\u0085";
                        break;
                    case '\u2028':	// - Line separator (0X2028)
                        cEscape = @"\u2028";
                        break;
                    case '\u2029':	// - Paragraph separator (0X2029)
                        cEscape = @"\u2029";
                        break;
                    default:
                        if (c <= 31) //control character: octet value less than 32
                        {
                            cEscape = ToCharAsUnicodeEscapedString(c);
                        }
                        break;     
                        
                }
                if (cEscape != "")
                {
                    sb.Append(cEscape);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }//public string ToJsonEscapedString(string s)


        // \uXXXX unicode escapes for the specified character.
        private static string ToCharAsUnicodeEscapedString(char c)
        {
            // Splits the 16-bit char into four hex nibbles, highest first. For example, 0x001F
            // gives '0','0','1','f'.
            char hex1 = IntToHex((int)((c & 0xF000) >> 12));
            char hex2 = IntToHex((int)((c & 0xF00) >> 8));
            char hex3 = IntToHex((int)((c & 0xF0) >> 4));
            char hex4 = IntToHex((int)(c & 0xF));
            char[] chars = { '\\', 'u', hex1, hex2, hex3, hex4 };
            return new string(chars);
        }//private string ToCharAsUnicodeEscapedString(char c)

        // Convert an integer value into the corresponding hex digit (assume value in [0-15]).
        private static char IntToHex(int v)
        {
            if (v <= 9)
                return (char)('0' + v);
            // Produces lowercase letters, so 10 through 15 map to 'a' through 'f'.
            return (char) ('a' + (v - 10));
        }//private char IntToHex(int v)
    }
}
