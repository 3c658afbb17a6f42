/*
 * Holds a carephone firmware's version text, build text, CMI code and a serial-programming flag.
 * Constructing from a version string derives the CMI through HTSCarephone.GetCMIFromVersion, and
 * Equals compares all four values.
 */
namespace HTS62_Programming_Tool
{
    public class HTSVersion
    {
        byte m_cmi = 0;

        public string Version { get; set; }
        public string Build { get; set; }
        public byte CMI
        {
            get { return m_cmi; }
            set { m_cmi = value; }
        }
        public bool IsProgrammableWithSerial { get; set; }

        public HTSVersion()
        {
            this.IsProgrammableWithSerial = false;
        }
        /// <summary>
        /// An unrecognised or empty string leaves CMI at 0, but Version still stores the string.
        /// </summary>
        public HTSVersion(string version)
        {
            m_cmi = HTSCarephone.GetCMIFromVersion(version);

            Version = version;
            this.IsProgrammableWithSerial = false;
        }

        public override bool Equals(object obj)
        {
            HTSVersion htsVersion = obj as HTSVersion;

            if (htsVersion == null)
                return false;

            bool equalityResult = true;
            equalityResult &= this.Version == htsVersion.Version;
            equalityResult &= this.Build == htsVersion.Build;
            equalityResult &= this.CMI == htsVersion.CMI;
            equalityResult &= this.IsProgrammableWithSerial == htsVersion.IsProgrammableWithSerial;

            return equalityResult;
        }
    }
}
