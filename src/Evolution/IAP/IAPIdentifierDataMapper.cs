/*
 * Builds a table, once per program run, from the IAPIdentifier values BeaverSkin_0 to BeaverSkin_4
 * to product id strings read from an XML resource named config, then answers lookups in both
 * directions. The static constructor loads the resource and strips any byte order mark. It reads
 * the version from the first Version element, and for each item it picks the child element named
 * by that version under the matching IAPIdentifier element. Lookups from an enum read the table,
 * lookups from a product id scan its entries, and lookups from a name compare enum names without
 * touching the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Evolution.IndianHunter.Types;
using UnityEngine;

namespace Evolution.IAP
{
    public static class IAPIdentifierDataMapper
    {
        /// <summary>
        /// Keys are boxed IAPIdentifier values and values are product id strings; only the static
        /// constructor writes it.
        /// </summary>
        private static Hashtable _mappingTable;

        /// <summary>
        /// Example: given &lt;IAPIdentifier
        /// name="BeaverSkin_0"&gt;&lt;A&gt;x&lt;/A&gt;&lt;/IAPIdentifier&gt; and Version "A", the
        /// first query finds the element and the second, evaluated relative to it, yields "x".
        /// Either miss logs a warning and returns the four-letter string "null", not a null
        /// reference, so the table stores that text too.
        /// </summary>
        public static string GetIdentifierStringForVersion(String ItemName, String Version, XmlDocument document)
        {
            System.Xml.XPath.XPathNavigator path = document.CreateNavigator();
            path.MoveToRoot();

            System.Xml.XPath.XPathNavigator beaverSkinIdentifier = path.SelectSingleNode("//IAPIdentifier[@name = \"" + ItemName + "\"]");

            if(beaverSkinIdentifier == null)
            {
                Debug.LogWarning("No IAP-Identifier was found for Item "  + ItemName);
                return "null";
            }

            System.Xml.XPath.XPathNavigator beaverSkin = beaverSkinIdentifier.SelectSingleNode(Version);

            if(beaverSkin == null)
            {
                Debug.LogWarning("No IAP-Identifier was found for Item " + ItemName + " in Version: " + Version);
                return "null";
            }

            return beaverSkin.Value;
        }

        static IAPIdentifierDataMapper()
        {

            IAPIdentifierDataMapper._mappingTable = new Hashtable();

            TextAsset resource = (TextAsset)Resources.Load("config", typeof(TextAsset));

            XmlDocument document = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while it loads.
            document.XmlResolver = null;
            // If the config resource is absent, Resources.Load returns null and reading its bytes
            // throws. An exception in a static constructor makes the whole class unusable through
            // TypeInitializationException.
            document.LoadXml(GetTextWithoutBOM(resource));

            String version = GetVersionFromConfig(document);

            // BeaverSkin_0..BeaverSkin_4 map to their product ids. Unspecified gets no entry.
            _mappingTable[IAPIdentifier.BeaverSkin_0]=IAPIdentifierDataMapper.GetIdentifierStringForVersion( "BeaverSkin_0",version ,document);
            _mappingTable[IAPIdentifier.BeaverSkin_1]=IAPIdentifierDataMapper.GetIdentifierStringForVersion( "BeaverSkin_1",version ,document);
            _mappingTable[IAPIdentifier.BeaverSkin_2]=IAPIdentifierDataMapper.GetIdentifierStringForVersion( "BeaverSkin_2",version ,document);
            _mappingTable[IAPIdentifier.BeaverSkin_3]=IAPIdentifierDataMapper.GetIdentifierStringForVersion( "BeaverSkin_3",version ,document);
            _mappingTable[IAPIdentifier.BeaverSkin_4]=IAPIdentifierDataMapper.GetIdentifierStringForVersion( "BeaverSkin_4",version ,document);
        }

        /// <summary>
        /// The reader detects a byte order mark, decodes with the matching encoding and drops the
        /// mark from the text, so LoadXml sees the XML itself first. Without a mark it reads UTF-8.
        /// </summary>
        public static string GetTextWithoutBOM(TextAsset textAsset)
        {
            var stream = new System.IO.MemoryStream(textAsset.bytes);
            var streamReader = new System.IO.StreamReader(stream, true);
            var text = streamReader.ReadToEnd();

            streamReader.Close();
            stream.Close();
            return text;
        }

        private static String GetVersionFromConfig(XmlDocument document)
        {
            System.Xml.XPath.XPathNavigator path = document.CreateNavigator();
            path.MoveToRoot();
            // Only the first Version element in document order counts, however deeply it is
            // nested.
            System.Xml.XPath.XPathNavigator version = path.SelectSingleNode("//Version");

            String result = version != null ? version.Value : null;

            if(result != null)
            {
                return result;
            }

            return "No Valid Version";
        }

        /// <summary>
        /// Returns the product ids in Hashtable order, which is not fixed, including any "null"
        /// strings stored for items that had no id.
        /// </summary>
        public static string[] allProductAvailableIdentifier()
        {
            string[] allAvailableIdentifiers = null;
            if (IAPIdentifierDataMapper._mappingTable != null)
            {
                allAvailableIdentifiers = new string[IAPIdentifierDataMapper._mappingTable.Count];
                IAPIdentifierDataMapper._mappingTable.Values.CopyTo(allAvailableIdentifiers, 0);
            }
            return allAvailableIdentifiers;
        }

        public static string stringIdentifierFromIAPIdentifier(IAPIdentifier theIAPIdentifier)
        {
            string resultingString = "";

            if (IAPIdentifierDataMapper._mappingTable != null)
                resultingString = (string)IAPIdentifierDataMapper._mappingTable[theIAPIdentifier];
            else
                Debug.Log("No MappingTableFound in IAPIdentifier");

            return resultingString;
        }

        /// <summary>
        /// Compares the enum names Unspecified..BeaverSkin_4 without regard to case. No match gives
        /// Unspecified, and so does the name "Unspecified" itself.
        /// </summary>
        public static IAPIdentifier getWeaponIdentifierFromWeaponIdentifier(string WeaponIdentifier)
        {
            IAPIdentifier resultingIdentifier = IAPIdentifier.Unspecified;

            for (IAPIdentifier arrIAP = IAPIdentifier.Unspecified; arrIAP <= IAPIdentifier.BeaverSkin_4; arrIAP++) {
                if (String.Equals(arrIAP.ToString(), WeaponIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    resultingIdentifier = (IAPIdentifier)arrIAP;
                    Debug.Log("IAPIdentifier::identifierFromStringfound: " + resultingIdentifier);
                }
            }
        return resultingIdentifier;
        }
        
        public static IAPIdentifier identifierFromProductKey(string productIdentifierToSearch)
        {
            IAPIdentifier resultingIdentifier = IAPIdentifier.Unspecified;

            // If several entries share the product id, the one enumerated last wins, and Hashtable
            // order is not fixed. No match gives Unspecified.
            foreach (DictionaryEntry entry in IAPIdentifierDataMapper._mappingTable)
                {
                    int identifierId = (int)entry.Key;
                    string identifierString = (string)entry.Value;
                    if (String.Equals(identifierString, productIdentifierToSearch, StringComparison.OrdinalIgnoreCase))
                    {
                        resultingIdentifier = (IAPIdentifier)identifierId;
                    }
                }
			return resultingIdentifier;
        }
    }

    public static class IAPIdentifierGameToObjectMapper
    {
        /// <summary>
        /// Keys 0 to 5 all give NA_Unspecified and 59 gives NA_RemoveAds. Reading any other key
        /// through the indexer throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<short, String> IDTOGAMEOBJECTMAP = new Dictionary<short, string>()
        {
            {0, "NA_Unspecified"},
            {1, "NA_Unspecified"},
            {2, "NA_Unspecified"},
            {3, "NA_Unspecified"},
            {4, "NA_Unspecified"},
            {5, "NA_Unspecified"},
            {59, "NA_RemoveAds"},
        };
    }
}
