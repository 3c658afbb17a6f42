/*
 * Keeps a table of text values keyed by step and sub-step and returns it as one sorted list.
 * Values arrive either directly through Add or from XML fragments of value elements through
 * ParseXML. ParseXML depends on DefineType having registered a type for each step at sub-step 0
 * beforehand, because that type decides how AddValue normalizes the text. Clear empties both the
 * values and the types.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ProtocolUtilities.common;

namespace ProtocolUtilities.BS8521
{
    public class BS8521Parser : ProtocolTool
    {
        /// <summary>
        /// Ordered by StepSubStepPairComparer, so GetValues hands entries back in that comparer's
        /// order rather than in insertion order.
        /// </summary>
        private SortedList<StepSubStepPair, string> m_Values = new SortedList<StepSubStepPair, string>(new StepSubStepPairComparer<StepSubStepPair>());
        /// <summary>
        /// Holds a type for each step and sub-step, set by DefineType; ParseXML only ever looks up
        /// sub-step 0.
        /// </summary>
        private Dictionary<StepSubStepPair, int> m_Types = new Dictionary<StepSubStepPair, int>();
        /// <summary>
        /// A repeated call for the same pair replaces the earlier type.
        /// </summary>
        public void DefineType(int step, int subStep, int type)
        {
            StepSubStepPair pair = new StepSubStepPair(step, subStep);
            if (m_Types.ContainsKey(pair))
            {
                m_Types[pair] = type;
                return;
            }
            m_Types.Add(pair, type);
        }

        public void Clear()
        {
            m_Values.Clear();
            m_Types.Clear();
        }

        private void AddValue(int step, int substep, int type, string value)
        {
            string newValue = "";
            switch (type)
            {
                // Types 3 and 6 go through Int16.Parse, so "007" is stored as "7"; text outside
                // -32768..32767 or not a number throws, and ParseXML swallows that.
                case 3:  // int 
                    newValue = Int16.Parse(value).ToString();
                    break;
                case 6:  // latlon 
                    newValue = Int16.Parse(value).ToString();
                    break;
                default:
                    newValue = value;
                    break;
            }
            StepSubStepPair pair = new StepSubStepPair(step, substep);
            if (m_Values.ContainsKey(pair))
            {
                m_Values[pair] = newValue;
                return;
            }
            m_Values.Add(pair, newValue);
        }

        public void ParseXML(string xmlData)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The wrapping root element lets the input be several sibling value elements with no
            // root of their own; setting XmlResolver to null stops the parser from loading
            // external resources.
            doc.InnerXml = "<root>" + xmlData + "</root>";

            XmlNodeList nodes = doc.SelectNodes("root/value");

            foreach (XmlNode node in nodes)
            {
                try
                {
                    string address = node.Attributes["addr"].Value;
                    int step = ParseStepNumber(address);
                    string text = node.InnerText;
                    StepSubStepPair tempPair = new StepSubStepPair(step, 0);
                    // A step with no DefineType entry throws KeyNotFoundException here, and the
                    // empty catch skips the node, as it does a node that lacks addr.
                    int type = m_Types[tempPair];
                    // A text of "#" deletes the stored value for the step instead of storing
                    // anything.
                    if (text == "#")
                    {
                        m_Values.Remove(tempPair);
                    }
                    else
                    {
                        AddValue(step, 0, type, text);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Stores the text unchanged, with no type conversion, and replaces any value already at
        /// the pair.
        /// </summary>
        public void Add(int step, int subStep, string value)
        {
            StepSubStepPair pair = new StepSubStepPair(step, subStep);
            if (m_Values.ContainsKey(pair))
            {
                m_Values[pair] = value;
                return;
            }
            m_Values.Add(pair, value);
        }

        protected static int ParseStepNumber(string address)
        {
            // Only the last two characters count, so "X12" gives 12; an address shorter than two
            // characters throws.
            return Int32.Parse(address[address.Length - 2].ToString() + address[address.Length - 1].ToString());
        }

        public SortedList<StepSubStepPair, string> GetValues()
        {
            // Returns the live list, so changes the caller makes show up in this parser.
            return m_Values;
        }
    }
}
