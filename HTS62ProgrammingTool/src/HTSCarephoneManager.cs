/*
 * Holds the currently selected carephone inside an HTSRepository and pairs it with an HTSSettings
 * store. Most public methods forward to one of those two objects. The static methods find
 * supported carephones by scanning the data directory for matching "CMIxx.dat" and "CMIxx
 * tabs.dat" files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace HTS62_Programming_Tool
{
    public class HTSCarephoneManager
    {
        #region members
        HTSRepository m_repository;
        HTSSettings m_settings;
        #endregion
        #region properties
        /// <summary>
        /// Reads through the repository, so it reflects any carephone assigned later through
        /// Carephone.
        /// </summary>
        public string GenericCarephoneName { get { return m_repository.CarephoneType.Name; } }
        public HTSCarephone Carephone
        {
            get { return m_repository.CarephoneType; }
            set { m_repository.CarephoneType = value; }
        }
        #endregion

        #region contructors

        public HTSCarephoneManager(HTSCarephone htsCarephone, string lang)
        {
            m_repository = new HTSRepository(htsCarephone, lang);
            m_settings = new HTSSettings();
        }
        /// <summary>
        /// Builds a new repository for the same carephone in the new language; the settings object
        /// is kept.
        /// </summary>
        public void ChangeRepositoryLanguage(string lcid)
        {
            m_repository = new HTSRepository(m_repository.CarephoneType, lcid);
        }
        #endregion

        #region carephone management

        /// <summary>
        /// A carephone is listed only when its main .dat name parses as a byte and its tabs file
        /// also exists. The tabs files themselves are skipped by the "tabs" check.
        /// </summary>
        public static List<HTSCarephone> GetAvailableCarephones()
        {
            List<HTSCarephone> availableCarephones = new List<HTSCarephone>();

            List<string> allDataFiles = new List<string>(Directory.GetFiles(Tools.GetDataDirectory(), "*.dat"));
            // The list is reversed relative to the order Directory.GetFiles returned.
            allDataFiles.Reverse(); // Get the .dat files in descending order

            foreach (string filePath in allDataFiles)
            {
                if (!filePath.Contains("tabs"))
                {
                    FileInfo fileInfo = new FileInfo(filePath);
                    // "CMI09.dat" becomes "09", which parses to 9. Names that don't parse, or
                    // exceed 255, are ignored.
                    string cmiText = fileInfo.Name.Replace(".dat", "").Replace("CMI", "");

                    byte cmi;
                    if (byte.TryParse(cmiText, out cmi))
                    {
                        HTSCarephone availableCarephone = new HTSCarephone(cmi);
                        if (File.Exists(availableCarephone.TabsDataFile))
                            availableCarephones.Add(availableCarephone);
                    }
                }
            }
            return availableCarephones;
        }

        /// <summary>
        /// Rescans the data directory on every call. It is true only if some listed carephone has
        /// this exact CMI.
        /// </summary>
        public static bool IsCarephoneSupported(byte cmi)
        {
            List<HTSCarephone> carephones = GetAvailableCarephones();
            HTSCarephone htsCMIcarephone = carephones.Find(
                delegate(HTSCarephone carephone)
                {
                    return carephone.Version.CMI == cmi;
                }
                );
            return htsCMIcarephone == null ? false : true;
        }
        #endregion

        #region repository wrapper

        public Dictionary<int, string> GetTabs()
        {
            return m_repository.GetTabs();
        }

        public List<StepSubStepDefinition> GetStepsForTab(int tabNumber)
        {
            return m_repository.GetStepsForTab(tabNumber);
        }

        public List<int> GetAvailableLanguages()
        {
            return m_repository.GetAvailableLanguages();
        }
        #endregion

        #region settings wrapper

        public string GetValue(StepSubStepDefinition stepSubStepDefinition)
        {
            return m_settings.GetValue(stepSubStepDefinition);
        }

        public void ClearSettings()
        {
            m_settings.Clear();
        }

        /// <summary>
        /// The repository is passed by reference, so the settings object can replace the instance
        /// this manager holds.
        /// </summary>
        public void OpenFile(string file)
        {
            m_settings.OpenFile(file, ref m_repository);
        }

        public void SaveFile(string fileName)
        {
            m_settings.SaveFile(fileName, this.Carephone);
        }

        public void AddSetting(StepSubStepDefinition stepSubStepDefinition, string value)
        {
            m_settings.AddValue(stepSubStepDefinition, value);
        }

        /// <summary>
        /// Same by-reference handoff of the repository as OpenFile.
        /// </summary>
        public void ReadFileContent(string content)
        {
            m_settings.ReadFileContent(content, ref m_repository);
        }

        public string[] GetFileContent()
        {
            return m_settings.GetFileContent(this.Carephone);
        }
        #endregion
    }
}
