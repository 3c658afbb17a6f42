using System;

namespace Common
{
    /// <summary>
    /// This is a singleton class, handles all configurations. 
    /// </summary>
    class ConfigurationBase : IXmlType<int>, IXmlType<string>, IXmlType<double>, IXmlType<bool>
    {
        private string m_XMLFilePath;

        /// <summary>
        /// Points at a file in the application base directory; SetPath can override this later.
        /// </summary>
        public void Initialise(string masterApplicationName, string fileName)
        {
            m_xmlRoot = masterApplicationName;
            m_fileName = fileName;
            m_XMLFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\" + m_fileName;
        }

        // ----------------------------------------
        /// <summary>
        /// Set the XML Path
        /// </summary>
        /// <param name="fileName">complete path including file name</param>
        public void SetPath(string fileName)
        {
            m_XMLFilePath = fileName;
        }

        // ----------------------------------------
        /// <summary>
        /// Get the configuration file path
        /// </summary>
        public string GetConfigFile()
        {
            return m_XMLFilePath;
        }



        //======================================
        // Singleton Implementation
        private static readonly ConfigurationBase g_instance = new ConfigurationBase(); //save reference as member

        public static ConfigurationBase Instance
        {
            get { return g_instance; }
        }

        // ============================================
        private string m_fileName = "App.conf";
        private string m_xmlRoot = "Root";

        private ConfigurationBase()
        {
            
        }
        #region IXmlType<int> Members

        // ----------------------------------------
        /// <summary>
        /// In some very few cases initalise is used to set newly creted values. The values 
        /// will only be stored if the there is no present value.
        /// This metho must be used in first level providers e.g Configuration
        /// </summary>
        /// <param name="tag">Configuration key</param>
        /// <param name="defValue">Corresponsing value</param>
        public void Init(string tag, int defValue)
        {
            // The last argument true means the default is stored only when no value is present.
            XmlHelper<int> configValue = new XmlHelper<int>(GetConfigFile(), m_xmlRoot);
            configValue.SetValue(tag, defValue, true);
        }


        // ----------------------------------------
        /// <summary>
        /// Gets the current value for the key from the file
        /// </summary>
        /// <param name="tag">Configuration key</param>
        /// <param name="value">int value</param>
        public void Get(string tag, out int value)
        {
            // Every call builds a new XmlHelper on the file, so each read goes back to disk.
            XmlHelper<int> configValue = new XmlHelper<int>(GetConfigFile(), m_xmlRoot);
            value = configValue.GetValue(tag);
        }

        // ----------------------------------------
        /// <summary>
        /// Sets the new value for the key.
        /// If the key is new then it simply appends else it modifies
        /// </summary>
        /// <param name="tag">Configuration key</param>
        /// <param name="value">Corresponsing value</param>
        public void Set(string tag, int value)
        {
            XmlHelper<int> configValue = new XmlHelper<int>(GetConfigFile(), m_xmlRoot);
            // The last argument false overwrites any existing value.
            configValue.SetValue(tag, value, false);
        }


        public void Init(string tag, string defValue)
        {
            XmlHelper<string> configValue = new XmlHelper<string>(GetConfigFile(), m_xmlRoot);
            configValue.SetValue(tag, defValue, true);
        }

        public bool Exists(string tag)
        {
            // Any type's XmlHelper can answer Exists, since it only looks for the key.
            XmlHelper<string> configValue = new XmlHelper<string>(GetConfigFile(), m_xmlRoot);
            return configValue.Exists(tag);
        }
        
        public void Get(string tag, out string value)
        {
            XmlHelper<string> configValue = new XmlHelper<string>(GetConfigFile(), m_xmlRoot);
            value = configValue.GetValue(tag);
        }

        public void Set(string tag, string value)
        {
            XmlHelper<string> configValue = new XmlHelper<string>(GetConfigFile(), m_xmlRoot);
            configValue.SetValue(tag, value, false);
        }


        public void Init(string tag, double defValue)
        {
            XmlHelper<double> configValue = new XmlHelper<double>(GetConfigFile(), m_xmlRoot);
            configValue.SetValue(tag, defValue, true);
        }


        // ----------------------------------------
        /// <summary>
        /// Gets the current value for the key from the file
        /// </summary>
        /// <param name="tag">Configuration key</param>
        /// <param name="value">double value</param>
        public void Get(string tag, out double value)
        {
            XmlHelper<double> configValue = new XmlHelper<double>(GetConfigFile(), m_xmlRoot);
            value = configValue.GetValue(tag);
        }

        // ----------------------------------------
        /// <summary>
        /// Sets the new value for the key.
        /// If the key is new then it simply appends else it modifies
        /// </summary>
        /// <param name="tag">Configuration key</param>
        /// <param name="value">Corresponsing value</param>
        public void Set(string tag, double value)
        {
            XmlHelper<double> configValue = new XmlHelper<double>(GetConfigFile(), m_xmlRoot);
            configValue.SetValue(tag, value, false);
        }




        public void Init(string tag, bool defValue)
        {
            XmlHelper<bool> configValue = new XmlHelper<bool>(GetConfigFile(), m_xmlRoot);
            configValue.SetValue(tag, defValue, true);
        }


        // ----------------------------------------
        /// <summary>
        /// Gets the current value for the key from the file
        /// </summary>
        /// <param name="tag">Configuration key</param>
        /// <param name="value">bool value</param>
        public void Get(string tag, out bool value)
        {
            XmlHelper<bool> configValue = new XmlHelper<bool>(GetConfigFile(), m_xmlRoot);
            value = configValue.GetValue(tag);
        }

        // ----------------------------------------
        /// <summary>
        /// Sets the new value for the key.
        /// If the key is new then it simply appends else it modifies
        /// </summary>
        /// <param name="tag">Configuration key</param>
        /// <param name="value">Corresponsing value</param>
        public void Set(string tag, bool value)
        {
            XmlHelper<bool> configValue = new XmlHelper<bool>(GetConfigFile(), m_xmlRoot);
            configValue.SetValue(tag, value, false);
        }
        #endregion

    }
}
