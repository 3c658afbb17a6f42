using System;
using System.Globalization;
using System.IO;

namespace HTS62_Programming_Tool
{
    public static class Tools
    {
        /// <summary>
        /// The Data folder beside the executable, ending with a separator so that callers can
        /// append a file name.
        /// </summary>
        public static string GetDataDirectory()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data") + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The LCID of the current culture as the text used in the data files' language column.
        /// </summary>
        public static string GetLCIDFromCurrentCulture()
        {
            return CultureInfo.CurrentCulture.LCID.ToString();
        }
    }
}
