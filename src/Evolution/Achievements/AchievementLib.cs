/*
 * Tracks achievement completion either through Unity's Social platform or through PlayerPrefs ints
 * keyed "IH_ACHIEVEMENT_" plus an id. The AchievementManager singleton caches the platform's
 * achievement list in m_achievementsArray, which the lookups and reports share. A progress batch
 * goes in through AddAchievementsProgress, is stored in m_achievementsToReportList, and is
 * consumed one entry per call by the recursive ReportAchievementsProgress.
 * AchievementIdentifierDataMapper turns enum values into platform id strings. Awake must have run
 * before Instance is used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace Evolution.Achievements{
	/// <summary>
	/// Plain property bag for one achievement's title, description, points and flags. Hidden starts
	/// as true, and the other fields take their type defaults.
	/// </summary>
	internal class Achievement
	{
		private bool _hidden=true;
		private bool _achieved;
		private string _titel;
		private string _description;
		private short _points;
		public string Titel{get{ return _titel;}set{_titel=value;}}
		public bool Hidden{get{ return _hidden;}set{_hidden=value;}}
		public string Description{get{ return _description;}set{_description=value;}}
		public short Points{get{ return _points;}set{_points=value;}}
		public bool Achieved{get{ return _achieved;}set{_achieved=value;}}
	}

	public class AchievementManager : MonoBehaviour
	{		
		/// <summary>
		/// Set by Awake, so it is null until the first instance has awoken.
		/// </summary>
		public static AchievementManager Instance { get; private set;}
		
		/// <summary>
		/// Each constructed instance subscribes to LevelLeft. The handler it attaches has an empty
		/// body.
		/// </summary>
		public AchievementManager()
		{
			EvoApplication.LevelLeft += HandleLevelLeft;
		}
		
		private static bool m_loadAchievementsUI = false;
		private static bool m_loadLeaderboardsUI = false;
		
		/// <summary>
		/// A second instance throws here before touching Instance, which leaves the first as the
		/// singleton. The reward pairs are built before Instance is published, and
		/// DontDestroyOnLoad keeps the object across scene loads.
		/// </summary>
		private void Awake()
		{
			if(Instance != null)
				throw new InvalidOperationException("AchievementManager is a singletone-class");
			
			// A list rather than a dictionary, so insertion order is kept and one achievement
			// could list several rewards.
			this.achievemetToRewardMap = new List<KeyValuePair<AchievementIdentifier,string>>();
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_2_Bison, "item_child_warshirt"));
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_5_Waterhose, "item_child_chestprotect"));
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_7_Done, "item_child_quiver"));
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_8_Done, "item_child_wolfskin"));
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_11_Fast, "item_child_shild"));
			
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_3_Done, "char_child_pants_b"));
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_6_Done, "char_child_pinny_b"));
			achievemetToRewardMap.Add(new KeyValuePair<AchievementIdentifier, string>(AchievementIdentifier.Level_10_Fast, "char_child_shoes_b"));

			Instance = this;
			GameObject.DontDestroyOnLoad(this.gameObject);
		}
		
		public bool isGameCenterAvailable()
		{
			return false;
		}
		
		/// <summary>
		/// On success it starts the asynchronous achievement load and turns off the Game Center
		/// default completion banner. On failure it only writes a log line.
		/// </summary>
		public void ProcessAuthentication (bool success) {
			if (success) {
				IHDebug.Instance.Log("AchievementManager: Authentication successful.",DebugClass.MISC);
				LoadAchievements();
				UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(false);	
			} else {
				IHDebug.Instance.Log("AchievementManager: Failed to authenticate",DebugClass.MISC);
			}
		}
		
		/// <summary>
		/// Cache of the last platform achievement list, read by IsAchievementComplete and
		/// GetAchievement. It is cleared at the start of each load or report so that stale entries
		/// are not matched.
		/// </summary>
		public UnityEngine.SocialPlatforms.IAchievement[] m_achievementsArray;
		
		private void LoadAchievements()
		{
			UnityEngine.Social.LoadAchievements(ProcessLoadedAchievements);
		}
		
		/// <summary>
		/// Callback for Social.LoadAchievements. An empty result leaves the cache null, so later
		/// lookups treat every achievement as unknown.
		/// </summary>
		private void ProcessLoadedAchievements(UnityEngine.SocialPlatforms.IAchievement[] achievements) 
		{
			if (m_achievementsArray != null)
			{
				m_achievementsArray = null;
			}
			if (achievements.Length > 0)
			{
				IHDebug.Instance.Log(achievements.Length + " achievements loaded.",DebugClass.MISC);
				
				m_achievementsArray = achievements;
			}
			else
				IHDebug.Instance.Log("No achievements found",DebugClass.MISC);
		}
		
		
		
		/// <summary>
		/// For authenticated players, it checks the cached platform list by the mapped id string
		/// and the completed flag. Otherwise, completion is the PlayerPrefs int at
		/// "IH_ACHIEVEMENT_" plus the enum name, e.g. IH_ACHIEVEMENT_Level_3_Done, and it counts
		/// only when it equals 1. This is the same key that the unauthenticated branch of
		/// ReportAchievementsProgress writes.
		/// </summary>
		public bool IsAchievementComplete(AchievementIdentifier identifier)
		{
			string id = AchievementIdentifierDataMapper.stringIdentifierFromAchievementIdentifier(identifier);
			
			if(IsUserAuthenticated())
			{
				if (m_achievementsArray != null)
				{
					foreach (var achievement in m_achievementsArray)
					{			
						if (achievement.id == id)
						{
							if (achievement.completed)
								return true;
						}
					}
				}
			}
			//if User isnt Logged in use PlayerPrefs
			else if(PlayerPrefs.GetInt("IH_ACHIEVEMENT_" + identifier.ToString(),0) == 1 )
			{
				IHDebug.Instance.Log("IH_ACHIEVEMENT_" + identifier.ToString() + " GET",DebugClass.MISC);
				return true;
			}
			return false;
		}

		public void ShowAchievementUI()
		{
		}
		
		/// <summary>
		/// Returns false as written, which sends IsAchievementComplete, AddAchievementsProgress and
		/// ReportAchievementsProgress into their PlayerPrefs branches.
		/// </summary>
		public bool IsUserAuthenticated()
		{
			return false;
		}
		
		public List<KeyValuePair<AchievementIdentifier, string>> achievemetToRewardMap;
		
		/// <summary>
		/// Queue consumed by index in ReportAchievementsProgress. Each AddAchievementsProgress call
		/// replaces it wholesale.
		/// </summary>
		private List<KeyValuePair<string, double>> m_achievementsToReportList;

		/// <summary>
		/// Converts enum keys to strings and starts reporting at index 0. The authenticated branch
		/// uses the platform ids from AchievementIdentifierDataMapper. The other branch uses the
		/// enum names, so its PlayerPrefs keys match the ones IsAchievementComplete reads.
		/// </summary>
		public void AddAchievementsProgress(List<KeyValuePair<AchievementIdentifier, double>> achievementsList)
		{
			if (IsUserAuthenticated())
			{
				List<KeyValuePair<string, double>> list = new List<KeyValuePair<string, double>>();
				foreach (KeyValuePair<AchievementIdentifier, double> pair in achievementsList)
				{
					Debug.Log("Adding AChievmetn to report list: " + AchievementIdentifierDataMapper.stringIdentifierFromAchievementIdentifier(pair.Key));
					list.Add(new KeyValuePair<string, double>(AchievementIdentifierDataMapper.stringIdentifierFromAchievementIdentifier(pair.Key), pair.Value));
				}
				this.m_achievementsToReportList = list;
				this.ReportAchievementsProgress(0);
			}
			else
			{
				List<KeyValuePair<string, double>> list2 = new List<KeyValuePair<string, double>>();
				
				// This guard is needed because ReportAchievementsProgress reads element index
				// without a bounds check, so an empty list would throw there.
				if (achievementsList.Count > 0)
				{
					foreach (KeyValuePair<AchievementIdentifier, double> pair in achievementsList)
					{
						Debug.Log("Adding AChievmetn to report list: " + pair.Key.ToString());
						list2.Add(new KeyValuePair<string, double>(pair.Key.ToString(), pair.Value));
					}
					this.m_achievementsToReportList = list2;
					this.ReportAchievementsProgress(0);
				}
				
			}
		}
		
		/// <summary>
		/// Handles one entry and then recurses with index + 1 until it reaches the end of the list,
		/// so index must be within m_achievementsToReportList. Without authentication, the double
		/// value is ignored and every entry is marked complete: reporting Level_1_Done with 10
		/// still sets IH_ACHIEVEMENT_Level_1_Done to 1. The recursion depth equals the list length.
		/// </summary>
		public void ReportAchievementsProgress(int index)
		{
			if (m_achievementsArray != null)
			{
				m_achievementsArray = null;
			}
			
			
			if (IsUserAuthenticated())
			{				
				// Reloads the platform achievements for every entry. The next recursion happens
				// inside this callback, so each entry waits for the previous load to finish.
				UnityEngine.Social.LoadAchievements(delegate(UnityEngine.SocialPlatforms.IAchievement[] achievements) {
					m_achievementsArray = achievements;
					
					KeyValuePair<string, double> currentAchievementToReport = m_achievementsToReportList[index];
					string achievementID = currentAchievementToReport.Key;
					double percent = currentAchievementToReport.Value;
					
					UnityEngine.SocialPlatforms.IAchievement currentAchievement = GetAchievement(achievementID);
					if(currentAchievement != null)
					{
						// The reported value is a delta added to the stored progress. For example,
						// 40 stored plus 60 reported gives 100, which also sets the PlayerPrefs
						// flag under the platform id.
						percent += currentAchievement.percentCompleted;
						if(percent >= 100)
						{
							PlayerPrefs.SetInt("IH_ACHIEVEMENT_" + achievementID, 1);
							Debug.Log("ACHIEVEMENTPROGRESS REPORTED IHACHIEVEMENT_"+achievementID);
							IHDebug.Instance.Log("ACHIEVEMENTPROGRESS REPORTED IHACHIEVEMENT_"+achievementID,DebugClass.MISC);
						}
					}
					
					// The next entry does not wait for this report's result, and only a successful
					// result is logged.
					UnityEngine.Social.ReportProgress(achievementID, percent, delegate (bool success) {
						if(success)
						{
							IHDebug.Instance.Log(success ? "Reported progress successfully" : "Failed to report progress",DebugClass.MISC);
							IHDebug.Instance.Log(achievementID.ToString(),DebugClass.MISC);
							Debug.Log(success ? "Reported progress successfully" : "Failed to report progress");
						}
					});
					
					index++;
					if (index < this.m_achievementsToReportList.Count)
					{
						ReportAchievementsProgress(index);
					}
				});
			}
			else
			{
				
				Debug.Log("Index: " + index + " Count: " + m_achievementsToReportList.Count);
				KeyValuePair<string, double> currentAchievementToReport = m_achievementsToReportList[index];
				string achievementID = currentAchievementToReport.Key;
				Debug.Log("AchuievementID:" + achievementID);
				
				
				string achievementString = "IH_ACHIEVEMENT_" + achievementID;
				
				Debug.Log("String to Save= " + achievementID);
				
				PlayerPrefs.SetInt(achievementString, 1);
				Debug.Log("ACHIEVEMENTPROGRESS REPORTED IHACHIEVEMENT_"+achievementID);
				IHDebug.Instance.Log("ACHIEVEMENTPROGRESS REPORTED IHACHIEVEMENT_"+achievementID,DebugClass.MISC);
				
				index++;
				if (index < this.m_achievementsToReportList.Count)
				{
					ReportAchievementsProgress(index);
				}
			}
		}
		

		/// <summary>
		/// Linear search of the cache by exact id. Returns null when the cache is null or has no
		/// such id.
		/// </summary>
		private UnityEngine.SocialPlatforms.IAchievement GetAchievement(string achievementID)
		{
			if (m_achievementsArray != null)
			{
				foreach (var achievement in m_achievementsArray)
				{			
					if (achievement.id == achievementID)
					{
						return achievement;
					}
				}
			}
			return null;		
		}
		
		
		private void HandleLevelLeft()
		{
		}
		
		
	}
}
