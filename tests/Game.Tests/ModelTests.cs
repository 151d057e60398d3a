/*
 * Unit tests for the framework's plain model, run without a scene. They cover handlers on named
 * action channels, one-shot sending of actions, server messages round-tripped through JSON and
 * their derived keys, symmetric team relationships, projectile ballistics, and character sheet
 * slots holding items and abilities. Tests that add handlers to the shared
 * EvoApplication.ActionChannels remove them in finally blocks, so later tests never see them.
 * Sheet() builds the two-slot sheet the slot tests share, and TestItem sets the usage and
 * attachability that slots check.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.Components.Character;
using Evolution.Components.Character.Abilities;
using Evolution.IndianHunter.Types;
using Evolution.Messages;
using Evolution.Serialization;
using Evolution.World;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The plain model of the Evolution framework: action channels, messages, teams, ballistics, sheet and abilities.</summary>
	public class ModelTests
	{
		[Fact]
		public void ActionReachesOnlyTheHandlersOfItsChannel()
		{
			var seen = new List<string>();
			Action<ActionData> onA = d => seen.Add("A " + d.Name + " " + d.State + " " + d.Tag);
			Action<ActionData> onB = d => seen.Add("B " + d.Name);
			// Both handlers sit in the static channel registry; the finally below removes them
			// even if Send throws.
			EvoApplication.ActionChannels["TEST_A"].Add(onA);
			EvoApplication.ActionChannels["TEST_B"].Add(onB);
			try
			{
				// Only TEST_A is sent, so the TEST_B handler must stay silent; the name, state and
				// tag given here reach the handler unchanged.
				new ActionData(this, "shot", ActionState.Start, 3).Send("TEST_A");
			}
			finally
			{
				EvoApplication.ActionChannels["TEST_A"].Remove(onA);
				EvoApplication.ActionChannels["TEST_B"].Remove(onB);
			}

			Assert.Equal(new[] { "A shot Start 3" }, seen);
		}

		[Fact]
		public void AnActionIsSentOnceAndByDefaultToDEFAULT()
		{
			var seen = new List<ActionData>();
			Action<ActionData> handler = seen.Add;
			EvoApplication.ActionChannels[ActionChannels.DEFAULT].Add(handler);
			try
			{
				var data = new ActionData(this, "ping");
				// Send without a channel goes to DEFAULT.
				data.Send();
				// A second Send of the same data throws, even to another channel, and the handler
				// is not called again.
				Assert.Throws<InvalidOperationException>(() => data.Send(ActionChannels.MISC));
			}
			finally
			{
				EvoApplication.ActionChannels[ActionChannels.DEFAULT].Remove(handler);
			}

			var sent = Assert.Single(seen);
			// The two-argument constructor leaves State as Started and Tag null.
			Assert.Equal(ActionState.Started, sent.State);
			Assert.Null(sent.Tag);
		}

		[Fact]
		public void ChallengeMessageFromTheServerGivesItsKeys()
		{
			var sent = new Message
			{
				Id = 7, TextKey = "IH_CHALLENGE_WON", Type = MessageType.CombatText,
				Params = new Dictionary<string, string> { { "OpponentName", "Wolf" }, { "HasChallenged", "true" } },
			};

			// The message goes through a serialize and deserialize round trip as an array, the
			// shape in which the server sends it.
			var received = (Message[])EvoJsonSerializer.Deserialize(EvoJsonSerializer.Serialize(new[] { sent }), typeof(Message[]));

			var message = Assert.Single(received);
			Assert.Equal(7, message.Id);
			Assert.Equal(MessageType.CombatText, message.Type);
			Assert.Equal("Wolf", message.Params["OpponentName"]);
			// TitleKey is derived as TextKey plus "_TITLE", and AbstractKey comes from the
			// HasChallenged parameter "true".
			Assert.Equal("IH_CHALLENGE_WON_TITLE", message.TitleKey);
			Assert.Equal("IH_HAS_CHALLENGED", message.AbstractKey);
		}

		[Fact]
		public void AbstractKeyFollowsHasChallenged()
		{
			Func<Dictionary<string, string>, string> key = p => new Message { Params = p }.AbstractKey;

			// "False" still counts as a boolean; a value like "yes" gives an empty key, and a
			// missing parameter gives null.
			Assert.Equal("IH_WAS_CHALLENGED", key(new Dictionary<string, string> { { "HasChallenged", "False" } }));
			Assert.Equal("", key(new Dictionary<string, string> { { "HasChallenged", "yes" } }));
			Assert.Null(key(new Dictionary<string, string>()));
		}

		[Fact]
		public void TeamRelationshipsAreSymmetricAndChecked()
		{
			var player = new Team("TEAM_TEST_PLAYER");
			var deers = new Team("TEAM_TEST_DEERS");
			// Two teams with no set relationship are Neutral to each other.
			Assert.Equal(TeamRelationship.Neutral, player[deers]);

			player[deers] = TeamRelationship.Enemy;
			// An undefined enum value throws and leaves the Enemy set above unchanged on both
			// sides.
			Assert.Throws<ArgumentOutOfRangeException>(() => deers[player] = (TeamRelationship)7);

			Assert.Equal(TeamRelationship.Enemy, deers[player]);
			Assert.Equal(TeamRelationship.Enemy, player[deers]);
		}

		[Fact]
		public void ProjectileLaunchedAtATargetLandsOnIt()
		{
			var from = new Vector3(1, 2, 3);
			var to = new Vector3(21, -1, -12);
			// The velocity is chosen so that the projectile reaches the target after 1.5 s.
			var velocity = PhysicsHelper.FindInitialVelocity(from, to, 1.5f);

			AssertNear(to, PhysicsHelper.FindPositionAtTime(1.5f, from, velocity));
			AssertNear(to, PhysicsHelper.FindPositionAtTimeWithForce(1.5f, from, velocity, Vector3.zero, Quaternion.identity));
			// A constant force (0,0,1) adds force times time squared: 1 × 1.5² = 2.25 on z.
			AssertNear(to + new Vector3(0, 0, 2.25f),
				PhysicsHelper.FindPositionAtTimeWithForce(1.5f, from, velocity, new Vector3(0, 0, 1), Quaternion.identity));
			// A NaN time gives the zero vector instead of a NaN position.
			Assert.Equal(Vector3.zero, PhysicsHelper.FindPositionAtTime(float.NaN, from, velocity));
		}

		static void AssertNear(Vector3 expected, Vector3 actual)
		{
			// Float ballistics are compared by distance within 0.001 rather than exactly.
			Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
		}

		class TestItem : ItemInfo
		{
			public TestItem(string name, UsageType usage, bool attachable = true) : base(1)
			{
				Name = name;
				UsageType = usage;
				IsAttachable = attachable;
			}
		}

		/// <summary>
		/// HAND takes weapons only; BELT takes misc items or weapons.
		/// </summary>
		static CharacterSheet Sheet()
		{
			return new CharacterSheet(new CharacterSheetInfo(0, new[]
			{
				new CharacterSheetSlotInfo(1) { Name = "HAND", SlotUsage = UsageType.Weapon },
				new CharacterSheetSlotInfo(2) { Name = "BELT", SlotUsage = UsageType.Misc | UsageType.Weapon },
			}), null);
		}

		[Fact]
		public void ItemsGoIntoTheFirstFreeSlotThatAcceptsThem()
		{
			var sheet = Sheet();
			var changed = new List<string>();
			sheet.SlotChanged += s => changed.Add(s.Info.Name + "=" + s.Item);

			// The bow goes to HAND and the spear to the next free slot, BELT; the knife finds no
			// free slot.
			Assert.True(sheet.AttachItem(new TestItem("bow", UsageType.Weapon)));
			Assert.True(sheet.AttachItem(new TestItem("spear", UsageType.Weapon)));
			Assert.False(sheet.AttachItem(new TestItem("knife", UsageType.Weapon)));
			// An explicit slot still checks usage, but it replaces an occupied slot's item, as the
			// axe does.
			Assert.False(sheet.AttachItem(new TestItem("potion", UsageType.Misc), sheet["HAND"]));
			Assert.True(sheet.AttachItem(new TestItem("axe", UsageType.Weapon), sheet["HAND"]));

			Assert.Equal(new[] { "HAND=bow", "BELT=spear", "HAND=axe" }, changed);
		}

		[Fact]
		public void ASlotRejectsWhatItDoesNotAccept()
		{
			var hand = Sheet()["HAND"];
			var bow = new TestItem("bow", UsageType.Weapon);
			hand.Item = bow;
			int changes = 0;
			hand.Changed += s => changes++;

			// Wrong usage or a non-attachable item throws, and the slot keeps the bow.
			Assert.Throws<CharacterSheetException>(() => hand.Item = new TestItem("potion", UsageType.Misc));
			Assert.Throws<CharacterSheetException>(() => hand.Item = new TestItem("rock", UsageType.Weapon, false));
			// Setting the item already held raises no Changed; clearing the slot raises it once.
			hand.Item = bow;
			Assert.Same(bow, hand.Item);
			Assert.Equal(0, changes);

			hand.Item = null;
			Assert.Null(hand.Item);
			Assert.Equal(1, changes);
		}

		[Fact]
		public void AbilitiesLiveInTheirSheetSlotAsAbilityManagerKeepsThem()
		{
			var sheet = new CharacterSheet(new CharacterSheetInfo(0, new[]
			{
				new CharacterSheetSlotInfo(1) { Name = "ABILITIES", SlotUsage = UsageType.Ability },
			}), null);
			var slot = sheet["ABILITIES"];
			// The abilities object is itself an item and lives in an Ability slot.
			sheet.AttachItem(new CharacterAbilities(13666u), slot);
			var abilities = slot.Item as CharacterAbilities;
			var id = UpgradeIdentifier.UpgradeIndianRunAbility;

			Assert.False(abilities.ContainsAbility(id));
			// ContainsAbility and GetAbility read this list directly, so an added entry is found
			// at once.
			abilities.Abilities.Add(new CharacterAbilityInfo((uint)id, id));

			Assert.True(abilities.ContainsAbility(id));
			Assert.Equal(id, abilities.GetAbility(id).IAPIdentifier);
			Assert.Null(abilities.GetAbility(UpgradeIdentifier.UpgradeIndianSneakAbility));
		}
	}
}
