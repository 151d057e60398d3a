/*
 * Checks that the scenery scripts turn, scroll and move their objects over three seconds of engine
 * time, and that LevelStatesWrapper.Points gives the sum of its four point fields unless a
 * non-negative value has been set.
 */
using Evolution.IndianHunter.Types;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SceneryTests : EngineTest
	{
		[Fact]
		public void SceneryScriptsTurnAndMoveTheirObjects()
		{
			var spinner = new GameObject("spinner", typeof(rotate_y)).transform;
			var roller = new GameObject("roller", typeof(rotate_this)).transform;
			var water = new GameObject("water", typeof(MeshRenderer), typeof(UVScroller));
			var butterfly = new GameObject("butterfly", typeof(butterfly_fly)).transform;
			var weed = new GameObject("weed", typeof(Rigidbody), typeof(random_force_tumbleweed));
			// With gravity off, any change in the weed's position comes from its script's force
			// and not from falling.
			weed.GetComponent<Rigidbody>().useGravity = false;

			EngineHost.Wait(3f);

			// 90 degrees after 3 seconds is 30 degrees a second about y. The roller's 30 degrees
			// about z is 10 a second.
			Assert.Equal(90f, spinner.eulerAngles.y, 1);
			Assert.Equal(30f, roller.eulerAngles.z, 1);
			var offset = water.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
			// The expected offset is worked out from Time.time at the moment of the check, not
			// from the 3 seconds waited.
			Assert.Equal(Time.time * 0.1f / 10f, offset.x, 4);
			Assert.NotEqual(Vector3.zero, butterfly.position);
			Assert.NotEqual(Vector3.zero, weed.transform.position);
			Assert.Equal(1, butterfly.GetComponent<butterfly_fly>().sec);
		}

		[Fact]
		public void LevelPointsAreTheSumUnlessSet()
		{
			var states = new LevelStatesWrapper { FeatherPoints = 10, MiscPoints = 20, HuntPoints = 30, TrackPoints = 5 };
			Assert.Equal(65, states.Points);

			states.Points = 7;
			Assert.Equal(7, states.Points);

			// A negative value returns Points to the sum: 10 + 20 + 30 + 5 = 65.
			states.Points = -1;
			Assert.Equal(65, states.Points);
		}
	}
}
