/*
 * Acts as a single MonoBehaviour gateway between the game and a JSON web service. Every request is
 * an HTTP GET built by ConsumeWebService or ConsumeWebServiceWithPass, carrying the method name
 * and URL-escaped JSON in the query string, and the raw response string goes to a callback. Most
 * callbacks parse a WSResponse envelope, cut its data member out with getDataStringFromJson,
 * deserialize it into one of the nested data classes, and hand the result to a private delegate
 * exposed as an event, to a caller's callback, or to shared managers such as ResourceManager and
 * StateManager. A successful login or registration stores the session id, name, clan and the
 * server-to-local clock offset, then LoadPlayerData resets the managers and queues the batch of
 * loading requests. Credentials and attached equipment persist in PlayerPrefs so AuthenticateUser
 * can log in again at startup, and Logout wipes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;

using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Types;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.World.Items;
using Evolution.IndianHunter.GUI;

using Evolution.Web;
using Evolution.Serialization;
using Evolution.IndianHunter.Preloader;
using Evolution.Equipment;


namespace Evolution.IndianHunter.Web
{
	public class IHWebserviceManager: MonoBehaviour
	{
		/// <summary>
		/// Base address that both request builders and RequestNewPassword put in front of the query
		/// string; every parameter, including the method name, follows as ?key=value pairs.
		/// </summary>
		private const string ServiceUrl = "https://service.example/nativeamerican_ws/";

		private const float Timeout = 5f;

		/// <summary>
		/// Assigned from the constructor, so whichever instance Unity constructs last is the one
		/// other code reaches; nothing here stops a second instance from replacing the first.
		/// </summary>
		public static IHWebserviceManager Instance { get; private set; }
		/// <summary>
		/// Set only by the login handler, from the string Feathers field of LoginData; a value that
		/// fails int.TryParse leaves it at 0.
		/// </summary>
		public int Feathers { get; private set; }

		/// <summary>
		/// Sent as SessionId on every request; it stays "-1" until a successful login or
		/// registration replaces it with the server's SessionId.
		/// </summary>
		private string _sessionID = "-1";
		private string _userId = "-1";
		/// <summary>
		/// Replaced by the Name from LoginData after login or registration; ResetUserData sends
		/// whatever value it holds at that moment.
		/// </summary>
		private string _userName = "-1";
		public string UserName{get{return _userName;}}

		/// <summary>
		/// Hold the login id and the hashed password of the current attempt, so the login and
		/// register handlers can write them to PlayerPrefs once the server answers OK;
		/// ConsumeWebService also sends _mail as PlayerId.
		/// </summary>
		private string _mail;
		private string _password;

		public bool IsOfflineMode;

		private bool _isAuthenticated;

		private IHWebserviceManager()
		{
			// Publishes this object as the shared instance as soon as Unity constructs it, before
			// Awake runs.
			Instance = this;
		}

		public List<string> AttachedEquipmentItems = new List<string>();
		public EquipmentInventory Inventory = new EquipmentInventory();
		#region GETTER AND SETTER

		/// <summary>
		/// Reads 1 while the key has never been written, and the setter saves PlayerPrefs at once;
		/// Logout's DeleteAll brings it back to 1.
		/// </summary>
		static public int IsFirstStart { get{return PlayerPrefs.GetInt ("IsFirstStart", 1);} set{PlayerPrefs.SetInt("IsFirstStart", value); PlayerPrefs.Save();}}

		/// <summary>
		/// Both flags are stored as 0 or 1 and read as true only for exactly 1; each setter saves
		/// PlayerPrefs immediately so the choice survives a crash.
		/// </summary>
		public bool DontShowAgainAuthViaGamecenter { get{return PlayerPrefs.GetInt("DontShowAgainAuthViaGamecenter", 0) == 1;} set{PlayerPrefs.SetInt("DontShowAgainAuthViaGamecenter", value ? 1 : 0); PlayerPrefs.Save();} }
		public bool DontShowAgainShouldMigrate { get{return PlayerPrefs.GetInt("DontShowAgainShouldMigrate", 0) == 1;} set{PlayerPrefs.SetInt("DontShowAgainShouldMigrate", value ? 1 : 0); PlayerPrefs.Save();} }

		/// <summary>
		/// Local Unix time shifted by TimeDif, the offset measured at login, giving an estimate of
		/// the server clock: with the server at 1000 and the device at 990, TimeDif is 10, so a
		/// later local 1050 reads as 1060. It is used for message timestamps and shield countdowns.
		/// </summary>
		public int NormalizedTime
		{
			get
			{
				return ResourceManager.Instance.GetUnixTime() + TimeDif;
			}
		}
		#endregion

		/// <summary>
		/// When true, Awake overwrites EditorUserID with SystemInfo.deviceUniqueIdentifier, so the
		/// inspector value only counts when this is switched off.
		/// </summary>
		public bool UseDeviceIDToAuthenticateEditorUser = true;

		public string EditorUserID = "1";

		public string EditorUserName = "EditorUser";

	


		#region CAPACITY DATA

		/// <summary>
		/// Raised once per GetCapacity response that carries non-null capacity data; LoadPlayerData
		/// requests three levels, so subscribers may be called up to three times per load.
		/// </summary>
		private Action<LevelID, LevelCapacity> _capacityLoaded;

		/// <summary>
		/// Shape of the data member in a GetCapacity response: the level the capacity belongs to
		/// and its LevelCapacity.
		/// </summary>
		[Serializable]
		public class CapacityData
		{
			public LevelID Level;

			public LevelCapacity Capacity;
		}

		public event Action<LevelID, LevelCapacity> CapacitiesLoaded
		{
			add{ _capacityLoaded += value; } 
			remove{ _capacityLoaded -= value;}
		}


		/// <summary>
		/// Uses ProcessJsonRespsonse, which does not check the status code, so any response whose
		/// data part parses with a non-null Capacity reaches subscribers.
		/// </summary>
		void ProcessCapacity(string json)
		{
			CapacityData data = ProcessJsonRespsonse<CapacityData>(json);
			if (data != null && data.Capacity != null && _capacityLoaded != null) _capacityLoaded(data.Level, data.Capacity);
		}


		#endregion

		// using this as a flag
		private bool mapLoaded = false;
		private bool dataLoaded = false;
		/// <summary>
		/// Polls every 0.1 seconds until both mapLoaded (set by the StateManager.LoadMap callback)
		/// and dataLoaded (set by the last request LoadPlayerData queues) are true, then switches
		/// the UI to the map. LoadPlayerData must reset both flags before starting it, or a
		/// previous load would end it at once.
		/// </summary>
		IEnumerator CheckMapLoaded()
		{
			while(!mapLoaded || !dataLoaded)
			{
				yield return new WaitForSeconds(.1f);

			}
			StateManager.ActiveUI = UIState.Map;
		}

		#region CHALLENGE ADD/REMOVE

		private Action<List<ChallengeUserData>> _challengersLoaded;
		public event Action<List<ChallengeUserData>> ChallengersLoaded
		{
			add
			{
				_challengersLoaded += value;
			}
			remove
			{
				_challengersLoaded -= value;
			}
		}

		private Action<ChallengeData> _challengeDone;
		public event Action<ChallengeData> ChallengeDone
		{
			add{ _challengeDone += value; } 
			remove{_challengeDone -= value;}
		}


		/// <summary>
		/// Asks the server for the rival list of one level; the level enters the JSON through its
		/// enum name. Subscribers to ChallengersLoaded get the list only when the status is OK and
		/// rivalList is present.
		/// </summary>
		public void GetOpponents(LevelID level)
		{
			ConsumeWebService("GetRivalList", "{\"LevelID\":\"" + level + "\"}", 
				delegate(string jsonString) 
				{
					if(_challengersLoaded != null)
					{

						// GetResponseObjectFromJson returns null for a non-OK status and throws
						// InvalidCastException when an OK response has no parsable data, so only
						// the success case reaches the null check.
						ChallengeUserDataResponse responseDataList = GetResponseObjectFromJson<ChallengeUserDataResponse>(jsonString) as ChallengeUserDataResponse;

						if(responseDataList != null && responseDataList.rivalList != null)
						{
							_challengersLoaded(responseDataList.rivalList);
						} 
					}
					else 
					{
						Debug.Log("IHWEBSERVICEMANAGER: ChallengersLoaded has no subscribers! Add event handler.");
					}
				}
			);

		}

		/// <summary>
		/// Same GetRivalList call with no level. A TIMEOUT or empty reply switches the UI to the
		/// connection-error screen, and the string is then still passed on to the parser below.
		/// </summary>
		public void TryGetChallengers()
		{
			ConsumeWebService("GetRivalList", "", 
				delegate(string jsonString) 
				{		
					if(jsonString == "TIMEOUT")
					{
						IHDebug.Instance.Log("Connection Timed Out",DebugClass.ERROR);
						StateManager.ActiveUI = UIState.ConnectionError;
					}
					else if(jsonString == "")
					{
						IHDebug.Instance.Log("Connection Error - Trying Again",DebugClass.ERROR);
						StateManager.ActiveUI = UIState.ConnectionError;
					}
				
					if(_challengersLoaded != null)
					{
						ChallengeUserDataResponse responseDataList = GetResponseObjectFromJson<ChallengeUserDataResponse>(jsonString) as ChallengeUserDataResponse;
						
						if(responseDataList != null && responseDataList.rivalList != null)
						{

							_challengersLoaded(responseDataList.rivalList);
						} 
					}
					else 
					{
						Debug.Log("ChallengersLoaded has no subscribers!");
					}
				}
			);
		}


		/// <summary>
		/// Challenges an opponent on a level, optionally with one extra skill name. With
		/// useDummyData the server is skipped and a locally generated result goes through the same
		/// ChallengeDone event; otherwise the server's ChallengeData is forwarded.
		/// </summary>
		public void ChallengeUser(LevelID level, ChallengeUserData opponent, string IHStat = "", bool useDummyData = false)
		{
			if(useDummyData)
			{
				// GenerateDummyData returns null if IHStat is not a valid ChallengeHelper.IHStat
				// name, since Enum.Parse throws inside its try block.
				ChallengeData data = GenerateDummyData(IHStat);

				Debug.Log("IHWebserviceManager::Challenges::ChallengeUser() - Data: " + data);

				if(_challengeDone != null)
				{
					_challengeDone(data);

					// The sign of Resultcounter picks the message text key: any positive value is
					// a win, zero a draw and negative a loss. The dummy data always uses 4, so the
					// dummy path always records IH_CHALLENGE_WON.
					int result = data.Resultcounter;


					// Builds an inbox entry describing the fight, timestamped with the
					// server-aligned NormalizedTime, and stores it remotely through InsertMessage.
					// Feathers and FeathersDelta both carry data.feathers.
					Evolution.Messages.Message message = new Evolution.Messages.Message()
					{
						Params = new Dictionary<string, string>()
						{
							{"OpponentName",opponent.name},
							{"OpponentClan", opponent.clan.ToString()},
							{"OpponentFeathers", opponent.feathers.ToString()},
							{"Feathers", data.feathers.ToString()},
							{"FeathersDelta", data.feathers.ToString()},
							{"HasChallenged","true" }
						},
						Read = false,
						Text = "",
						TimeStamp = NormalizedTime
					};


					if(result > 0)
						message.TextKey = "IH_CHALLENGE_WON";
					
					if(result == 0)
						message.TextKey = "IH_CHALLENGE_DRAW";

					if(result < 0)
						message.TextKey = "IH_CHALLENGE_LOST";

					InsertMessage(message);

					// Each resource key must be the exact name of a ResourceType member;
					// Enum.Parse throws ArgumentException for any other key, which stops the loop.
					foreach(KeyValuePair<string, int> pair in data.recources)
					{
						ResourceManager.Instance.AddResource((ResourceType)Enum.Parse(typeof(ResourceType), pair.Key), pair.Value);
					}
				}


				// Returning here keeps the dummy path from also sending the real request.
				return;
			}

			// The real request carries the level and skill as enum names or raw text, together
			// with the opponent's numeric id, all as JSON strings.
			ConsumeWebService("ChallengeUser", "{\"LevelID\":\"" + level + "\",\"UserID\":\"" + opponent.id + "\",\"IHSkill\":\"" + IHStat + "\"}", 
				delegate(string jsonString) 
				{
					if(_challengeDone != null)
					{
						// A non-OK status gives null here, and subscribers are then called with
						// null, so every ChallengeDone handler must accept a null argument.
						ChallengeData data = (ChallengeData)GetResponseObjectFromJson<ChallengeData>(jsonString);
						if(data != null)
						{
							_challengeDone(data);
						}
						else{
							_challengeDone(null);
							Debug.Log("ChallengeData was Null OMQ");
						}

					}
				}
			);
		}

		/// <summary>
		/// One rival as the server lists it: id is what ChallengeUser and TryChallengeUser send
		/// back, and attachedEquipment holds item ids.
		/// </summary>
		[Serializable]
		public class ChallengeUserData
		{
			public int id;
			public string name;
			public Clan clan;
			public string[] attachedEquipment;
			public int rank, feathers;

			public override string ToString()
			{
				return string.Format("Name: {0}, Clan: {1}, Rank: {2}, Feathers: {3}, ID: {4}", name, clan, rank, feathers, id);
			}
		}
		[Serializable]
		public class ChallengeUserDataResponse
		{
			public List<ChallengeUserData> rivalList;
		}

		/// <summary>
		/// Result of one challenge: the feathers value, the per-skill comparison, the outcome
		/// counter, resources by type name and the weapons involved.
		/// </summary>
		[Serializable]
		public class ChallengeData
		{
			public int feathers;
			public SkillData[] skillList;

			/// <summary>
			/// Only its sign matters to this class: greater than zero means a win (see Won), zero a
			/// draw and below zero a loss.
			/// </summary>
			public int Resultcounter;

			public Dictionary<string, int> recources;

			public bool Won
			{
				get
				{
					return Resultcounter > 0;
				}
			}

			public UserWeapons[] Items;

			public override string ToString()
			{
				return string.Format("Feathers: {0}, SkillList: {1}, Won: {2}, Resources: {3}", feathers, skillList, Won, recources.Count);
			}

		}

		[Serializable]
		public class UserWeapons
		{
			public string Type;

			public int Level;

			public int CraftingTime;
		}

		/// <summary>
		/// Builds an offline ChallengeData. Without IHStat, all five fixed stats get the player's
		/// value against a random rival value from 0 to 10, since Random.Range with ints excludes
		/// the upper bound. With IHStat, only the first four are filled, and slot 4 holds the given
		/// stat against a rival value of 0.
		/// </summary>
		private ChallengeData GenerateDummyData(string IHStat)
		{
			try
			{
			
				int length = 5;

				List<ChallengeHelper.IHStat> stats = new List<ChallengeHelper.IHStat>()
				{
					ChallengeHelper.IHStat.LevelOverallPoints,
					ChallengeHelper.IHStat.FoodCount,
					ChallengeHelper.IHStat.SkinCount,
					ChallengeHelper.IHStat.WoodCount,
					ChallengeHelper.IHStat.BonesCount
				};

				ChallengeHelper.IHStat? c = null;

				SkillData[] skillData = new SkillData[5];
				if(!string.IsNullOrEmpty(IHStat))
				{
					// For example, IHStat "FoodCount" gives random slots 0 to 3 for
					// LevelOverallPoints, FoodCount, SkinCount and WoodCount, then slot 4 for
					// FoodCount again, while BonesCount is dropped.
					length = 4;

					c = (ChallengeHelper.IHStat)Enum.Parse(typeof(ChallengeHelper.IHStat), IHStat);
				}

				for(int i = 0; i < length; i ++)
				{
					skillData[i] = (new SkillData()
					                {
						skill = stats[i],
						rival = UnityEngine.Random.Range(0, 11),
						my = ChallengeHelper.GetStatValue(stats[i])
					}
					               ); 
				}

				if(c != null)
				{
					// The array always has five slots, so this fills the one the shortened loop
					// left empty.
					skillData[4] = new SkillData()
					{
						skill = c.Value,
						rival = 0,
						my = ChallengeHelper.GetStatValue (c.Value)
					};
				}

				Dictionary<string, int> resources = new Dictionary<string, int>{{"Bone", 0},{"Food", 0}};

				UserWeapons[] items = new UserWeapons[]{
					new UserWeapons(){CraftingTime = 0, Level = 1, Type = "Bow"},
					new UserWeapons(){CraftingTime = 0, Level = 2, Type = "Tomahawk"},
					new UserWeapons(){CraftingTime = 0, Level = 0, Type = "Spear"},
				}; 

				return new ChallengeData()
				{
					feathers = 5,
					skillList = skillData,
					recources = resources,
					Resultcounter = 4,
					Items = items,
				};
				 
			}
			catch(Exception e)
			{
				// Any failure, mostly an unknown stat name, is logged and turned into a null
				// result for the caller.
				Debug.Log("Exception caught!: " + e);
				return null;
			}
		}

		/// <summary>
		/// Sends only RivalId, with no level or skill. Unlike ChallengeUser, a missing or non-OK
		/// result is logged and not forwarded, so ChallengeDone fires only with real data.
		/// </summary>
		public void TryChallengeUser(ChallengeUserData user)
		{
			ConsumeWebService("ChallengeUser", "{\"RivalId\":\"" + user.id + "\"}", 
				delegate(string jsonString) 
				{
					if(_challengeDone != null)
					{
						ChallengeData data = GetResponseObjectFromJson<ChallengeData>(jsonString) as ChallengeData;

						if(data != null)
						{
							_challengeDone(data);
						}
						else
						{
							Debug.Log("ChallengeData was Null OMQ");
						}
					}
					else
					{
						Debug.Log("Noones lisstening to ChallengeDone");
					}
				}
			);
		}

		#endregion



		/// <summary>
		/// One compared stat in a challenge: the player's own value in my and the opponent's in
		/// rival.
		/// </summary>
		[Serializable]
		public class SkillData
		{
			public ChallengeHelper.IHStat skill;
			public int my;
			public int rival;
		}


		#region RankingList

		[Serializable]
		public class RankingEntry
		{
			public string PlayerName;

			public int Rank;

			public int feathers;

			public int GamePlayer;

			public Clan Clan;
		}


		/// <summary>
		/// Fetches the top count players (10 by default) by feather rating and passes them to
		/// callBack. The callback runs only for an OK response whose data parses as an array, and
		/// it is invoked without a null check, so callers must supply one.
		/// </summary>
		public void GetRankingList(Action<RankingEntry[]> callBack, int count = 10)
		{
			ConsumeWebService("GetEloHighscore", "{\"userCount\":\"" + count + "\"}", 
			                  delegate(string jsonString) 
			                  {
					if(jsonString == "TIMEOUT")
					{
						IHDebug.Instance.Log("Connection Timed Out",DebugClass.ERROR);

					}
					else if(jsonString == "")
					{
						IHDebug.Instance.Log("Connection Error - Trying Again",DebugClass.ERROR);
					}


						// Timeout and empty replies are logged, but parsing still runs on them;
						// only a parsable envelope with status OK reaches the callback.
						WSResponse response = EvoJsonSerializer.Deserialize(jsonString, typeof(WSResponse)) as WSResponse;
						
						if(response != null)
						{
							
							if(response.code == StatusCode.OK)
							{
								// The data member is expected to be a bare JSON array of entries,
								// not an object wrapping one.
								RankingEntry[] responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(jsonString), typeof(IHWebserviceManager.RankingEntry[])) as IHWebserviceManager.RankingEntry[];
								
								if(responseData != null)
								{
									callBack(responseData);
								}
								else
								{
									Debug.Log("IHWebserviceManager : GetEloHighscore :  = null");
								}
							}

			                      }}
			                  
			                  );
		}

		#endregion



		#region Highscores
		private Action<HighscoreUserData[]> _highscoresRecieved;

		[Serializable]
		public class HighscoreUserData
		{
			public int Rank;

			public string Name;

			public int Feathers;

			public int PlayerID;

			public int OverallPoints;

			public LevelStateData LState;
		}

		/// <summary>
		/// Requests a level's highscore list for one point type, with userCount 10 by default; the
		/// OK result goes out through HighscoresRecieved by way of OnHighscoreUserDataRecieved.
		/// </summary>
		public void GetHighscoreUser(LevelID level, PointType type,  int userCount = 10)
		{


			ConsumeWebService("GetHighscoreUser", "{ \"LevelID\":\"" + level + "\", \"userCount\":\"" + userCount + "\" , \"PointType\":\"" + type + "\"}", 
			                  delegate(string jsonString) 
			                  {
					if(jsonString == "TIMEOUT")
					{
						IHDebug.Instance.Log("Connection Timed Out",DebugClass.ERROR);

					}
					else if(jsonString == "")
					{
						IHDebug.Instance.Log("Connection Error - Trying Again",DebugClass.ERROR);
					}

						WSResponse response = EvoJsonSerializer.Deserialize(jsonString, typeof(WSResponse)) as WSResponse;


						if(response != null)
						{
							if(response.code == StatusCode.OK)
							{
								HighscoreUserDataResponse highscoreUserDataResponse = EvoJsonSerializer.Deserialize(getDataStringFromJson(jsonString), typeof(IHWebserviceManager.HighscoreUserDataResponse)) as IHWebserviceManager.HighscoreUserDataResponse;

								if(highscoreUserDataResponse != null)
								{
									OnHighscoreUserDataRecieved(highscoreUserDataResponse);
								}
								else
								{
									Debug.Log("IHWebserviceManager : ProcessHighscoerUserData :  = null");
								}
							}

						}

					});
		}


		[Serializable]
		public class HighscoreUserDataResponse
		{
			public HighscoreUserData[] data;
		}

		/// <summary>
		/// Forwards only the array inside the wrapper, so subscribers never see
		/// HighscoreUserDataResponse itself.
		/// </summary>
		void OnHighscoreUserDataRecieved(HighscoreUserDataResponse highscoreUserDataResponse)
		{
			if(_highscoresRecieved != null)
			{
				_highscoresRecieved(highscoreUserDataResponse.data);
			}
		}

		/// <summary>
		/// Maps a feather count to a rank band whose lower bound belongs to the band: below 1199
		/// Gatherer, 1199 to 1498 Scout, 1499 to 1798 Hunter, 1799 to 2198 Warrior, 2199 to 2498
		/// MedicineMan, 2499 and above Chief. For example 1499 gives Hunter, while 1498 is still
		/// Scout.
		/// </summary>
		public Evolution.IndianHunter.Types.RankingClass GetRankingClassFromFeathers(int feathers)
		{
			if(feathers < 1199){
				return Evolution.IndianHunter.Types.RankingClass.Gatherer;
			}
			
			if(feathers >= 1199  && feathers < 1499)
			{
				return Evolution.IndianHunter.Types.RankingClass.Scout;
			}
			
			if(feathers >= 1499 && feathers < 1799)
			{
				return Evolution.IndianHunter.Types.RankingClass.Hunter;
			}
			
			if(feathers >= 1799 && feathers < 2199)
			{
				return Evolution.IndianHunter.Types.RankingClass.Warrior;
			}
			
			if(feathers >= 2199 && feathers < 2499)
			{
				return Evolution.IndianHunter.Types.RankingClass.MedicineMan;
			}
			
			if(feathers >= 2499)
			{
				return Evolution.IndianHunter.Types.RankingClass.Chief;
			}

			return RankingClass.Gatherer;
			
		}

	
		#endregion


		#region CRAFTING
	
		/// <summary>
		/// StartCrafting and FinishCrafting both report through this one event, so subscribers
		/// cannot tell which call produced a notification except from the status values.
		/// </summary>
		private Action<CraftingItem, CraftingStatus> _startedCrafting;
		
		public event Action<CraftingItem, CraftingStatus> StartedCrafting
		{
			add
			{
				_startedCrafting += value;
			}
			remove
			{
				_startedCrafting -= value;
			}
		}
		
		/// <summary>
		/// Registers a crafting job on the server; the item and status in the reply are resolved
		/// through CraftingManager and passed to StartedCrafting. A reply whose data does not parse
		/// raises the event with two nulls, and a non-OK status is not filtered out.
		/// </summary>
		public void StartCrafting(CraftingItemType type, CraftingStatus status)
		{
			try
			{

				// CraftingTime goes in as a bare JSON number while Type and Level are quoted
				// strings.
				ConsumeWebService("setcraftingitem", "{ \"Type\": \"" +type + "\", \"Level\":\"" + status.Level + "\", \"CraftingTime\":" + status.CraftingTime + "}", 
				                  delegate(string json) 
				{
						
						WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
						
						if(response != null)
						{

							Debug.Log(json);

							CraftingItemInfo responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(CraftingItemInfo)) as CraftingItemInfo;
							
							if(responseData != null)
							{
								
								if(_startedCrafting != null)
								{

									_startedCrafting(CraftingManager.Instance.GetItem(responseData.Type, responseData.Level), new CraftingStatus(responseData.Level, responseData.CraftingTime));
								}//StartedCrafting
							}
							else
							{

								if(_startedCrafting != null)
								{
									_startedCrafting(null, null);
								}
							}
						}
				});

			}catch(Exception e)
			{
				Debug.Log ("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e);
			}
		}



		/// <summary>
		/// Uses the same setcraftingitem method as StartCrafting but with CraftingTime fixed at 1,
		/// and reports the outcome through the same StartedCrafting event.
		/// </summary>
		public void FinishCrafting(CraftingItemType type, CraftingStatus status)
		{
			try
			{
				
				ConsumeWebService("setcraftingitem", "{ \"Type\": \"" +type + "\", \"Level\":\"" + status.Level + "\", \"CraftingTime\":1}", 
				                  delegate(string json) 
				{
					Debug.Log("Returning from finishcraftign");
					WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
					
					if(response != null)
					{
						Debug.Log("Returning from finishcraftign - Got Response");
						CraftingItemInfo responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(CraftingItemInfo)) as CraftingItemInfo;
						
						if(responseData != null)
						{
							Debug.Log("Info is not null");
							if(_startedCrafting != null)
							{
								Debug.Log("notifiy observers");
								_startedCrafting(CraftingManager.Instance.GetItem(responseData.Type, responseData.Level), new CraftingStatus(responseData.Level, responseData.CraftingTime));
							}//StartedCrafting
						}
						else
						{

							if(_startedCrafting != null)
							{
								_startedCrafting(null, null);
							}
						}
					}
				});
				
			}catch(Exception e)
			{
				Debug.Log ("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e);
			}
		}

		/// <summary>
		/// Hands the server's crafting states to CraftingManager only when at least one item came
		/// back, so an empty list leaves existing states untouched. Exceptions, such as a missing
		/// Items array, are caught and logged as a warning.
		/// </summary>
		private void ProcessCraftingItems(string json)
		{
			try
			{
				CraftingItemInfos responseData = ProcessJsonRespsonse<CraftingItemInfos>(json);
				
				if(responseData == null) return;
				
				if(responseData.Items.Length > 0)
				{

					CraftingManager.Instance.SetItemStatus(responseData.Items.ToList());
				}
			}
			catch(Exception e)
			{
				Debug.LogWarning("No Crafting Items Loaded!" + e);
			}
			
		}
		
		[Serializable]
		public class CraftingItemInfos
		{
			public CraftingItemInfo[] Items;
		}		
		[Serializable]
		public class CraftingItemInfo
		{
			public CraftingItemType Type;
			
			public int Level;
			
			public int CraftingTime;
		}
		
		#endregion


		#region EQUIPMENT 


		/// <summary>
		/// Replaces the inventory object instead of emptying it, so holders of the old
		/// EquipmentInventory reference keep the old contents.
		/// </summary>
		public void ClearInventory()
		{
			Inventory = new EquipmentInventory();
			AttachedEquipmentItems.Clear();
		}

		

		/// <summary>
		/// Takes the attached items from the slots, keeps them in memory and in PlayerPrefs under
		/// AttachedEquipment (read back by LoadLocalSavedAttachedEquipment), then sends them to the
		/// server.
		/// </summary>
		public void SaveAttachedEquipment(CharacterEquipmentSlots slots)
		{
			AttachedEquipmentItems = slots.AttachedItemsToArray(true);

			try
			{
				string jsonString = slots.AttachedItemsToJSON(true);
				
				PlayerPrefs.SetString("AttachedEquipment", jsonString);
				
				
				// The attached-items JSON is spliced in unquoted, so AttachedItemsToJSON must
				// produce a valid JSON value such as an array.
				ConsumeWebService("SetAttachedEquipment", "{ \"attached\":" + jsonString +"}", 
				                  delegate(string json) 
				                  {
						ProcessSave(json);
				}
				                  
				                  );
				
			}
			catch(Exception e)
			{
				Debug.Log ("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e);
			}
		}

		/// <summary>
		/// Returns false only when constructing EquipmentItem from the id throws; a server-side
		/// failure shows up only in the callback's raw response.
		/// </summary>
		public bool AddEquipmentToInventory(string itemID, Action<string> callback)
		{
			try
			{
				EquipmentItem item = new EquipmentItem(itemID);
				return AddEquipmentToInventory(item, callback);

			}
			catch(Exception e)
			{
				Debug.LogWarning("Can't create and add item to Invenotry with ID: " + itemID + " - Exception:\n" + e);
				return false;
			}
		}

		/// <summary>
		/// Returns true as soon as the request is queued, whatever the server later answers.
		/// </summary>
		public bool AddEquipmentToInventory(EquipmentItem item, Action<string> callback)
		{
			SaveAddedEquipmentToInventory(item, callback);

			return true;
		}

		public void SaveAddedEquipmentToInventory(EquipmentItem item, Action<string> callback)
		{
			string itemID = item.ID;
			try
			{

				// The JSON payload is the item id alone as a quoted string, not an object, and the
				// raw response goes straight to the caller's callback.
				ConsumeWebService("AddEquipmentToInventory", "\"" + itemID +"\"", callback);
			}
			catch(Exception e)
			{
				IHDebug.Instance.Log("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e,DebugClass.ERROR);
			}
		}

		public void UnlockEquipment(EquipmentItem item)
		{
			UnlockEquipment(item.ID, null);
		}

		public bool UnlockEquipment(string itemID, Action<string> callback)
		{
			try
			{
				// True means the request was handed to the connection; the server's verdict
				// arrives later through callback, which may be null as in the single-argument
				// overload.
				ConsumeWebService("UnlockEquipment", "\"" + itemID + "\"", callback);
				return true;
			}
			catch(Exception e)
			{
				IHDebug.Instance.Log("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e,DebugClass.ERROR);
				return false;
			}
		}


		/// <summary>
		/// Restores the attached-item ids saved by SaveAttachedEquipment, replacing the in-memory
		/// list only when the stored text deserializes to a string array.
		/// </summary>
		public void LoadLocalSavedAttachedEquipment()
		{
			string itemString = PlayerPrefs.GetString("AttachedEquipment");
			
			
			if(itemString != null)
			{
				string[] data = EvoJsonSerializer.Deserialize(itemString, typeof(string[])) as string[];
				
				if(data != null)
				{
					
					AttachedEquipmentItems = new List<string>(data);
					

				}
			}
		}



		private void ProcessSave(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
			}
		}

		[Serializable]
		public class EquipmentInventoryData
		{
			public string[] Inventory;
		}

		/// <summary>
		/// Like the attached and unlocked handlers below, this applies the server's list only when
		/// the envelope parses, the data parses and the status is OK; otherwise current state is
		/// left as is.
		/// </summary>
		private void ProcessEquipmentInventory(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				
				EquipmentInventoryData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(EquipmentInventoryData)) as EquipmentInventoryData;
				
				if(responseData != null && response.code == StatusCode.OK)
				{
					
					Inventory.SetInventoryList(responseData.Inventory);
				}
			}
		}

		[Serializable]
		public class AttachedEquipmentData
		{
			public string[] Attached;
		}

		private void ProcessAttachedEquipment(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				
				AttachedEquipmentData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(AttachedEquipmentData)) as AttachedEquipmentData;
				
				if(responseData != null && response.code == StatusCode.OK)
				{
					
					// Replaces the list object, so earlier references to AttachedEquipmentItems
					// keep the old contents.
					AttachedEquipmentItems = new List<string>(responseData.Attached);
				}
			}
		}
		[Serializable]
		public class UnlockedEquipmentData
		{
			public string[] Unlocked;
		}
		
		private void ProcessUnlockedEquipment(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				
				UnlockedEquipmentData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(UnlockedEquipmentData)) as UnlockedEquipmentData;
				
				if(responseData != null && response.code == StatusCode.OK)
				{
					
					Inventory.Unlocked = new List<string>(responseData.Unlocked);
				}
			}
		}

		#endregion

		#region ANIMAL CORPSES
		
		
		[Serializable]
		public class HarvestableData
		{
			public HarvestableInfo[] Harvestables;
		}			
		
		private Action<List<HarvestableInfo>> _harvestableDataLoaded;
		
		public event Action<List<HarvestableInfo>> HarvestableDataLoaded
		{
			add
			{
				_harvestableDataLoaded += value;
			}
			remove
			{
				_harvestableDataLoaded -= value;
			}
		}	
		
		
		private Action<HarvestableInfo> _collected;
		
		public event Action<HarvestableInfo> Collected
		{
			add
			{
				_collected += value;
			}
			remove
			{
				_collected -= value;
			}
		}


		private Action<HarvestableInfo> _startedHarvesting;
		
		public event Action<HarvestableInfo> StartedHarvesting
		{
			add
			{
				_startedHarvesting += value;
			}
			remove
			{
				_startedHarvesting -= value;
			}
		}	
			
		
		private Action<List<HarvestableInfo>> _animalCorpsesLoaded;

		public event Action<List<HarvestableInfo>> AnimalCorpsesLoaded
		{
			add
			{
				_animalCorpsesLoaded += value;
			}
			remove
			{
				_animalCorpsesLoaded -= value;
			}
		}

		private Action<HarvestableInfo> _animalCorpseAdded;
		
		public event Action<HarvestableInfo> AnimalCorpseAdded
		{
			add
			{
				_animalCorpseAdded += value;
			}
			remove
			{
				_animalCorpseAdded -= value;
			}
		}

		private Action<HarvestableInfo> _animalCorpseRemoved;

		public event Action<HarvestableInfo> AnimalCorpseRemoved
		{
			add
			{
				_animalCorpseRemoved += value;
			}
			remove
			{
				_animalCorpseRemoved -= value;
			}
		}


		private Action<HarvestableInfo> _harvestFailed;

		public event Action<HarvestableInfo> HarvestFailed
		{
			add
			{
				_harvestFailed += value;
			}
			remove
			{
				_harvestFailed -= value;
			}
		}
		

		
		/// <summary>
		/// Copies the corpse array into a list and raises AnimalCorpsesLoaded only for status OK;
		/// the data is parsed before the status is checked, so a non-OK reply is parsed and then
		/// dropped.
		/// </summary>
		private void ProcessAnimalCorpses(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				HarvestableData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(HarvestableData)) as HarvestableData;
				
				if(responseData != null)
				{

					Debug.Log(responseData);

					List<HarvestableInfo> harvestables = new List<HarvestableInfo>();
					
					foreach(HarvestableInfo harvestable in responseData.Harvestables)
					{
						harvestables.Add(harvestable);
					}

					if(response.code == StatusCode.OK)
					{
						if(_animalCorpsesLoaded != null)
						{
							_animalCorpsesLoaded(harvestables);
						}
					}
				}
			}
		}
		

		
		/// <summary>
		/// Sends the harvestable as serialized JSON to RemoveHarvestable; the reply goes to
		/// Collected even when its data part does not parse, in which case handlers get null.
		/// </summary>
		public void CollectHarvestable(HarvestableInfo info)
		{
			Debug.Log(""+"IHWebserviceMAnager: Started Collecting");



			string data  = EvoJsonSerializer.Serialize(info);

			ConsumeWebService("RemoveHarvestable", data,
			                  
			                  delegate(String json) 
			                  	{
									ProcessCollectData(json);
			                  	}
			                  );

		}
		private void ProcessCollectData(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;

			if(response != null)
			{
				ProcessError(response);
				
				HarvestableInfo responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(HarvestableInfo)) as HarvestableInfo;
			
				if( _collected != null)
				{
					_collected(responseData);
				}
				
			}
		}
		
		
		/// <summary>
		/// Registers a harvest with the server; ProcessHarvestableData then raises
		/// StartedHarvesting on OK or HarvestFailed on any other status.
		/// </summary>
		public void StartHarvesting(HarvestableInfo itemToHarvest)
		{
			Debug.Log(""+"IHWebserviceMAnager: Started Harvrsting");
			
			
			
			string data  = EvoJsonSerializer.Serialize(itemToHarvest);
			
			ConsumeWebService("AddHarvestable", data,
			                  
			                  delegate(String json) 
			                  {
								ProcessHarvestableData(json);
			                  }
			                  );
		}

		/// <summary>
		/// Sends the corpse to AddAnimalCorpse; ProcessAnimalCorpseData raises AnimalCorpseAdded
		/// whatever the status, possibly with null.
		/// </summary>
		public void AddAnimalCorpse(HarvestableInfo animalCorpse)
		{

			Debug.Log(""+"IHWebserviceMAnager: AddingAnimalCorpse");
			
			
			
			string data  = EvoJsonSerializer.Serialize(animalCorpse);



			
			ConsumeWebService("AddAnimalCorpse", data,
			                  
			                  delegate(String json) 
			                  {		
				ProcessAnimalCorpseData(json);}
			                  );
		

		}

		/// <summary>
		/// Sends the corpse to RemoveAnimalCorpse, and the reply raises AnimalCorpseRemoved
		/// whatever the status, possibly with null.
		/// </summary>
		public void RemoveAnimalCorpse(HarvestableInfo animalCorpse)
		{

			Debug.Log(""+"IHWebserviceMAnager: AddingAnimalCorpse");

			string data  = EvoJsonSerializer.Serialize(animalCorpse);
			
			ConsumeWebService("RemoveAnimalCorpse", data,
			                  
			                  delegate(String json) 
			                  {		
				ProcessRemoveAnimalCorpseData(json);}
			                  );
			
			
		}

		private void ProcessAnimalCorpseData(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				
				HarvestableInfo responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(HarvestableInfo)) as HarvestableInfo;
				

				if( _animalCorpseAdded != null)
				{
					_animalCorpseAdded(responseData);
				}
			}
		}

		/// <summary>
		/// The only single-item handler here that branches on the status: OK goes to
		/// StartedHarvesting and anything else to HarvestFailed, both with the parsed item, which
		/// may be null.
		/// </summary>
		private void ProcessHarvestableData(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				
				HarvestableInfo responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(HarvestableInfo)) as HarvestableInfo;


				if(response.code == StatusCode.OK)
				{
					if(_startedHarvesting != null)
					{
						_startedHarvesting(responseData);
					}
				}
				else
				{
					if(_harvestFailed != null) _harvestFailed(responseData);
				}
			}

		}

		
		/// <summary>
		/// Same copy-then-check flow as ProcessAnimalCorpses, feeding HarvestableDataLoaded;
		/// LoadPlayerData routes the GetHarvestables reply here.
		/// </summary>
		private void ProcessHarvestables(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				HarvestableData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(HarvestableData)) as HarvestableData;
				
				if(responseData != null)
				{
					
					List<HarvestableInfo> harvestables = new List<HarvestableInfo>();
					
					foreach(HarvestableInfo harvestable in responseData.Harvestables)
					{
						harvestables.Add(harvestable);
					}
					
					if(response.code == StatusCode.OK)
					{
						if(_harvestableDataLoaded != null)
						{
							_harvestableDataLoaded(harvestables);
						}
					}
				}
			}
		}
		
		private void ProcessRemoveAnimalCorpseData(string json)
		{

			
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				
				HarvestableInfo responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(HarvestableInfo)) as HarvestableInfo;
				

				if( _animalCorpseRemoved != null)
				{
					_animalCorpseRemoved(responseData);
				}
				
			}
		}

		#endregion



		/// <summary>
		/// Per-level scores as ProcessHighscoreData reads them; only LevelID and BestlevelPoints
		/// are used there.
		/// </summary>
		[Serializable]
		public class LevelData       
		{
			public LevelID LevelID;
			public MissionState missionState;
			public int BestlevelPoints;
			public int FeatherPoints;
			public int HuntPoints;
			public int MiscPoints;
			public int TimerPoints;
			public int TrackPoints;
		}
		
		[Serializable]
		public class HighscoreUserDataWS
		{
			public LevelData[] LevelData;
		}




		#region HIGHSCORES

		public event Action<HighscoreUserData[]> HighscoresRecieved
		{
			add{ _highscoresRecieved += value; } 
			remove{_highscoresRecieved -= value;}
		}

		private Action<LevelStateResponse> _levelDataReceived;

		public event Action<LevelStateResponse> LevelDataReceivedHandler
		{
			add{ _levelDataReceived += value; } 
			remove{ _levelDataReceived -= value;}
		}
		
		private Action<HighscoreUserDataWS> _GotHighscoreData;
		public event Action<HighscoreUserDataWS> GotHighscoreData
		{
			add{ _GotHighscoreData += value; } 
			remove{ _GotHighscoreData -= value;}
		}

		/// <summary>
		/// Processes the highscore data.
		/// </summary>
		/// <param name="json">Json.</param>
		public void ProcessHighscoreData(String json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
				
				HighscoreUserDataWS responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(HighscoreUserDataWS)) as HighscoreUserDataWS;
				
				if(responseData != null)
				{

					foreach(LevelData data in responseData.LevelData)
					{
						// Overwrites any cached best score for the level, so the server value
						// always replaces the local one.
						StateManager.Highscores[data.LevelID] = data.BestlevelPoints;
					}
				}
			}
		}

		/// <summary>
		/// Stores a level's mission state on the server with no response handler. Without data,
		/// only LevelID and missionState are set and every point field goes out as 0.
		/// </summary>
		public void InsertMissionData(LevelID level, MissionState state, IHWebserviceManager.LevelStateData data = null)
		{
			if(data == null)
				data = new LevelStateData{LevelID = level,missionState = state};

			string dataString = EvoJsonSerializer.Serialize(data);

			ConsumeWebService("SetLevelState", dataString);

		}

		/// <summary>
		/// Fetches the server's stored scores for one level and raises LevelDataReceivedHandler for
		/// an OK reply whose data parses.
		/// </summary>
		public void GetLevelState(LevelID level)
		{
			
			ConsumeWebService("GetLevelState", "{\"LevelID\":\"" + level + "\"}", 
			                  delegate(string jsonString) 
			                  {
				if(jsonString == "TIMEOUT")
					{
						IHDebug.Instance.Log("Connection Timed Out",DebugClass.ERROR);

					}
					else if(jsonString == "")
					{
						IHDebug.Instance.Log("Connection Error - Trying Again",DebugClass.ERROR);
					}
					
					WSResponse response = EvoJsonSerializer.Deserialize(jsonString, typeof(WSResponse)) as WSResponse;
					
					if(response != null)
					{
						if(response.code == StatusCode.OK)
						{
							
							LevelStateResponse responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(jsonString), typeof(LevelStateResponse)) as LevelStateResponse;
							
							if(responseData != null)
							{
								OnLevelDataReceived(responseData);
							}
							else
							{
								Debug.Log("IHWebserviceManager : LevelStateResponse :  = null");
							}
						}
						
					}
					
				});
		}

		private void OnLevelDataReceived(LevelStateResponse data)
		{
			if(_levelDataReceived != null)
			{
				_levelDataReceived(data);
			}
		}



		[Serializable]
		public class LevelStateData
		{
			public LevelID LevelID;
			public MissionState missionState;
			public int FeatherPoints; 
			public int HuntPoints;
			public int MiscPoints; 
			public int BestLevelPoints; 
			public int TimerPoints; 
			public int TrackPoints;
		}

		/// <summary>
		/// Reply shape of GetLevelState; its field set differs from LevelStateData, which
		/// InsertMissionData sends.
		/// </summary>
		[Serializable]
		public class LevelStateResponse
		{
			public LevelID LevelID;
			public int BestRunPoints, FeatherPoints, HuntPoints, MiscPoints, OverallPoints, TimerPoints, TrackPoints;
		}


		#endregion

		#region MESSAGES

		[Serializable]
		public class MessageData
		{
			public Evolution.Messages.Message[] Messages;
		}
		private Action<Evolution.Messages.Message[]> _newMessagesRecieved;
		public event Action<Evolution.Messages.Message[]> NewMessagesRecieved
		{
			add {_newMessagesRecieved += value;}
			remove{_newMessagesRecieved -= value;}
		}

		private Action<Evolution.Messages.Message[]> _messagesRecieved;
		public event Action<Evolution.Messages.Message[]> MessagesRecieved
		{
			add {_messagesRecieved += value;}
			remove{_messagesRecieved -= value;}
		}

		/// <summary>
		/// Fetches the whole inbox and raises MessagesRecieved; TryGetNewMessages uses a separate
		/// server method and the separate NewMessagesRecieved event, so the two lists never mix.
		/// </summary>
		public void TryGetMessages()
		{
			ConsumeWebService("getallmessages", "{}", 
			                  delegate(string json) 
				{
					

					WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
					
					if(response != null)
					{
						ProcessError(response);
						
						MessageData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(MessageData)) as MessageData;

						if(responseData != null)
						{

							if(_messagesRecieved != null)
							{
								_messagesRecieved(responseData.Messages);
							}
						}
					}

				});
		}

		public void TryGetNewMessages()
		{
			ConsumeWebService("getnewmessages", "{}", 
			                  delegate(string json) 
				{

					WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
					
					if(response != null)
					{
						ProcessError(response);
						
						MessageData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(MessageData)) as MessageData;
						
						if(responseData != null)
						{
							if(_newMessagesRecieved != null)
							{
								_newMessagesRecieved(responseData.Messages);
							}

						}
					}
				});
		}
		
		/// <summary>
		/// Marks the Message as read with a given Id
		/// </summary>
		/// <param name="id">Identifier.</param>
		public void MarkMessageRead(int id, Action<bool> callBack)
		{
			// Sends the id as a quoted JSON string and queues the request without any response
			// handler.
			ConsumeWebService("MessageRead", "{\"Id\":\"" + id + "\"}" );
		}






		/// <summary>
		/// Serializes the whole message as the payload; the optional callback receives the raw
		/// response string.
		/// </summary>
		public void InsertMessage(Evolution.Messages.Message message, Action<string> callBack = null)
		{
			string data = EvoJsonSerializer.Serialize(message);


			UnityEngine.Debug.Log("Data: " + data);
			ConsumeWebService("InsertMessage", data, 
				delegate(string s) 
				{
					if(callBack != null) callBack(s);
				});

		}

		#endregion







		#region RESSOURCES


		#region DATA

		[Serializable]
		public class ResourceData
		{
			public ResourceType Type;
			
			public int Amount;
		}
		

		[Serializable]
		public class ResourcesData
		{
			public ResourceData[] Resources;
		}
		#endregion

		private Action<Dictionary<ResourceType, int>>  _resourcesLoaded;

		public event Action<Dictionary<ResourceType, int>> ResourcesLoaded
		{
			add
			{
				_resourcesLoaded += value;
			}
			remove
			{
				_resourcesLoaded -= value;
			}
		}

		/// <summary>
		/// Writes one resource amount to the server; the reply is ignored.
		/// </summary>
		public void SetRessource(ResourceType resource, int amount)
		{

			string methodName = "setresource";

			string data = EvoJsonSerializer.Serialize(new ResourceData{Amount = amount, Type = resource});

			

			ConsumeWebService(methodName, data, (str) => 
				                  {
				});
		}

		/// <summary>
		/// Builds a type-to-amount dictionary and raises ResourcesLoaded only for status OK. If the
		/// data part does not parse, subscribers still get an empty dictionary as long as the
		/// status is OK.
		/// </summary>
		private void ProcessResources(string json)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);
			
				Dictionary<ResourceType, int> resources = new Dictionary<ResourceType, int>();
				
				ResourcesData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(ResourcesData)) as ResourcesData;
				
				if(responseData != null)
				{
					foreach(ResourceData data in responseData.Resources)
					{
						// Dictionary.Add throws ArgumentException if the reply lists the same
						// resource type twice.
						resources.Add(data.Type, data.Amount);
					}
				}

				if(response.code == StatusCode.OK)
				{
					if(_resourcesLoaded != null)
					{
						this._resourcesLoaded(resources);
					}
				}
				

			}
		}

		public void LoadResources()
		{
			ConsumeWebService("getresources", "", ProcessResources);
		}

		#endregion


		#region MISC

		/// <summary>
		/// Stores a value under group and key. With writeover the value is spliced in raw and an
		/// override flag is added, so it must already be valid JSON; otherwise it is wrapped in
		/// quotes. For example, value 5 becomes "Value":5 with writeover and "Value": "5" without.
		/// </summary>
		public void StoreValue(string key, string value, string group = "MISC", bool writeover = false, System.Action<string> OnStored = null)
		{
			string input = "";

			if(writeover)
			{
				input = "{ \"Group\": \"" + group +"\", \"Key\":\"" + key + "\", \"Value\":" +
					value + ", \"override\":\"true\"}";
			}
			else
			{
				input = "{ \"Group\": \"" + group +"\", \"Key\":\"" + key + "\", \"Value\": \"" +
					value + "\"}";
			}



			ConsumeWebService("SetKeyValue", input, (json) => 
			                  	{
									if(OnStored != null) OnStored(json);
			                  	}
			                  );
			
		}

		/// <summary>
		/// Calls back only when the envelope and the data both parse; the status code is not
		/// checked, so a non-OK reply with parsable data still arrives.
		/// </summary>
		public void GetValue(string key, string group = "MISC", System.Action<KeyStorePair> callBack = null)
		{
			string input = "{ \"Group\": \"" + group +"\", \"Key\":\"" + key + "\"}";
			
			ConsumeWebService("GetKeyValue", input, 
			                  (json) =>
				{
					KeyStorePair response = ProcessJsonRespsonse<KeyStorePair>(json);
					
					if(response != null)
					{
						if(callBack != null)
						{
							callBack(response);
						}
					}
			                  }
			                  
			                  );
		}

		/// <summary>
		/// Returns every key/value pair of one group as a dictionary, under the same rule as
		/// GetValue: callback only when envelope and data parse.
		/// </summary>
		public void GetGroupValues(string group = "", System.Action<GroupResponse> callBack = null)
		{
			string input = "{ \"Group\": \"" + group +"\"}";

			ConsumeWebService("GetAllKeyValues", input, 
			                  (json) =>
				{
					GroupResponse response = ProcessJsonRespsonse<GroupResponse>(json);
					
					if(response != null)
					{
						if(callBack != null)
						{
							callBack(response);
						}
					}
			                  }
			
			                  );
		}
		
		
		/// <summary>
		/// Unlike StoreValue, the payload here is built by the serializer from a KeyStorePair, so
		/// the value is always sent as a JSON string.
		/// </summary>
		public void AddValue(string key, string value, string group = "MISC", System.Action<KeyStorePair> callBack = null)
		{
			string input = EvoJsonSerializer.Serialize( new KeyStorePair{Key = key, Group = group, Value = value});
			
			ConsumeWebService("AddKeyValue", input,
			                  (json) =>
				{
					KeyStorePair response = ProcessJsonRespsonse<KeyStorePair>(json);
					
					if(response != null)
					{
						if(callBack != null)
						{
							callBack(response);
						}
					}
			                  }
			                  
			                  );
		}

		/// <summary>
		/// Parameter order here is group first, then key, the reverse of the other key/value
		/// methods.
		/// </summary>
		public void RemoveKeyValue(string group, string key, System.Action<GroupKeyResponse> callBack = null)
		{
			string input = "{ \"Group\": \"" + group +"\", \"Key\":\"" + key + "\"}";
			
			ConsumeWebService("RemoveKeyValue", input, (json) => 
			                  {
					GroupKeyResponse response = ProcessJsonRespsonse<GroupKeyResponse>(json);
					
					if(response != null)
					{
						if(callBack != null)
						{
							callBack(response);
						}
					}
			});
		}

		[Serializable]
		public class KeyStorePair
		{
			public string Group;
			public string Key;
			public string Value;
		}


		
		[Serializable]
		public class GroupResponse
		{
			public string Group;
			public Dictionary<string, string> Pairs;
		}
		
		
		[Serializable]
		public class GroupKeyResponse
		{
			public string Group;
			public string Key;
		}

		#endregion

		#region SHIELD

		
		/// <summary>
		/// Seconds until the shield ends, measured on the server-aligned clock; it goes negative
		/// once the end has passed, and before any shield reply it is simply minus the current
		/// time.
		/// </summary>
		public int RemainingSeconds
		{
			get
			{
				return _endTimeStamp - NormalizedTime;
			}
		}

		public int EndTimeStamp
		{
			get
			{
				return _endTimeStamp;
			}
			private set
			{
				_endTimeStamp = value;
			}
		}

		[Serializable]
		public class ShieldData
		{
			/// <summary>
			/// Shield end as a Unix timestamp on the server's clock; AddShield and GetShield copy
			/// it into _endTimeStamp.
			/// </summary>
			public int Endzeit;
		}

		private int _endTimeStamp;
		
		/// <summary>
		/// Extends the shield by the given days; the server answers with the new end, which is
		/// stored before the optional callback receives it.
		/// </summary>
		public void AddShield(int days, Action<int> callBack)
		{
			ConsumeWebService("AddShield", "{\"Tage\":\"" + days + "\"}", 
			                  (json) => 
			                  	{
					WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
					
					if(response != null)
					{
						ProcessError(response);
						
						ShieldData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(ShieldData)) as ShieldData;
						
						if(responseData != null)
						{
							Action<int> cB = callBack;

							_endTimeStamp = responseData.Endzeit;

							if(cB != null)
							{
								cB(responseData.Endzeit);
							}
							
						}
					}
			                  }
			                  
			                  );
		}
		
		/// <summary>
		/// Refreshes the stored shield end from the server; LoadPlayerData calls it with a null
		/// callback just to fill _endTimeStamp.
		/// </summary>
		public void GetShield(System.Action<int> callBack)
		{

			ConsumeWebService("GetShield", "{}", 
				(json) => 
				{
					WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
					
					if(response != null)
					{
						ProcessError(response);
						
						ShieldData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(ShieldData)) as ShieldData;
						
						if(responseData != null)
						{

							Action<int> cB = callBack;
						
							_endTimeStamp = responseData.Endzeit;

							if(cB != null)
							{
								cB(responseData.Endzeit);
							}
						}
					}
				}
			                  
			);

		}

		#endregion
		#region AUTHENTICATION


		/// <summary>
		/// Compares against the password as this class holds it, which after Login, Register or
		/// AuthenticateUser is the salted hash, so the argument must be hashed with
		/// GetSaltedHashForPassword first.
		/// </summary>
		public bool IsCorrectPassword(string newPass)
		{
			return newPass == _password;
		}
		
		
		/// <summary>
		/// Data part of OK login and register replies: ClanId is cast directly to Clan, and
		/// Feathers arrives as a string that the login handler parses.
		/// </summary>
		[Serializable]
		public class LoginData
		{
			public int ClanId;
			public string Name;
			public string SessionId;
			public string Feathers;
		}
		
		public class RegisterData
		{
			public string ClanId;
			public string PlayerName;
		}


		/// <summary>
		/// Fetches the current player's LoginData and calls back when envelope and data parse,
		/// without checking the status.
		/// </summary>
		public void GetUserData(Action<LoginData> callback)
		{
			string methodname = "GetUserData";

			ConsumeWebService(methodname, "", (json) => 
			                  	{
					LoginData response = ProcessJsonRespsonse<LoginData>(json);
					
					if(response != null)
					{
						if(callback != null)
						{
							callback(response);
						}
					}
			});
		}

		/// <summary>
		/// Server time minus local Unix time, set from servertime in every parsed login or register
		/// reply; NormalizedTime adds it back.
		/// </summary>
		public int TimeDif;

		/// <summary>
		/// Sends the current player name with the new clan id and calls the callback after any
		/// reply, success or not.
		/// </summary>
		public void ResetUserData(int clanID, System.Action callback)
		{
			string input = "{\"PlayerName\":\""+_userName+"\", \"ClanId\":\"" + clanID + "\"}";

			ConsumeWebService("ResetUser", input, (json) => {if(callback != null) callback();});

		}

		/// <summary>
		/// Startup login with the id and hashed password saved after the last OK login or
		/// registration; after a first start or a Logout the fixed fallback strings are sent
		/// instead and the server decides the outcome.
		/// </summary>
		public void AuthenticateUser()
		{
				string username = PlayerPrefs.GetString("Username", "NOTLOGGEDIN");
				string password = PlayerPrefs.GetString("Password", "NOTAUTHENTICATED");
				
				ProcessAuthentification(username, password);
		}

		/// <summary>
		/// Hashes the clear password first, so the value sent and later saved is the same hash that
		/// AuthenticateUser replays.
		/// </summary>
		public void Login(string mail, string passClear)
		{
			ProcessAuthentification(mail, GetSaltedHashForPassword(passClear));
		}



		public bool LoggedIn{ get; set; }

		public Clan Clan;
		
		/// <summary>
		/// Must be called before Register, which sends this clan's numeric value.
		/// </summary>
		public void SelectClan(Clan clan)
		{
			Clan = clan;

			StateManager.ActiveUI = UIState.RegistrationMenu;
		}
		
		/// <summary>
		/// Keeps mail and hashed password in fields before sending, because ProcessRegisterUser
		/// saves them to PlayerPrefs when the server answers OK.
		/// </summary>
		public void Register(string username, string passClear, string mailAdress)
		{

			try
			{
				_mail = mailAdress;
				_password = GetSaltedHashForPassword(passClear);
				
				// Clan.ToString("D") writes the enum's numeric value, so ClanId goes out as a bare
				// number while PlayerName is quoted.
				ConsumeWebServiceWithPass("Register", "{ \"ClanId\":" + Clan.ToString("D") +"" + ",\"PlayerName\":\""+ username + "\"}",  (json)=> {ProcessRegisterUser(json); }, _password, mailAdress);
                
			} catch(Exception e)
			{
				IHDebug.Instance.Log("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e,DebugClass.ERROR);
			}
		}




		/// <summary>
		/// Stores the id and password in fields first so ProcessLoginHandle can persist them, then
		/// sends the login with the system language and a device description built from model, name
		/// and type.
		/// </summary>
		private void ProcessAuthentification(string mail, string password)
		{

			_mail = mail;
			_password = password;
		
					UnityEngine.Debug.Log("Processing Login");
			
					ConsumeWebServiceWithPass(
						"login", 
						"{\"PlayerId\":\"" + _mail + "\",\"Language\":\"" + Application.systemLanguage + "\", \"Device\":\"" + (SystemInfo.deviceModel + "_" + SystemInfo.deviceName + "_" + SystemInfo.deviceType) + "\"}", 
						 (json)=> {ProcessLoginHandle(json); }, password, mail)
					;


		}

		/// <summary>
		/// Works without a session: the escaped mail is the only parameter, jsonstring is empty and
		/// the raw reply goes to the callback.
		/// </summary>
		public void RequestNewPassword(string mail, System.Action<string> callBack)
		{
			string url = string.Format("{0}?method={1}&PlayerId={2}&jsonstring={3}", ServiceUrl, "SendNewPaswdLink", Uri.EscapeDataString(mail), "");
			
			calls ++;
			
			Debug.Log(url);
			
			_httpConnection.Get(new EvoHttpRequest(){Attempts = 5, CallBackAction = callBack, HaltOnError = true, Url = url});
		}

		/// <summary>
		/// Login reply handler: connection failures lead to the connection-error screen; otherwise
		/// the clock offset is always updated, an OK reply with data starts the session and the
		/// player load, and every other case reports through an ActionData event and returns to the
		/// login menu.
		/// </summary>
		private void ProcessLoginHandle(string jsonString)
		{
			UnityEngine.Debug.Log("In Login Handle..");


			// These two values are treated as connection failures rather than server replies, so
			// parsing is skipped.
			if(jsonString == "TIMEOUT")
			{
				IHDebug.Instance.Log("Connection Timed Out",DebugClass.ERROR);

				StateManager.ActiveUI = UIState.ConnectionError;

				return;
			}
			else if(jsonString == "")
			{
				IHDebug.Instance.Log("Connection Error - Trying Again",DebugClass.ERROR);
				StateManager.ActiveUI = UIState.ConnectionError;
				return;
			}



			WSResponse response = EvoJsonSerializer.Deserialize(jsonString, typeof(WSResponse)) as WSResponse;
		
			if(response != null)
			{

				
				// Measured on every parsed reply, not only on success, so NormalizedTime follows
				// the server clock even after a failed login.
				TimeDif = response.servertime - ResourceManager.Instance.GetUnixTime();
				
				switch(response.code)
				{
				
				//login handle:
				case StatusCode.OK:
					
					LoginData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(jsonString), typeof(LoginData)) as LoginData;
					
					if(responseData != null)
					{

						_sessionID = responseData.SessionId;

						Clan = (Clan)responseData.ClanId;

						_userName = responseData.Name;

						int feathers = 0;

						// A Feathers string that is not an integer leaves feathers at 0.
						int.TryParse(responseData.Feathers, out feathers);

						Feathers = feathers;
						
						


						// The password saved here is the hash, so a later AuthenticateUser can
						// send it unchanged.
						PlayerPrefs.SetString("Username", _mail); 

						

						PlayerPrefs.SetString("Password", _password);

						// Started before LoggedIn is set, so code reacting to the loading state
						// still sees LoggedIn as false.
						LoadPlayerData();

						LoggedIn = true;



					}
					else
					{

						Debug.Log(response.code + " Not handled in ProcessLoginHandle");

						// The same NameAlreadyTaken action is sent for OK-without-data,
						// NETWORKERROR and unknown codes, with the response attached so receivers
						// can inspect the code.
						new ActionData(this, "NameAlreadyTaken", ActionState.NONE, response).Send("DEFAULT");

						Debug.Log("IHWebserviceManager : ProcessLogin :  Couldnt Login => LoginData = null");


					}
					
					break;

				case StatusCode.NETWORKERROR:

					new ActionData(this, "NameAlreadyTaken", ActionState.NONE, response).Send("DEFAULT");

					StateManager.ActiveUI = UIState.LoginMenu;
					
					break;

				default:

					Debug.Log(response.code + " Not handled in ProcessLoginHandle");

					new ActionData(this, "NameAlreadyTaken", ActionState.NONE, response).Send("DEFAULT");

					StateManager.ActiveUI = UIState.LoginMenu;

					break;
					
				}
			}
		}
		


		#region Register

		/// <summary>
		/// Expects the new password already hashed. Only an OK reply updates the stored hash in
		/// memory and in PlayerPrefs; the callback gets SUCCESS or ERROR, and it is invoked
		/// unconditionally, so it must not be null.
		/// </summary>
		public void ChangePassword(string newPassHash, System.Action<string> callBack)
		{
			try
			{

				

				ConsumeWebService("ChangePaswd", "{ \"NewPasswd\": \"" + newPassHash + "\"}", delegate(string jsonString) 
				              {
						UnityEngine.Debug.Log("Terutning in ChangePSWD");
					if(jsonString == "TIMEOUT")
					{
						callBack("ERROR");
						IHDebug.Instance.Log("Connection Timed Out",DebugClass.ERROR);
						return;
						
					}
					else if(jsonString == "")
					{
						callBack("ERROR");
						IHDebug.Instance.Log("Connection Error - Trying Again",DebugClass.ERROR);
						return;
					}
					
					WSResponse response = EvoJsonSerializer.Deserialize(jsonString, typeof(WSResponse)) as WSResponse;
					
					if(response != null)
					{


						if(response.code == StatusCode.OK)
						{
							// Updating the field keeps IsCorrectPassword and the saved credential
							// in step with the server.
							_password = newPassHash;

							PlayerPrefs.SetString("Password", _password);

							callBack("SUCCESS");

							return;
						}
					
				}
					
					callBack("ERROR");

					return;
					
				}
				                  
				                  );

			}catch(Exception e)
			{
				callBack("ERROR");

				IHDebug.Instance.Log("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e,DebugClass.ERROR);
			}

		}

		/// <summary>
		/// Register reply handler: OK starts the session as the login handler does, except that
		/// Feathers stays unchanged; a taken name or an existing registration raises an ActionData
		/// event, and other codes return to the login menu.
		/// </summary>
		private void ProcessRegisterUser(string jsonString)
		{

			if(jsonString == "TIMEOUT")
			{
				new ActionData(this, "CONNECTIONERROR", ActionState.NONE, null).Send("DEFAULT");

				IHDebug.Instance.Log("Connection Timed Out",DebugClass.ERROR);
				StateManager.ActiveUI = UIState.RegistrationMenu;
			}
			else if(jsonString == "")
			{
				new ActionData(this, "CONNECTIONERROR", ActionState.NONE, null).Send("DEFAULT");
				IHDebug.Instance.Log("Connection Error - Trying Again",DebugClass.ERROR);
				StateManager.ActiveUI = UIState.RegistrationMenu;
			}
			


			WSResponse response = EvoJsonSerializer.Deserialize(jsonString, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
			
				// Same offset measurement as in the login handler, so registration also aligns
				// NormalizedTime.
				TimeDif = response.servertime - ResourceManager.Instance.GetUnixTime();
				
				switch(response.code)
				{
				
				case StatusCode.OK:
					
					LoginData responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(jsonString), typeof(LoginData)) as LoginData;
					
					if(responseData != null)
					{

						
						_sessionID = responseData.SessionId;
						Clan = (Clan)responseData.ClanId;
						_userName = responseData.Name;
						
						
						PlayerPrefs.SetString("Username", _mail); 

						PlayerPrefs.SetString("Password", _password);
						

						LoadPlayerData();


						LoggedIn = true;
						

						
					}
					else
					{
						Debug.Log("IHWebserviceManager : ProcessLogin :  Couldnt Login => LoginData = null");
					}
					
					break;
				case StatusCode.NameAlreadyTaken:

					Debug.LogWarning("Playername Already Taken");
					try
					{
						new ActionData(this, "NameAlreadyTaken", ActionState.NONE, null).Send("DEFAULT");
					}
					catch(Exception e)
					{
						IHDebug.Instance.Log("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e,DebugClass.ERROR);
					}
					break;
					
				case StatusCode.PlayerAlreadyRegistered:
				{

					// An existing registration sets _userId to the hashed device identifier.
					_userId = GetSaltedHashForUserId(SystemInfo.deviceUniqueIdentifier);

					try
					{
						new ActionData(this, "AlreadyRegistered", ActionState.NONE, null).Send("DEFAULT");
					}
					catch(Exception e)
					{
						IHDebug.Instance.Log("Caught Exception in WebServiceManager while calling the Service throug WWW: " + e,DebugClass.ERROR);
					}

					break;
				}
				default:
					
					IHDebug.Instance.Log(response.code + " Not handled in ProcessRegisterHandle",DebugClass.ERROR);
					
					StateManager.ActiveUI = UIState.LoginMenu;

					break;
					
				}
			}
		}
		#endregion

		#endregion

		#region SHA-Authentificatoin
	
		/// <summary>
		/// MD5 over the ASCII bytes of the id plus a fixed salt, returned as Base64, which for a
		/// 16-byte digest is always 24 characters.
		/// </summary>
		private string GetSaltedHashForUserId(string userId)
		{
			string salt = "USER_ID_SALT_PLACEHOLDER";
			
			string key =  userId + salt;
			
			ASCIIEncoding asciiEncoding = new ASCIIEncoding();
			
			byte[] keyData = asciiEncoding.GetBytes(key);
			
			MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
			keyData = md5Hasher.ComputeHash(asciiEncoding.GetBytes(key));
			
			key = System.Convert.ToBase64String(keyData);
			
			return key;
		}

		/// <summary>The password as the service and the prefs keep it: login, registration and the password change hash it here.</summary>
		public string GetSaltedHashForPassword(string passClear)
		{
			// Encoding.ASCII turns every character outside ASCII into '?', so passwords that
			// differ only in such characters give the same hash.
			byte[] hash = new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(passClear + "PASSWORD_HASH_SALT_PLACEHOLDER"));
			// Lowercase hex without separators, always 32 characters for MD5.
			return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
		}

		#endregion
		

		#region Logout




		/// <summary>
		/// Clears the login flag and every PlayerPref, including saved credentials, attached
		/// equipment and the first-start flag, then resets level states, stops message polling and
		/// shows the login menu.
		/// </summary>
		public void Logout()
		{
			LoggedIn = false;

			// With the credentials gone, AuthenticateUser at the next start falls back to its
			// default strings.
			PlayerPrefs.DeleteAll();

			PlayerPrefs.Save();


			StateManager.LevelSucceededStates.ResetLevelStates();
			
			IHMessageManager.Instance.StopPolling();

			StateManager.ActiveUI = UIState.LoginMenu;
		}


		#endregion

		#region HELPER
		
		/// <summary>
		/// Builds the GET URL from session id, escaped mail (empty when null), method name and
		/// escaped JSON, then queues it with 5 attempts and HaltOnError set. The method name is
		/// inserted unescaped, so it must be URL-safe.
		/// </summary>
		private  void ConsumeWebService(string MethodName, string Data, System.Action<string> callBack = null)
		{
			// Escaping keeps quotes, braces and spaces in the JSON from breaking the query string.
			Data = Uri.EscapeDataString(Data);
			
			string url = string.Format("{4}?SessionId={0}&PlayerId={1}&method={2}&jsonstring={3}", _sessionID, Uri.EscapeDataString(_mail ?? ""), MethodName, Data, ServiceUrl);

			calls ++;

			UnityEngine.Debug.Log(ServiceUrl + "?method=" + MethodName);
			
			// The callback receives the raw response string; several callers treat "TIMEOUT" and
			// an empty string as connection failures.
			_httpConnection.Get(new EvoHttpRequest(){Attempts = 5, CallBackAction = callBack, HaltOnError = true, Url = url});
		}

		/// <summary>
		/// Variant for login and registration that uses the mail given as an argument instead of
		/// _mail and adds the escaped password. Uri.EscapeDataString throws on null, so mail and
		/// password must not be null.
		/// </summary>
		private  void ConsumeWebServiceWithPass(string MethodName, string Data, System.Action<string> callBack = null, string password = "", string mail = "")
		{
			Data = Uri.EscapeDataString(Data);
			
			string url = string.Format("{4}?SessionId={0}&PlayerId={1}&method={2}&jsonstring={3}&Password={5}", _sessionID, Uri.EscapeDataString(mail), MethodName, Data, ServiceUrl, Uri.EscapeDataString(password));
			
			calls ++;
			
			UnityEngine.Debug.Log(ServiceUrl + "?method=" + MethodName);
			
			_httpConnection.Get(new EvoHttpRequest(){Attempts = 5, CallBackAction = callBack, HaltOnError = true, Url = url});
		}

		
		
		/// <summary>
		/// Counts requests built by both request builders and RequestNewPassword across all
		/// instances; nothing shown reads it.
		/// </summary>
		static private int calls = 0;
		/// <summary>
		/// Cuts the data value out of an envelope by text: it finds ,"data", skips those 8
		/// characters including the colon, and drops the last character, the envelope's closing
		/// brace. For example {"code":0,"data":{"x":1}} yields {"x":1}. It relies on data being the
		/// last member with no space after the colon, and Substring throws if the marker is
		/// missing.
		/// </summary>
		private string getDataStringFromJson(string json)
		{
			
			int dataIndex = json.IndexOf(",\"data\"");
			
			string dataString = json.Substring(dataIndex);
			
			// Eight characters covers the comma, the quoted word data and the colon.
			dataString = dataString.Substring(8);
			
			dataString = dataString.Remove(dataString.Length - 1);
			
			return dataString;
			
		}

		EvoHttpConnection _httpConnection;


		/// <summary>
		/// Sets up the HTTP component on this object, keeps the object across scene loads, queues
		/// the automatic login through the preloader, and restores attached equipment from
		/// PlayerPrefs.
		/// </summary>
		void Awake()
		{
			if(this.UseDeviceIDToAuthenticateEditorUser)
			{
				this.EditorUserID = SystemInfo.deviceUniqueIdentifier;
			}
			
			DontDestroyOnLoad(this);


			_httpConnection = gameObject.AddComponent<EvoHttpConnection>();

			// The connection checks for timeouts every 0.2 seconds and gives up after 4 seconds.
			_httpConnection.TimeOutUpdateTime = .2f;
			
			_httpConnection.Timeout = 4f;

			// Authentication is handed to the preloader instead of being called directly, so it
			// runs when the preloader decides.
			Preloader.Preloader.Invoke(new Action(AuthenticateUser));


			LoadLocalSavedAttachedEquipment();
			

		}
		
		#endregion




		/// <summary>
		/// Resets every manager and queues the full set of loading requests after a login or
		/// registration. The UI goes to Loading now and to the map only when CheckMapLoaded sees
		/// both the map-load callback and the final getresources reply.
		/// </summary>
		public void LoadPlayerData()
		{
			// Both flags must be false before the coroutine starts, otherwise a previous load
			// would let it switch to the map at once.
			mapLoaded = false;
			dataLoaded = false;

			Debug.Log("Loading Playerdata...");

			StartCoroutine(CheckMapLoaded());

			Debug.Log("Loading Started Map coroutine...");
			
			StateManager.LoadMap(() => mapLoaded = true);

			Debug.LogWarning("Settting UIState to loading");
			
			StateManager.ActiveUI = UIState.Loading;

			ResourceManager.Instance.Clear();
			CraftingManager.Instance.Clear();
			IHMessageManager.Instance.Clear();
			StateManager.TutorialManager.Clear();
			CharacterBase.GlobalInventory = new GlobalInventory();
			AttributeManager.Instance.Clear();

			LoadLocalSavedAttachedEquipment();


			// RESOURCES
			ConsumeWebService("getresources", "", ProcessResources);

			ConsumeWebService("GetHarvestables", "", ProcessHarvestables);


			ConsumeWebService("GetCorpses", "", ProcessAnimalCorpses);
			
			LevelID[] levels = new LevelID[]{LevelID.BASIC_TUTORIAL, LevelID.ADVANCED_TUTORIAL,LevelID.CHALLENGE_TUTORIAL};

			foreach(LevelID level in levels)
			{
				ConsumeWebService("GetCapacity", "{\"Level\":\"" + level + "\"}", ProcessCapacity);
			}

			// Emptied right before the inventory request so ProcessEquipmentInventory fills a
			// fresh inventory instead of adding to old data.
			ClearInventory();
			ConsumeWebService("GetEquipmentInventory", "{}", ProcessEquipmentInventory);

			ConsumeWebService("GetAttachedEquipment", "{}", ProcessAttachedEquipment);

			ConsumeWebService("GetUnlockedEquipment", "{}", ProcessUnlockedEquipment);

			ConsumeWebService("GetCraftingItems", "{}", ProcessCraftingItems);

			GetShield (null);

			CharacterBase.GlobalInventory.InitInventory();

			StateManager.LevelSucceededStates.LoadSavedStatesFromWebservice();


			ConsumableItem.Init();

			IHMessageManager.Instance.StartPolling();

			PlayerPrefKey.SyncWithOnlinePrefs();



			if(!StateManager.DeveloperViewEnabled && StateManager.TutorialsEnabled)
				StateManager.TutorialManager.StartTutorials();
			
			// Queued last, and its callback only marks the data as loaded and invalidates
			// attributes; the earlier getresources request already feeds ResourcesLoaded.
			ConsumeWebService("getresources", "", (s) => {UnityEngine.Debug.LogWarning("Returned to map here"); dataLoaded = true; 
				AttributeManager.Instance.Invalidate();
				});
			
		}
	




		#region PROCESS

		void ProcessError(WSResponse response)
		{
		}

		#endregion
				
		#region SERIALIZATION HELPER
		/// <summary>
		/// Parses the envelope and then the data part as T, returning null only when the envelope
		/// does not parse; the status code is not checked, so callers get whatever data a non-OK
		/// reply carries.
		/// </summary>
		private T ProcessJsonRespsonse<T>(string json) where T : class
		{
			WSResponse response = EvoJsonSerializer.Deserialize(json, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				ProcessError(response);

				T responseData = EvoJsonSerializer.Deserialize(getDataStringFromJson(json), typeof(T)) as T;

				return responseData;
				
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Stricter than ProcessJsonRespsonse: null for an unparsable envelope or any non-OK
		/// status, and an exception when an OK reply's data does not deserialize, which reaches the
		/// caller's callback uncaught.
		/// </summary>
		private object GetResponseObjectFromJson<T>(string jsonString)
		{
			WSResponse response = EvoJsonSerializer.Deserialize(jsonString, typeof(WSResponse)) as WSResponse;
			
			if(response != null)
			{
				if(response.code == StatusCode.OK)
				{
					T responseData = (T)EvoJsonSerializer.Deserialize(getDataStringFromJson(jsonString), typeof(T));
					
					if(responseData != null)
					{
						return responseData;
					}
					else
					{
						// Thrown instead of returning null, so callers cannot tell an OK reply
						// with empty data apart by checking for null.
						throw new InvalidCastException("FailOMQ");
					} 
				}
			}
			return null;
			
		}
	}
}
