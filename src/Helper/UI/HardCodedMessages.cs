/*
 * Looks up a localized system message by type name, using an XML resource that is loaded on first
 * use and then cached.
 */
using System.Xml;
using UnityEngine;

namespace Helper.UI
{
    //================================================= 
    ///<summary>
    /// hardcoded messages 
    ///</summary>
    //----------------------------------------------------------------------------------------------------------------------------------
    public static class HardCodedMessages
    {
        /// <summary>
        /// Set once the Messages node is found. While it stays null, each call loads and parses the
        /// resource again and returns an empty string.
        /// </summary>
        static XmlNode m_node = null;

        public static string GetMessage(string type)
        {
            if (m_node == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("Data/Text/system");
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps the parser from fetching external entities.
                doc.XmlResolver = null;
                doc.LoadXml(asset.text);
                m_node = doc.SelectSingleNode("Messages");
            }

            if (m_node == null)
                return string.Empty;

            // The first child's value is the fallback. Each child whose type matches overwrites
            // it, so the last match wins.
            int textIndex = int.Parse(m_node.ChildNodes[0]["value"].InnerText);
            foreach (XmlNode node in m_node)
            {
                if (node["type"].InnerText == type)
                {
                    textIndex = int.Parse(node["value"].InnerText);
                }
            }
            return Language.GetTextAtIndex(textIndex);
        }
    }
}
