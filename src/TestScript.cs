/*
 * When the fire flag is set, serializes the Level_01 quest info and writes it to the debug log
 * file. Also offers static JSON write and read helpers built on JsonFx with Vector and Quaternion
 * converters.
 */
using System;
using System.IO;
using System.Text;
using Evolution;
using Evolution.Components.Character.Quests;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Components;
using Evolution.IndianHunter.Types;
using Evolution.Serialization;
using Pathfinding;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;


public class TestScript : MonoBehaviour 
{
	public QuestInfo info;
	public bool fire;
	
	void Start () 
	{
	}
	
	void TestSerialize() {
		
		Debug.Log(EvoJsonSerializer.Serialize(QuestLibrary.GetItem(Level.Level_01)));
	}
	
	void Update()
	{
		if (fire) 
		{
			// The flag is cleared first, so each time it is set the dump happens once.
			fire = false;
			info = QuestLibrary.GetItem(Level.Level_01);
			
			IHDebug.Instance.LogToFile(EvoJsonSerializer.Serialize(info), DebugClass.Debug);
		}
	}
	
	public static string Serialize(object obj)
	{
		
		var builder = new StringBuilder();
		
		// The two converters let Unity vectors and rotations be written, and Deserialize registers
		// the same pair so that output can be read back.
		var settings = JsonDataWriter.CreateSettings(true);
		settings.AddTypeConverter(new VectorConverter());
		settings.AddTypeConverter(new QuaternionConverter());
		
		using ( TextWriter stringWriter = new StringWriter(builder) ) {
			var writer = new JsonWriter(stringWriter, settings);                    
			writer.Write(obj);                    
			return builder.ToString();
		}
	}
	
	
	public static object Deserialize (string json, Type t)
	{
		
		using ( TextReader textReader = new StringReader(json) ) {
			var settings = new JsonReaderSettings();
			settings.AddTypeConverter(new VectorConverter());
			settings.AddTypeConverter(new QuaternionConverter());
			
			var reader = new JsonReader(textReader, settings);
			return reader.Deserialize(t);
		}
	}	
}
