using System.Text;

namespace ProtocolUtilities.common
{
    /// <summary>
    /// Small text helpers for the RB2000 parser and formatter.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Cuts the text to at most maxSize characters.
        /// </summary>
        public static string StringMaxSize(string value, int maxSize)
        {
            return value.Length > maxSize ? value.Substring(0, maxSize) : value;
        }

        public static string keepOnlyDigits(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c >= '0' && c <= '9')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends &lt;value addr="0xSSUU"&gt;value&lt;/value&gt;: two decimal digits of step (steps of
        /// 100 and above as "A" and three digits) and two of sub step, as RB2000Parser.ParseXML and
        /// RB2000Formater read it back.
        /// </summary>
        public static void AddXmlValue(int step, int subStep, string value, StringBuilder sb)
        {
            string address = "0x" + (step >= 100 ? "A" + step.ToString("000") : step.ToString("00")) + subStep.ToString("00");
            sb.Append("<value addr=\"" + address + "\">" + System.Security.SecurityElement.Escape(value) + "</value>");
        }
    }
}
