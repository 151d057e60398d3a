/*
 * Resolves each AchievementIdentifier enum value to a platform achievement id string read from an
 * XML TextAsset named "config". The static constructor loads that asset once, removes any
 * byte-order mark, and reads the first Version element. It then fills a Hashtable with one string
 * for each enum value it lists. The public lookups read that table in either direction. A missing
 * entry is stored as the literal string "null" rather than a null reference, so it still appears
 * in the table.
 */
using UnityEngine;
using System.Collections;
using System.Resources;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.XPath;




namespace Evolution.Achievements{
	static class AchievementIdentifierDataMapper{
		
		/// <summary>
		/// Keyed by boxed AchievementIdentifier values and valued by id strings. It is written only
		/// in the static constructor, which inserts 23 distinct keys.
		/// </summary>
		private static Hashtable _mappingTable;
		
		
		/// <summary>
		/// Finds the first AchievementIdentifier element whose name attribute equals ItemName,
		/// placing ItemName inside a double-quoted XPath literal. It then evaluates Version as an
		/// XPath expression relative to that element, so a version of "iOS" selects its child
		/// element iOS and returns that element's text. If either lookup fails, it logs a warning
		/// to both logs and returns the four-character string "null".
		/// </summary>
		public static string GetIdentifierStringForVersion(string ItemName, string Version, XmlDocument document)
		{
			XPathNavigator rootNav = document.CreateNavigator();
			rootNav.MoveToRoot();
				
			XPathNavigator versionNode = rootNav.SelectSingleNode("//AchievementIdentifier[@name = \"" + ItemName + "\"]");
			if(versionNode == null)
			{
				Debug.LogWarning("No Achievement-Identifier was found for Item " + ItemName);
				IHDebug.Instance.Log("No Achievement-Identifier was found for Item " + ItemName,DebugClass.MISC);
				return "null";
			}
			XPathNavigator node = versionNode.SelectSingleNode(Version);
			if(node == null)
			{
				Debug.LogWarning("No Achievement-Identifier was found for Item " + ItemName + " in Version: " + Version);
				IHDebug.Instance.Log("No Achievement-Identifier was found for Item " + ItemName + " in Version: " + Version ,DebugClass.MISC);
				return "null";
			}
				XPathItem item = node as XPathItem;
				return item.Value;
		}
		
		/// <summary>
		/// Runs once, before the first use of any member. If the config asset is missing or its XML
		/// does not parse, the exception escapes here and the runtime reports it as a
		/// TypeInitializationException for this class.
		/// </summary>
		static AchievementIdentifierDataMapper()
		{	
			_mappingTable = new Hashtable();
			
			TextAsset config;
			config = (TextAsset)Resources.Load("config", typeof(TextAsset));
	
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops the document from fetching external resources, such as DTDs,
			// while loading.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(GetTextWithoutBOM(config));
			// The version is read once and reused for every lookup below, so all ids come from the
			// same version's child elements.
			string version = GetVersionFromConfig(xmlDoc);
			
			_mappingTable[AchievementIdentifier.Level_1_Accuracy]		= GetIdentifierStringForVersion("Level_1_Accuracy",version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_1_Done]			= GetIdentifierStringForVersion("Level_1_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_2_Bison]			= GetIdentifierStringForVersion("Level_2_Bison", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_2_Onehit]			= GetIdentifierStringForVersion("Level_2_Onehit", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_3_Done]			= GetIdentifierStringForVersion("Level_3_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_5_Learn]			= GetIdentifierStringForVersion("Level_5_Learn", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_5_Waterhose]		= GetIdentifierStringForVersion("Level_5_Waterhose", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_6_Done]			= GetIdentifierStringForVersion("Level_6_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_6_Fullscore]		= GetIdentifierStringForVersion("Level_6_Fullscore", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_7_Done]			= GetIdentifierStringForVersion("Level_7_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_7_Fast_Collect]	= GetIdentifierStringForVersion("Level_7_Fast_Collect",version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_7_Koyote_Onehit]	= GetIdentifierStringForVersion("Level_7_Koyote_Onehit", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_8_Done]			= GetIdentifierStringForVersion("Level_8_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_9_Done]			= GetIdentifierStringForVersion("Level_9_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.General_Kill_Bear]		= GetIdentifierStringForVersion("General_Kill_Bear", version, xmlDoc);
			_mappingTable[AchievementIdentifier.General_Kill_Bison]		= GetIdentifierStringForVersion("General_Kill_Bison", version, xmlDoc);
			_mappingTable[AchievementIdentifier.General_Kill_Koyote]	= GetIdentifierStringForVersion("General_Kill_Koyote", version, xmlDoc);
			_mappingTable[AchievementIdentifier.General_Kill_Wolf]		= GetIdentifierStringForVersion("General_Kill_Wolf", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_10_Done]			= GetIdentifierStringForVersion("Level_10_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_10_Fast]			= GetIdentifierStringForVersion("Level_10_Fast", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_11_Done]			= GetIdentifierStringForVersion("Level_11_Done", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_11_Fast]			= GetIdentifierStringForVersion("Level_11_Fast", version, xmlDoc);
			_mappingTable[AchievementIdentifier.Level_12_Done]			= GetIdentifierStringForVersion("Level_12_Done", version, xmlDoc);

		}
		
		/// <summary>
		/// The true argument lets StreamReader detect a UTF-8 or UTF-16 byte-order mark from the
		/// first bytes and keep it out of the returned string. Without a mark, the bytes are
		/// decoded as UTF-8.
		/// </summary>
		public static string GetTextWithoutBOM(TextAsset textAsset)
		{
			var ms = new MemoryStream(textAsset.bytes);
			StreamReader sr = new StreamReader(ms, true);
			string tempString = sr.ReadToEnd();
			sr.Close();
			ms.Close();
			return tempString;
		}
		
		
		/// <summary>
		/// Returns the text of the first Version element anywhere in the document. If there is no
		/// such element, versionNode is null and reading Value throws.
		/// </summary>
		private static string GetVersionFromConfig(XmlDocument document)
		{
			XPathNavigator rootNav = document.CreateNavigator();
			rootNav.MoveToRoot();
			
			XPathNavigator versionNode = rootNav.SelectSingleNode("//Version");
			XPathItem item = versionNode;
			
			if(item.Value != null)
				return  item.Value;
			else
				return "No Valid Version";
		}
		

		
		/// <summary>
		/// Copies all mapped id strings into a new array, including any "null" placeholders. The
		/// order follows Hashtable enumeration, which is not guaranteed to match the insertion
		/// order in the constructor.
		/// </summary>
		public static string[] allProductAvailableIdentifier()
		{
			string[] allAchievementIdentifierArray = null;
			
			if(_mappingTable != null)
			{
				allAchievementIdentifierArray = new string[_mappingTable.Count];
				_mappingTable.Values.CopyTo(allAchievementIdentifierArray, 0);
			}
			
			return allAchievementIdentifierArray;
		}
		
		
		/// <summary>
		/// An enum value that the constructor did not insert, such as Unspecified, is absent from
		/// the table. The Hashtable indexer then yields null, not the empty default.
		/// </summary>
		public static string stringIdentifierFromAchievementIdentifier(AchievementIdentifier theAchievementIdentifier)
		{
			string stringIdentifier = "";
			
			if(_mappingTable != null)
			{
				stringIdentifier = (string) _mappingTable[theAchievementIdentifier];
			}
			return stringIdentifier;
		}
		
		/// <summary>
		/// Reverse lookup using an ordinal, case-sensitive comparison over every entry. The loop
		/// does not stop at a match, so when several enum values share one id string (for example
		/// several "null" placeholders), the last one enumerated wins. If nothing matches, it
		/// returns Unspecified.
		/// </summary>
		public static AchievementIdentifier identifierFromProductKey(string productIdentifierToSearch)
		{
			AchievementIdentifier theProdctKeyEnum = AchievementIdentifier.Unspecified;
			foreach(DictionaryEntry entry in _mappingTable)
			{
				int key = (int)entry.Key;
				string productIdentifierString = (string) entry.Value;
				
				if(string.Equals(productIdentifierString, productIdentifierToSearch, System.StringComparison.Ordinal))
				{
					theProdctKeyEnum = (AchievementIdentifier)key;
				}
			}
			return theProdctKeyEnum;
		}
	
	}

}
