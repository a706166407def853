// Stand-in for CDMConfigCOM, the COM class of the phone's device-management driver
// (DMConfigCOM.dll), a device. Its store of settings lasts for the process. ProcessConfigXML applies
// a wap-provisioningdoc and prints it: a characteristic adds the characteristic of its type or
// updates the one there, a parm replaces the parm of its name, a nocharacteristic removes the
// characteristic of its type. QueryConfigParameter answers a characteristic-query document.
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace ADC
{
    internal class CDMConfigCOM : IDMConfigInterface
    {
        private static readonly XElement store = new XElement("wap-provisioningdoc");

        public void ProcessConfigXML(string configXml)
        {
            // The caller's trailing NUL ends the text.
            int end = configXml.IndexOf('\0');
            XElement document = XElement.Parse(end < 0 ? configXml : configXml.Substring(0, end));
            if (document.Name != "wap-provisioningdoc")
                throw new ArgumentException("Not a wap-provisioningdoc: " + document.Name);
            lock (store)
                Apply(store, document);
            Console.WriteLine("DM ProcessConfigXML:\n" + document);
        }

        /// <summary>
        /// Writes the stored characteristics of the queried types as a wap-provisioningdoc into
        /// queryBuff when it fits in buffSize; actualSize is its length either way.
        /// </summary>
        public void QueryConfigParameter(string queryStr, StringBuilder queryBuff, int buffSize, out int actualSize)
        {
            var types = XElement.Parse(queryStr).Elements("characteristic-query").Select(query => (string)query.Attribute("type")).ToList();
            string result;
            lock (store)
                result = new XElement("wap-provisioningdoc", store.Elements("characteristic").Where(found => types.Contains((string)found.Attribute("type")))).ToString();
            actualSize = result.Length;
            queryBuff.Clear();
            if (result.Length <= buffSize)
                queryBuff.Append(result);
        }

        private static void Apply(XElement node, XElement changes)
        {
            foreach (XElement change in changes.Elements())
            {
                string type = (string)change.Attribute("type");
                XElement existing = node.Elements("characteristic").FirstOrDefault(found => (string)found.Attribute("type") == type);
                switch (change.Name.LocalName)
                {
                    case "characteristic":
                        if (existing == null)
                            node.Add(existing = new XElement("characteristic", change.Attributes()));
                        Apply(existing, change);
                        break;
                    case "nocharacteristic":
                        existing?.Remove();
                        break;
                    case "parm":
                        string name = (string)change.Attribute("name");
                        node.Elements("parm").FirstOrDefault(found => (string)found.Attribute("name") == name)?.Remove();
                        node.Add(new XElement(change));
                        break;
                }
            }
        }
    }
}
