using System;
using System.Collections.Generic;
using System.Linq;
using Evolution.IndianHunter;
using Evolution.IndianHunter.Character;
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.Character.NPC.AI;
using Evolution.IndianHunter.Character.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The animals and people of the story levels, loaded as the level buttons load a level.</summary>
	public class AnimalTests
	{
		static PlayerRideCharacter Load(Level level)
		{
			Booted.Ensure();
			Application.platform = RuntimePlatform.WindowsPlayer;
			REFACTOR_LEGACY_TODO.CombatMode = false;
			UnityEngine.Random.seed = 1;
			StateManager.LoadLevel(level);
			EngineHost.Step(3);
			var player = (PlayerRideCharacter)UnityEngine.Object.FindObjectOfType(typeof(PlayerRideCharacter));
			Assert.Equal(level, StateManager.LevelStates.Level);
			return player;
		}

		/// <summary>Puts the child at a distance ahead of the object (on the ground), facing it.</summary>
		static void InFrontOf(CharacterBase player, GameObject of, float distance)
		{
			Vector3 at = of.transform.position + of.transform.forward * distance;
			player.transform.position = new Vector3(at.x, 0.05f, at.z);
			player.transform.rotation = Quaternion.LookRotation(-of.transform.forward);
		}

		static float Flat(Vector3 a, Vector3 b)
		{
			a.y = b.y = 0;
			return Vector3.Distance(a, b);
		}

		[Fact]
		public void Job1_TheHerdWandersTogetherFleesFromTheChildItSeesAndTheGrizzlyFollowsAndStrikes()
		{
			var player = Load(Level.Level_02);
			var herd = Enumerable.Range(1, 4).Select(i => GameObject.Find("anml_bison_" + i)).ToArray();
			var board = BehaviourTreeAI.groupBoardDictionary["Level02Bisons"];

			// Far off, the child goes unnoticed: one of the herd picks the next waypoint and all walk there.
			player.transform.position = new Vector3(-80f, 0.05f, -80f);
			Assert.True(Booted.Until(() => board.shouldMove, 10));
			BisonWaypoint goal = board.NextGroupBisonWaypoint;
			Assert.True(Booted.Until(() => herd.All(b => Flat(b.transform.position, goal.transform.position) < 6f), 40),
				string.Join(" ", herd.Select(b => b.transform.position)) + " to " + goal.transform.position);
			Assert.False(board.shouldFlee);

			// The child steps up in front of a bison: it sees him and the whole herd runs off to a far waypoint.
			InFrontOf(player, herd[0], 8f);
			Assert.True(Booted.Until(() => board.shouldFlee, 3));
			Assert.Equal(player.gameObject, board.lastNoticedFoe);
			BisonWaypoint refuge = board.NextGroupBisonWaypoint;
			Assert.NotEqual(goal, refuge);
			player.transform.position = new Vector3(-80f, 0.05f, -80f);
			Assert.True(Booted.Until(() => herd.All(b => Flat(b.transform.position, refuge.transform.position) < 6f), 40),
				string.Join(" ", herd.Select(b => b.transform.position)) + " to " + refuge.transform.position);

			// The grizzly of level 3 follows the child it notices and strikes him.
			player = Load(Level.Level_03);
			var grizzly = GameObject.Find("anml_grizzly");
			int hits = 0;
			Action hit = () => hits++;
			player.PlayerHit += hit;
			InFrontOf(player, grizzly, 10f);
			Vector3 from = grizzly.transform.position;
			Assert.True(Booted.Until(() => hits > 0, 20), "grizzly at " + grizzly.transform.position + ", child at " + player.transform.position);
			Assert.True(Flat(grizzly.transform.position, player.transform.position) < 3f);
			Assert.True(Flat(from, grizzly.transform.position) > 5f);
			player.PlayerHit -= hit;
		}
	}
}
