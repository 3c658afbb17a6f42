/*
 * Describes one carephone model, identified by a byte CMI code. The constructors resolve a CMI,
 * given directly, taken from a version string or from an HTSVersion, and InitCarephoneData derives
 * the display name and two data file paths from it. GetCMIFromVersion maps firmware version
 * strings to CMI codes, and GetCarephoneNameFromCMI and GetProtectionKeyWordFromCMI map CMI codes
 * to text. IsFirmwareFileAllowed uses the keyword to accept or reject a firmware file name.
 */
using System;
using System.Windows.Forms;

namespace HTS62_Programming_Tool
{
    public class HTSCarephone
    {
        #region members
        string m_carephoneName;
        string m_fileName;
        string m_tabDataFile;
        #endregion

        #region properties
        public string Name 
        {
            get { return m_carephoneName; }
            set { m_carephoneName = value; } 
        }
        /// <summary>
        /// Public code can only replace this through SetVersion; the constructors always assign a
        /// non-null instance.
        /// </summary>
        public HTSVersion Version { get; private set; }
        public string DataFile
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }
        public string TabsDataFile
        {
            get { return m_tabDataFile; }
            set { m_tabDataFile = value; }
        }
        #endregion

        #region constructors

        /// <summary>
        /// Name and file paths come from the CMI alone. The new HTSVersion has no version or build
        /// text, only the CMI.
        /// </summary>
        public HTSCarephone(byte cmi)
        {
            InitCarephoneData(cmi);
            this.Version = new HTSVersion();
            this.Version.CMI = cmi;
        }

        /// <summary>
        /// An unrecognised string gives CMI 0, so Name becomes empty while the file paths still use
        /// "CMI00".
        /// </summary>
        public HTSCarephone(string version)
            : this(GetCMIFromVersion(version))
        { 
        }
        
        public HTSCarephone(HTSVersion version)
        {
            // A null version falls back to a default HTSVersion with CMI 0.
            if (version != null)
                this.Version = version;

            else
                this.Version = new HTSVersion();

            InitCarephoneData(this.Version.CMI);
        }

        /// <summary>
        /// For CMI 9 this gives the name "Carephone 62 A0.01", the file "CMI09.dat" and the file
        /// "CMI09 tabs.dat", each path prefixed with the data directory. The "00" format pads
        /// single digits so names match the files GetAvailableCarephones parses.
        /// </summary>
        void InitCarephoneData(byte cmi)
        {
            m_carephoneName = GetCarephoneNameFromCMI(cmi);
            m_fileName = Tools.GetDataDirectory() + "CMI" + cmi.ToString("00") + ".dat";
            m_tabDataFile = Tools.GetDataDirectory() + "CMI" + cmi.ToString("00") + " tabs.dat";
        }

        #endregion

        #region manipulate

        public static byte GetCMIFromVersion(string version)
        {
            if (version == null || version == string.Empty)
                return 0;

            // Removes every leading 'A', 'B' or 'C', not just one, so "A2.05" and "AB2.05" both
            // become "2.05" and map to 14. Case and any other prefix are kept, so "a2.05" falls to
            // the default.
            string versionNumber = version.TrimStart(new char[] { 'A', 'B', 'C' });

            // Several versions can share one CMI, for example "0.02" to "1.01" all give 10.
            // Anything not listed, including a string with no prefix stripped that still doesn't
            // match, returns 0.
            switch (versionNumber)
            {
                case "0.01":
                    return 9;

                case "0.02":
                case "0.03":
                case "0.04":
                case "0.06":
                case "1.01":
                    return 10;

                case "2.00":
                case "2.01":
                    return 11;

                case "3.00":
                case "3.01":
                    return 12;

                case "4.00":
                    return 13;

                case "2.05":
                case "2.06":
                    return 14;

                case "0.10":
                    return 15;

                case "2.07":
                    return 16;

                case "0.12":
                    return 17;

                case "2.08":
                    return 18;

                case "0.13":
                    return 19;

                case "2.11":
                    return 20;

                case "0.17":
                    return 21;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns an empty string for 0 and for any code not listed.
        /// </summary>
        static string GetCarephoneNameFromCMI(byte cmi)
        {
            switch (cmi)
            {
                case 9:
                    return "Carephone 62 A0.01";

                case 10:
                    return "Carephone 62 A0.02 – A0.09";

                case 11:
                    return "Carephone 61 A2.00 – A2.04";

                case 12:
                    return "Carephone 62 ES A3.00 – A3.04";

                case 13:
                    return "Carephone 62 UK A4.00 – A4.02";

                case 14:
                    return "Carephone 61 A2.05 – A2.06";

                case 15:
                    return "Carephone 62 A0.10 – A0.11";

                case 16:
                    return "Carephone 61 A2.07";

                case 17:
                    return "Carephone 62 A0.12";

                case 18:
                    return "Carephone 61 A2.08 - A2.10";

                case 19:
                    return "Carephone 62 A0.13 - A0.16";

                case 20:
                    return "Carephone 61 A2.11";

                case 21:
                    return "Carephone 62 A0.17";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The name must end in ".S19" in any case and must contain the model keyword, for example
        /// "HTS61" for CMI 11. When CMI is 0 or unmapped the keyword is empty, and Contains with an
        /// empty string is true, so only the extension is checked.
        /// </summary>
        public bool IsFirmwareFileAllowed(string firmwareFileName)
        {
            bool ok = true;
            string firmwareFileNameUpper = firmwareFileName.ToUpper();
            ok &= firmwareFileNameUpper.EndsWith(".S19");

            string protectionKeyWord = string.Empty;
            if(Version != null && Version.CMI != 0)
                 protectionKeyWord = GetProtectionKeyWordFromCMI(Version.CMI).ToUpper();

            ok &= firmwareFileNameUpper.Contains(protectionKeyWord);

            return ok;
        }

        /// <summary>
        /// Splits the known CMI codes into two model families; unknown codes give an empty keyword.
        /// </summary>
        string GetProtectionKeyWordFromCMI(byte cmi)
        {
            switch (cmi)
            {
                case 9:
                case 10:
                case 12:
                case 13:
                case 15:
                case 17:
                case 19:
                case 21:
                    return "HTS62";

                case 11:
                case 14:
                case 16:
                case 18:
                case 20:
                    return "HTS61";

                default:
                    return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Two carephones are equal when their file paths, names and versions all match. The
        /// version comparison uses HTSVersion.Equals, which compares field by field.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = true;
            HTSCarephone otherCarephone = obj as HTSCarephone;
            if (otherCarephone == null)
                return false;

            result = result && this.DataFile == otherCarephone.DataFile;
            result = result && this.TabsDataFile == otherCarephone.TabsDataFile;
            result = result && this.Name == otherCarephone.Name;
            result = result && this.Version.Equals(otherCarephone.Version);

            return result;
        }

        public void SetVersion(HTSVersion ver)
        {
            if(Version != null)
                this.Version = ver;
        }
    }
}
