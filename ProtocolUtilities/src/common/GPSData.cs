using System;

namespace ProtocolUtilities.common
{
    /// <summary>
    /// One position fix as the SMS and IP protocols report it. Latitude and longitude are kept as
    /// the text the protocol gives (or builds).
    /// </summary>
    public class GPSData
    {
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public DateTime Time { get; set; }

        public int Speed { get; set; }

        public int Sat { get; set; }
    }
}
