using System;
using System.IO;
using System.Xml;
using System.Security.Permissions;
using System.Security.AccessControl;

namespace Common
{
    /// <summary>
    /// Reads and writes one XML file. Every call opens it exclusively and closes it before
    /// returning, so callers never hold the file open between calls.
    /// </summary>
    class XmlHelper<T>
    {
        string m_filename = "Cnfg.xml";
        string m_documentElementName = "Root";

        public XmlHelper(String fileName, String documentElementName)
        {
            m_filename = fileName;
            m_documentElementName = documentElementName;
        }

        // sets value of node. If null - creates a xml node
        public void SetValue(string xpath, T value, bool isDefault)
        {
            // Opened with FileShare.None, so the read-modify-write below is not interleaved with
            // another process using the same file.
            FileStream fs = GetFileStream();
            try
            {
                XmlDocument document = null;
                XmlElement mainNode = null;
                GetXmlDoc(fs, ref document, ref mainNode);
                bool valueChanged = false;
                // Callers give paths relative to the document element; the root name is always
                // added in front.
                string fixedXpath = m_documentElementName + "/" + xpath;
                XmlNode node = document.SelectSingleNode(fixedXpath);
                if (node == null)
                {
                    // A missing node is always written, even for a default, so each key is created
                    // on first use.
                    node = MakeXPath(document, fixedXpath);
                    node.InnerText = value.ToString();
                    valueChanged = true;
                }
                else if(!isDefault && (node.InnerText != value.ToString())) // we don't want to overwirte user settings with default values
                {
                    node.InnerText = value.ToString();
                    valueChanged = true;
                }
                if (valueChanged)
                {
                    fs.Seek(0, SeekOrigin.Begin);
                    // Truncate before writing; without this, a shorter document would leave
                    // trailing bytes from the old one.
                    fs.SetLength(0);
                    XmlDocument newDoc = new XmlDocument();
                    newDoc.LoadXml(document.InnerXml);
                    XmlTextWriter writer = new XmlTextWriter(fs, System.Text.Encoding.UTF8);
                    writer.Formatting = Formatting.Indented;
                    newDoc.Save(writer);
                }
            }
            catch (System.Xml.XmlException ex)
            {
                Trace.Instance.Error(ex);
            }
            finally
            {
                fs.Close(); // Unlock and close
            }
        }

        private XmlNode MakeXPath(XmlDocument doc, string xpath)
        {
            return MakeXPath(doc, doc, xpath);
        }

        /// <summary>
        /// Walks the path one segment at a time and creates missing elements. For example,
        /// "Root/A/B" reuses Root if it exists, then adds A and B beneath it, and returns B.
        /// </summary>
        private XmlNode MakeXPath(XmlDocument doc, XmlNode parent, string xpath)
        {
            // grab the next node name in the xpath; or return parent if empty
            string xpathTemp = xpath.Trim(new char[] { '/' });
            string[] partsOfXPath = xpathTemp.Split(new char[] { '/' });
            // Recursion ends when the remaining path is empty; String.Join over zero parts yields
            // "", which stops the descent.
            if (xpath == String.Empty)
                return parent;
            string nextNodeInXPath = partsOfXPath[0];
            XmlNode node = parent.SelectSingleNode(nextNodeInXPath);

            // create the node if it doesn't exist
            if (node == null)
                node = parent.AppendChild(doc.CreateElement(nextNodeInXPath));

            // rejoin the remainder of the array as an xpath expression and recurse
            string[] subArray = new string[partsOfXPath.Length - 1];
            System.Array.Copy(partsOfXPath, 1, subArray, 0, subArray.Length);
            string rest = String.Join("/", subArray);
            return MakeXPath(doc, node, rest);
        }

        /// <summary>
        /// Returns false both when the node is absent and when the XML cannot be parsed.
        /// </summary>
        public bool Exists(string xpath)
        {
            FileStream fs = GetFileStream();
            try
            {
                // setup a transaction and manual lock/unlock (cannot use read-only File.ReadAllLines approach because of manual locking)
                XmlDocument document = null;
                XmlElement mainNode = null;
                GetXmlDoc(fs, ref document, ref mainNode);
                string fixedXpath = m_documentElementName + "/" + xpath;
                XmlNode node = document.SelectSingleNode(fixedXpath);
                return (node != null);
            }
            catch (System.Xml.XmlException ex)
            {
                Trace.Instance.Error(ex);
            }
            finally
            {
                fs.Close();
            }
            return false;
        }

        // gets the value at the specified node
        public T GetValue(string xpath)
        {
            string errorMessage = "";
            FileStream fs = GetFileStream();
            try
            {
                // setup a transaction and manual lock/unlock (cannot use read-only File.ReadAllLines approach because of manual locking)
                XmlDocument document = null;
                XmlElement mainNode = null;
                GetXmlDoc(fs, ref document,  ref mainNode);
                string fixedXpath = m_documentElementName + "/" + xpath;
                XmlNode node = document.SelectSingleNode(fixedXpath);
                if( node != null)
                {
                    // The InnerText conversion can throw on bad text; the catch below turns that
                    // into the same "edit file manually" error as a missing node.
                    return (T)Convert.ChangeType(node.InnerText, typeof(T));
                }
                else
                {
                    throw new Exception("XMLNode doesn't exist:" + xpath);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            finally
            {
                fs.Close(); // Unlock and close
            }
            // Every failure path reaches this point, and the message names the key and the file so
            // a person can correct it by hand.
            string msg = String.Format("{0}\nKey:{1}\nFile:{2}\n\nPlease edit file manually and restart application", errorMessage, xpath, m_filename);
            Trace.Instance.Error(msg);
            throw new Exception(msg);
        }

        private void GetXmlDoc(FileStream fs, ref XmlDocument doc, ref XmlElement mainNode)
        {
            // An empty file is replaced in memory by a fresh document with only the root element.
            // Nothing is saved until SetValue writes. An unreadable or wrongly rooted file is
            // reported as an XmlException and left as it is, so its settings are not lost.
            doc = new XmlDocument();
            mainNode = null;      
            try
            {
                doc.Load(fs);
                mainNode = doc.DocumentElement;
                if (mainNode.Name != m_documentElementName)
                {
                    string msg = "Document element is not " + m_documentElementName;
                    Trace.Instance.Error(msg);
                    throw new XmlException(msg);
                }
            }
            catch
            {
                if (fs.Length > 0)
                    throw;
                // uninitialized file
                doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
                mainNode = doc.CreateElement(m_documentElementName);
                doc.AppendChild(mainNode);
            }
        }



        /// <summary>
        /// Retries while the file is locked. After 21 IOExceptions, 100 ms apart, the last one is
        /// rethrown; other exceptions are rethrown at once.
        /// </summary>
        private FileStream GetFileStream()
        {
            int loops = 0;
            FileStream fs;
            while (true)
                try
                {
                    fs = new FileStream(m_filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    break;
                }
                catch (IOException ioEx)
                {
                    loops++;
                    if (loops > 20)
                    {
                        string msg = string.Format("Unable to access file {0} because it is used by another process", m_filename);
                        Trace.Instance.Error(msg);
                        throw ioEx;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                    Trace.Instance.Error(msg);
                    throw ex;
                }
            return fs;
        }




    }
}
