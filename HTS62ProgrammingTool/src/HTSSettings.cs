namespace HTS62_Programming_Tool
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.IO;
    using ProtocolUtilities.common;
    using ProtocolUtilities.RB2000;
    using System.Resources;
    using System.Collections;
    using System.Windows.Forms;

    /// <summary>
    /// Value shown for one sub-step when a settings report is printed; Type decides how Value is
    /// rendered.
    /// </summary>
    public class SubStepValue
    {
        public SubStepValue(string type, string value, string signification)
        {
            this.Type = type;
            this.Value = value;
            this.Signification = signification;
        }

        public string Type
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        public string Signification
        {
            get;
            set;
        }

        /// <summary>
        /// Non-EXP values print as "value: signification", or just the value when signification is
        /// null or empty. EXP values are a bit mask over positions 1 to 10.
        /// </summary>
        public override string ToString()
        {
            string detailString = string.Empty;

            if (this.Type != "EXP")
            {
                detailString = this.Value;
                if ((this.Signification != null) && (this.Signification != string.Empty))
                {
                    detailString += ": " + this.Signification;
                }
            }
            else
            {
                // Example: Value "5" (bits 0 and 2) prints "1   3 " followed by padding for
                // positions 4 to 10; each unset position takes two spaces so columns line up. Zero
                // prints an empty string; a non-numeric value prints as it stands.
                int mask = 0;
                if (Int32.TryParse(this.Value, out mask))
                {
                    if (mask != 0)
                    {
                        long bit = 1;
                        for (int i = 1; i <= 10; i++)
                        {
                            detailString += ((mask & bit) == bit) ? i + " " : "  ";
                            bit = bit << 1;
                        }
                    }
                }
                else
                {
                    detailString = this.Value;
                }
            }

            return detailString;
        }
    }

    /// <summary>
    /// One printed step with up to MAX_SUB_STEP sub-step values. Ordering is by Number, except that
    /// some step groups put sub-step 0 last.
    /// </summary>
    public class StepPrintDetail : IComparable
    {
        public static int MAX_SUB_STEP = 4;

        public int Number
        {
            get;
            private set;
        }

        public string Label
        {
            get;
            private set;
        }

        public SubStepValue[] Values
        {
            get;
            private set;
        }

        /// <summary>
        /// The first value seen for a step always goes into slot 0, whatever its sub-step number.
        /// </summary>
        public StepPrintDetail(int step, string label, SubStepValue value)
        {
            this.Number = step;
            this.Label = label;
            this.Values = new SubStepValue[StepPrintDetail.MAX_SUB_STEP];
            this.Values[0] = value;
        }

        /// <summary>
        /// Sub must be below MAX_SUB_STEP, otherwise the array index throws.
        /// </summary>
        public void SetSubStep(int sub, SubStepValue value)
        {
            this.Values[sub] = value;
        }

        /// <summary>
        /// Stops at the first empty slot, so values stored after a gap are not returned.
        /// </summary>
        public string[] ValuesToStringArray()
        {
            List<string> list = new List<string>();
            for (int i = 0; (i < MAX_SUB_STEP) && (this.Values[i] != null); i++ )
            {
                list.Add(this.Values[i].ToString());
            }
            return list.ToArray();
        }

        #region IComparable Members

        /// <summary>
        /// Number holds step*10 + sub-step; for example 82 is step 8, sub-step 2.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is StepPrintDetail)
            {
                StepPrintDetail stepPrint = (StepPrintDetail)obj;

                int subStep = this.Number % 10;
                int step = this.Number / 10;

                int otherSubStep = stepPrint.Number % 10;
                int otherStep = stepPrint.Number / 10;

                // Inside groups 1, 8, 9, 11 and 12, sub-step 0 sorts after its siblings; for
                // example 81, 82, 80. Every other pair is ordered by plain Number.
                if (step == otherStep)
                {
                    /* Cas pour step = 10, 80, 90, 110, 120 => substep 0 doit toujours être en dernier */
                    switch (otherStep)
                    {
                        case 1: /* step 10 */
                        case 8: /* step 80 */
                        case 9: /* step 90 */
                        case 11: /* step 110 */
                        case 12: /* step 120 */
                            {
                                if (subStep == 0 && otherSubStep != 0)
                                {
                                    return 1;
                                }
                                else if (otherSubStep == 0 && subStep != 0)
                                {
                                    return -1;
                                }
                                break;
                            }
                        default:
                            break;
                    }
                }

                if (this.Number > stepPrint.Number)
                {
                    return 1;
                }
                else if (this.Number < stepPrint.Number)
                {
                    return -1;
                }
                return 0;
            }
            // Anything that is not a StepPrintDetail sorts before this one.
            return 1;
        }

        #endregion

        public override string ToString()
        {
            return this.Number + "." + this.Label;
        }
    }

    /// <summary>
    /// Collects settings into printable steps, keyed by the step number.
    /// </summary>
    public class StepPrintDetailList
    {
        public List<StepPrintDetail> Steps
        {
            get;
            private set;
        }

        public StepPrintDetailList()
        {
            this.Steps = new List<StepPrintDetail>();
        }

        /// <summary>
        /// The first value for a step number creates the entry; later values with the same number
        /// fill the slot given by their sub-step.
        /// </summary>
        public void AddValue(StepSubStepDefinition step, string currentValue)
        {
            string type, significance;
            step.GetValueSignification(currentValue, out type, out significance);

            StepPrintDetail stepPrint = this.Steps.Find(delegate(StepPrintDetail x) { return x.Number == step.m_step; });
            if (stepPrint == null)
            {
                stepPrint = new StepPrintDetail(step.m_step, step.m_label, new SubStepValue(type, currentValue, significance));
                this.Steps.Add(stepPrint);
            }
            else
            {
                stepPrint.SetSubStep(step.m_subStep, new SubStepValue(type, currentValue, significance));
            }
        }

        public StepPrintDetail GetStep(int nbr)
        {
            return this.Steps.Find(delegate(StepPrintDetail x) { return x.Number == nbr; });
        }

        public void Sort()
        {
            this.Steps.Sort();
        }
    }

    /// <summary>
    /// Holds one value for each step definition. Keys come from the repository's step list, so the
    /// dictionary lookups depend on StepSubStepDefinition's own equality.
    /// </summary>
    public class HTSSettings
    {
        private Dictionary<StepSubStepDefinition, string> m_settings = new Dictionary<StepSubStepDefinition, string>();

        public HTSSettings()
        {
        }

        /// <summary>
        /// Dictionary.Add throws if the same definition is added twice.
        /// </summary>
        public void AddValue(StepSubStepDefinition step, string value)
        {
            this.m_settings.Add(step, value);
        }
        public void Clear()
        {
            this.m_settings.Clear();
        }

        /// <summary>
        /// Reads only the CMI from a settings file, without building a repository.
        /// </summary>
        public static byte GetCMIFromFile(string filename)
        {
            List<string> fileContent = new List<string>();
            using (StreamReader sr = new StreamReader(filename))
            {
                while (!sr.EndOfStream)
                {
                    fileContent.Add(sr.ReadLine());
                }
            }
            return ProtocolUtilities.RB2000.RB2000Parser.GetCMI(fileContent);
        }

        /// <summary>
        /// On success, repository is replaced by one built for the file's CMI.
        /// </summary>
        public void OpenFile(string filename, ref HTSRepository repository)
        {
            using (StreamReader sr = new StreamReader(filename))
            {
                List<string> fileContent = new List<string>();
                while (!sr.EndOfStream)
                {
                    fileContent.Add(sr.ReadLine());
                }
                this.ReadFileContent(fileContent, ref repository);
            }
        }

        /// <summary>
        /// Splits on '\n' and trims each line, which also drops the '\r' of CRLF text; blank lines
        /// are skipped.
        /// </summary>
        public void ReadFileContent(string content, ref HTSRepository repository)
        {
            List<string> fileContent = new List<string>();
            string[] lines = content.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                fileContent.Add(line.Trim());
            }
            this.ReadFileContent(fileContent, ref repository);
        }

        private void ReadFileContent(List<string>fileContent, ref HTSRepository repository)
        {

            // The caller's version is kept only when its CMI matches the file; otherwise the
            // carephone is created from the CMI alone.
            HTSVersion version = repository==null?null:repository.CarephoneType==null?null:repository.CarephoneType.Version;

            ProtocolUtilities.RB2000.RB2000Parser rb2000Parser = null;

            byte cmi = ProtocolUtilities.RB2000.RB2000Parser.GetCMI(fileContent);
            HTSCarephone carephone = new HTSCarephone(cmi);

            if (version != null && cmi == version.CMI)
            {
                carephone.SetVersion(version);
            }

            // An empty Name means the CMI is not known, so the file is rejected before the
            // repository is changed.
            if (carephone.Name != string.Empty)
            {
                repository = new HTSRepository(carephone, Tools.GetLCIDFromCurrentCulture());
                rb2000Parser = new RB2000Parser(cmi);
            }
            else
            {
                throw new Exception("Settings file not supported by this version.");
            }

            List<StepSubStepDefinition> steps = repository.GetSteps();

            // Modéle pour la syntaxe à analyser.   Définition des type de valeurs correspondant aux différentes étapes
            foreach (StepSubStepDefinition step in steps)
            {
                // Types must be defined before Parse so that each value is read with the syntax of
                // its step.
                rb2000Parser.DefineType(step.m_step, step.m_subStep, step.m_type);
            }

            // Interpretation des lignes de commandes.
            rb2000Parser.Parse(fileContent.ToArray(), true, true);

            // init des valeurs - pour les valeurs non fournies dans le fichier
            string value;

            // Every defined step gets a value: the parsed one when present, otherwise its default.
            // Steps found in the file but not defined are dropped.
            SortedList<StepSubStepPair, string> result = rb2000Parser.GetValues();
            m_settings.Clear();

            // Pour chaque étape définie
            foreach (StepSubStepDefinition step in steps)
            {
                value = step.m_defaultValue;    // On a la valeur par défaut
                StepSubStepPair pair = new StepSubStepPair(step.m_step, step.m_subStep);

                // Si on a la valeur dans le retour du parser, on prend cette valeur..
                if (result.ContainsKey(pair))
                {
                    value = result[pair];
                }
                m_settings.Add(step, value);
            }
        }

        public string[] GetFileContent(HTSCarephone carephoneType)
        {
            RB2000Formater rb2000Formater = null;
            // CMI 9 takes a different formatter constructor from all other CMIs.
            if (carephoneType.Version.CMI == 9)
            {
                rb2000Formater = new RB2000Formater(false, true);
            }
            else
            {
                rb2000Formater = new RB2000Formater(carephoneType.Version.CMI, true); 
            }

            string value;
            foreach (StepSubStepDefinition step in m_settings.Keys)
            {
                value = m_settings[step];
                rb2000Formater.DefineType(step.m_step, step.m_subStep, step.m_type);
                rb2000Formater.Add(step.m_step, step.m_subStep, value);
            }

            return rb2000Formater.ToRB2000();
        }

        public void SaveFile(string filename, HTSCarephone carephoneType)
        {
            string[] fileContent = GetFileContent(carephoneType);
            using (StreamWriter sw = new StreamWriter(filename))
            {
                foreach (var line in fileContent)
                {
                    sw.WriteLine(line);
                }
                sw.Close();
            }
        }

        /// <summary>
        /// Returns null for a step that has no stored value.
        /// </summary>
        public string GetValue(StepSubStepDefinition step)
        {
            if (this.m_settings.ContainsKey(step))
            {
                return this.m_settings[step];
            }
            return null;
        }
    }
}
