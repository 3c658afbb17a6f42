/*
 * Loads the parameter definitions and the tab names of one carephone type for one language from
 * two semicolon-separated files read as code page 1252. It then serves copies of them to callers.
 * The constructor must load the definitions first, because LoadDefinition may switch m_language to
 * a fallback when the requested language has no rows, and LoadTabsDefinition then filters by that
 * same language. Tabs are reordered through a fixed id mapping. StepSubStepDefinition holds one
 * row, and its ordering (position, then step) drives GetStepsForTab.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace HTS62_Programming_Tool
{
    /// <summary>
    /// This class represent the repository
    /// of Carephone parameters.
    /// </summary>
    public class HTSRepository
    {
        #region Properties
        /// <summary>
        /// Replacing the type does not reload the steps or tabs, which stay those of the type given
        /// to the constructor.
        /// </summary>
        public HTSCarephone CarephoneType
        {
            get { return m_carephone; }
            set { m_carephone = value; }
        }
        #endregion
        #region Variables

        /// <summary>
        /// Every language id found in the definition file, in first-seen order without duplicates,
        /// whether or not it was selected.
        /// </summary>
        private List<int> m_availableLanguages = new List<int>();
        private string m_language;
        private HTSCarephone m_carephone;
        private List<StepSubStepDefinition> m_steps = new List<StepSubStepDefinition>();
        /// <summary>
        /// Keyed by tab id. Its insertion order is set by ReorderTabsAccordingToLmsWebAdmin.
        /// </summary>
        private Dictionary<int, string> m_tabs = new Dictionary<int, string>();

        #endregion

        /// <summary>
        /// Parse errors in either file propagate out of the constructor.
        /// </summary>
        public HTSRepository(HTSCarephone carephone, String language)
        {
            m_carephone = carephone;
            m_language = language;
            LoadDefinition(carephone.DataFile);
            LoadTabsDefinition(carephone.TabsDataFile);
        }

        /// <summary>
        /// Uses "2057" as the language, which is also the first fallback in LoadDefinition.
        /// </summary>
        public HTSRepository(HTSCarephone type)
            : this(type, "2057")
        {
        }

        /// <summary>
        /// Each row has at least 11 fields: 0 step, 1 sub-step, 2 default value, 3 type, 5 label, 6
        /// tab, 7 position, 8 tooltip, 9 language, 10 XML definition. Shorter rows are ignored.
        /// </summary>
        private void LoadDefinition(String file)
        {
            using (StreamReader reader = new StreamReader(file, Encoding.GetEncoding(1252)))
            {
                m_steps.Clear();
                m_availableLanguages.Clear();
                while (!reader.EndOfStream)
                {
                    try
                    {
                        string line = reader.ReadLine();
                        string[] elements = line.Split(";".ToCharArray(), StringSplitOptions.None);
                        
                        // Availability parses the language as an int, but selection compares
                        // strings, so "2057" and "02057" count as one language yet only the exact
                        // text matches.
                        if (elements.Length >= 11 && !m_availableLanguages.Contains(int.Parse(elements[9])))
                            m_availableLanguages.Add(int.Parse(elements[9]));

                        if (elements.Length >= 11 && elements[9] == m_language)
                        {
                            StepSubStepDefinition step = new StepSubStepDefinition();
                            step.m_step = int.Parse(elements[0]);
                            step.m_subStep = int.Parse(elements[1]);
                            step.m_defaultValue = elements[2];
                            step.m_type = int.Parse(elements[3]);
                            step.m_label = elements[5];
                            step.m_tabPos = int.Parse(elements[6]);
                            step.m_pos = int.Parse(elements[7]);
                            // The literal "NULL" in the file means no tooltip.
                            step.m_tooltip = elements[8] == "NULL" ? "" : elements[8];
                            step.m_xmlDefinition = elements[10];
                            m_steps.Add(step);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            // if no configuration is found for the desired language, take english or the first in the list...
            if (m_steps.Count == 0 && m_availableLanguages.Count != 0)
            {
                // Find returns 0 when 2057 is absent, which triggers the first-listed fallback.
                // Languages [1036, 1031] give 1036.
                int defaultLanguage = m_availableLanguages.Find(x => x == 2057);
                if (defaultLanguage == 0)
                    defaultLanguage = m_availableLanguages[0];
                m_language = defaultLanguage.ToString();
                // The second pass cannot recurse again: the chosen language came from a row with
                // 11 or more fields, so that row now yields a step.
                this.LoadDefinition(file);
            }
        }

        /// <summary>
        /// Each row is "id;name;language" and only rows of m_language are kept. A repeated id for
        /// that language makes Dictionary.Add throw.
        /// </summary>
        private void LoadTabsDefinition(String file)
        {
            using (StreamReader reader = new StreamReader(file, Encoding.GetEncoding(1252)))
            {
                m_tabs.Clear();
                while (!reader.EndOfStream)
                {
                    try
                    {
                        string line = reader.ReadLine();
                        string[] elements = line.Split(";".ToCharArray(), StringSplitOptions.None);
                        if (elements.Length >= 3 && elements[2] == m_language)
                            m_tabs.Add(int.Parse(elements[0]), elements[1]);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            ReorderTabsAccordingToLmsWebAdmin();
        }

        private void ReorderTabsAccordingToLmsWebAdmin()
        {
            Dictionary<int, string> reorderedTab = new Dictionary<int, string>();
            // Tab ids that the file does not define are skipped. Example: with 7 tabs, the new
            // insertion order is 1,4,2,5,7,3,6, and with 5 tabs it is 1,4,2,5,3.
            for (int i = 1; i <= Math.Max(m_tabs.Count, 7); i++)
            {
                // Ids above 7 map to themselves, so they follow the first seven in ascending
                // order.
                int lmsTab = GetLmsDbTabNumberByTabNumber(i);
                if (m_tabs.ContainsKey(lmsTab))
                    reorderedTab.Add(lmsTab, m_tabs[lmsTab]);
            }
            m_tabs = reorderedTab;
        }

        /// <summary>
        /// Fixed permutation of ids 1 to 7. Any other value is returned unchanged.
        /// </summary>
        private int GetLmsDbTabNumberByTabNumber(int tabNumber)
        {
            switch (tabNumber)
            {
                case 1:
                    return 1;
                case 2:
                    return 4;
                case 3:
                    return 2;
                case 4:
                    return 5;
                case 5:
                    return 7;
                case 6:
                    return 3;
                case 7:
                    return 6;
                default:
                    return tabNumber;
            }
        }

        /// <summary>
        /// Returns a new list, sorted by position ascending, with ties ordered by step descending.
        /// </summary>
        public List<StepSubStepDefinition> GetStepsForTab(int tab)
        {
            List<StepSubStepDefinition> tabSteps = new List<StepSubStepDefinition>();
            foreach (StepSubStepDefinition step in m_steps)
            {
                if (step.m_tabPos == tab)
                    tabSteps.Add(step);
            }
            tabSteps.Sort();
            return tabSteps;
        }

        public List<StepSubStepDefinition> GetSteps()
        {
            // A new list holds the same step objects, so callers can reorder it but changes to an
            // item are shared.
            return new List<StepSubStepDefinition>(m_steps);
        }

        public Dictionary<int, string> GetTabs()
        {
            return new Dictionary<int, string>(m_tabs);
        }

        public List<int> GetAvailableLanguages()
        {
            return new List<int>(m_availableLanguages);
        }

        public bool IsLanguageAvailable(int lcid)
        {
            return m_availableLanguages.Contains(lcid);
        }
    }

    /// <summary>
    /// One parameter row. Equality uses only step and sub-step, while sorting uses position, so two
    /// equal items can sort apart.
    /// </summary>
    public class StepSubStepDefinition : IComparable
    {
        #region Variables
        public int m_step;
        public int m_subStep;
        public int m_type;
        public string m_defaultValue;
        public string m_xmlDefinition;
        public string m_label;
        public string m_tooltip;
        public int m_tabPos;
        public int m_pos;
        #endregion

        public override bool Equals(object obj)
        {
            StepSubStepDefinition s = obj as StepSubStepDefinition;
            if (s == null)
            {
                return false;
            }
            else
            {
                return m_step == s.m_step && m_subStep == s.m_subStep;
            }
        }

        public override int GetHashCode()
        {
            // Combines the same two fields Equals uses. Step 3, sub-step 12 hash as 3012.
            return (m_step * 1000 + m_subStep).GetHashCode();
        }

        #region IComparable Membres

        /// <summary>
        /// A non-step object sorts after this one. Equal positions order the larger step first:
        /// steps 2 and 5 at one position sort 5 then 2.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            if (!(obj is StepSubStepDefinition))
                return 1;

            StepSubStepDefinition step = (StepSubStepDefinition)obj;
            if (this.m_pos > step.m_pos)
                return 1;
            if (this.m_pos < step.m_pos)
                return -1;
            if (this.m_pos == step.m_pos)
            {
                if (this.m_step > step.m_step)
                    return -1;
                if (this.m_step < step.m_step)
                    return 1;
                else
                    return 0;
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// Gets the signification of the value.
        /// </summary>
        /// <param name="value">value to search the signification</param>
        /// <param name="type">type of the value</param>
        /// <param name="sig">signification of the value</param>
        public void GetValueSignification(String value, out string type, out string sig)
        {
            // These defaults are returned when the XML fails to parse or nothing matches, because
            // every exception is swallowed.
            type = "";
            sig = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // Expects a root "parameter" element with "option" children, each having "name"
                // and "value".
                doc.InnerXml = m_xmlDefinition;
                XmlNodeList options = doc.SelectNodes("parameter/option");
                foreach (XmlNode node in options)
                {
                    XmlNode name = node.SelectSingleNode("name");
                    XmlNode val = node.SelectSingleNode("value");
                    XmlNode parameter = doc.SelectSingleNode("parameter");
                    // The type attribute is read inside the loop, so an XML with no options leaves
                    // type empty.
                    XmlAttribute att = parameter.Attributes["type"];
                    if (att != null)
                    {
                        type = att.InnerText;
                    }
                    if (val != null && val.InnerText == value)
                    {
                        // A later matching option overwrites an earlier one. An option named "Off"
                        // with value "0" gives "Off" for input "0". When name and value are the
                        // same text, sig becomes null, not empty.
                        sig = name.InnerText != val.InnerText ? name.InnerText : null;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
