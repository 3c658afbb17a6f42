/*
 * Gives one module typed int, double, string and bool access to a shared XML settings file. Every
 * call goes to the ConfigurationBase singleton, with the module name and a slash put in front of
 * the tag. The constructor points that singleton at the application's file, and AddXmlValue builds
 * XmlValue objects and keeps them in a list that VerifyFileValues later walks. Because all
 * instances share one ConfigurationBase, the most recently constructed Configuration decides the
 * file and root used by all of them.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    interface IXmlType<T>
    {
        void Init(string tag, T defValue);
        void Get(string tag, out T value);
        void Set(string tag, T value);
    }

    abstract class XmlBaseValue
    {
        protected XmlBaseValue()
        {
        }

        abstract internal void VerifyStoredData();
    }


    class Configuration : IXmlType<int>, IXmlType<string>, IXmlType<double>, IXmlType<bool>
    {
        /// <summary>
        /// Calls Initialise on the shared singleton, which sets the XML root to applicationName and
        /// the path to the application base directory plus applicationName and extension; for
        /// example ("CTI-Server", "Configuration", ".xml") gives CTI-Server.xml with root
        /// CTI-Server.
        /// </summary>
        public Configuration(string applicationName, String moduleName, string extension = ".conf")
        {
            // Tag "DB.Name" with module "Configuration" becomes the key "Configuration/DB.Name".
            m_modulePrefix = moduleName + "/";
            ConfigurationBase.Instance.Initialise(applicationName, applicationName + extension);
        }

        /// <summary>
        /// Replaces the whole path on the shared singleton; a later Configuration constructor calls
        /// Initialise again and overwrites it.
        /// </summary>
        public void SetPath(string fileName)
        {
            ConfigurationBase.Instance.SetPath(fileName);
        }

        /// <summary>
        /// The new value is registered in this instance's list even when c is another
        /// Configuration, so VerifyFileValues on this instance is the one that checks it.
        /// </summary>
        public XmlValue<T> AddXmlValue<T>(Configuration c, string Tag, T defValue)
        {
            XmlValue<T> value = new XmlValue<T>(c, Tag, defValue);
            m_listOfXmlValue.Add(value);
            return value;
        }

        /// <summary>
        /// Init ends in the helper's SetValue with true, whereas Set passes false; the same split
        /// holds for the double, string and bool overloads.
        /// </summary>
        public void Init(string tag, int defValue)
        {
            ConfigurationBase.Instance.Init(m_modulePrefix + tag, defValue);
        }
        public void Get(string tag, out int value)
        {
            ConfigurationBase.Instance.Get(m_modulePrefix + tag, out value);
        }
        public void Set(string tag, int value)
        {
            ConfigurationBase.Instance.Set(m_modulePrefix + tag, value);
        }

        public void Init(string tag, double defValue)
        {
            ConfigurationBase.Instance.Init(m_modulePrefix + tag, defValue);
        }
        public void Get(string tag, out double value)
        {
            ConfigurationBase.Instance.Get(m_modulePrefix + tag, out value);
        }
        public void Set(string tag, double value)
        {
            ConfigurationBase.Instance.Set(m_modulePrefix + tag, value);
        }

        public void Init(string tag, string defValue)
        {
            ConfigurationBase.Instance.Init(m_modulePrefix + tag, defValue);
        }
        public void Get(string tag, out string value)
        {
            ConfigurationBase.Instance.Get(m_modulePrefix + tag, out value);
        }
        public void Set(string tag, string value)
        {
            ConfigurationBase.Instance.Set(m_modulePrefix + tag, value);
        }

        public bool Exists(string tag)
        {
            return ConfigurationBase.Instance.Exists(m_modulePrefix + tag);
        }

        public void Init(string tag, bool defValue)
        {
            ConfigurationBase.Instance.Init(m_modulePrefix + tag, defValue);
        }
        public void Get(string tag, out bool value)
        {
            ConfigurationBase.Instance.Get(m_modulePrefix + tag, out value);
        }
        public void Set(string tag, bool value)
        {
            ConfigurationBase.Instance.Set(m_modulePrefix + tag, value);
        }

        //===================================================================
        internal void VerifyFileValues()
        {
            // Only values already added through AddXmlValue are checked, so call this after all
            // registrations.
            foreach (XmlBaseValue value in m_listOfXmlValue)
            {
                value.VerifyStoredData();
            }
        }

        //===================================================================
        // Private member
        private string m_modulePrefix;

        private List<XmlBaseValue> m_listOfXmlValue = new List<XmlBaseValue>();

    }
}
