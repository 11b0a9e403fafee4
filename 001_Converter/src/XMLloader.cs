using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Windows.Forms;


namespace Converter
{
    class XMLloader
    {
        internal XMLloader()
        {

        }

        internal int getValue(string fileName, string param)
        {
            int value = 0;
            // Create an XmlDocument
            XmlDocument xmlDoc = new XmlDocument();
            // With a null resolver, external DTDs and entities referenced by the file are not
            // fetched during Load.
            xmlDoc.XmlResolver = null;

            xmlDoc.Load(fileName); // Open the XML

            //param pass the needed parameters filename
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(param);

            // Only the first matching element is read. A missing element gives a null node and
            // throws, and text outside -32768..32767 throws OverflowException.
            value = short.Parse(nodeList[0].InnerXml);

            return value;
        }

        internal List<String> getNames(string fileName, string param)      //param pass the needed parameters filename
        {
            List<String> nameList = new List<String>();
      
            XmlDocument xmlDoc = new XmlDocument(); // Create an XmlDocument
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName); // Open the XML
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(param);

            for (int i = 0; i < nodeList.Count; i++)
            {
                // InnerXml keeps child markup and escapes such as &amp;. A missing tag gives an
                // empty list.
                nameList.Add(nodeList[i].InnerXml);
            }

            return nameList;
        }

        internal string getName(string fileName, string xpath, string tag)
        {
            XmlDocument xmlDoc = new XmlDocument(); // Create an XmlDocument
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName); // Open the XML

            // Text of child tag of the first node at xpath; a missing node or tag throws.
            return xmlDoc.SelectSingleNode(xpath)[tag].InnerText;
        }
    }
}
