/*
 * Builds a sky dome through the host's level scenes, advances the engine clock and checks the sun,
 * moon, sky material, render settings, cloud layer, weather transitions and rain particles. Dome
 * applies the shared colour tones and cloud timing before an optional setup callback reaches the
 * weather manager, so a test's weather settings come last. Rain adds a main camera and an inactive
 * rain prefab, and All points every weather kind at that one prefab. The last test checks
 * FreezeTransform on two children of a moving parent.
 */
using System;
using System.Collections.Generic;
using Evolution.Weather;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WeatherTests : EngineTest
	{
		static Location Place(float latitude, float longitude, int utc)
		{
			// Every place shares day 172 of the year, so the expected sun elevations below depend
			// on it.
			return new Location { Latitude = latitude, Longitude = longitude, UTC = utc, DayNumberOfYear = 172 };
		}

		static DayNightCycleColor Tones(float v)
		{
			// Each phase gets its own colour from v (night blue, dawn or dusk red, day grey), and
			// each colour set gets its own v, so an asserted colour shows both which set and which
			// phase was applied.
			return new DayNightCycleColor { Night = new Color(0, 0, v), DawnDusk = new Color(v, 0, 0), Day = new Color(v, v, v) };
		}

		/// <summary>The sky dome as the level scenes build it, with what the inspector sets here.</summary>
		static DomeComponentManager Dome(Location place, float cycleMinutes, float hour, Action<WeatherManager> setup = null)
		{
			// setup runs after the shared values, so a test's weather settings are the last ones
			// written.
			return Host.LevelScenes.BuildSkydome(place, cycleMinutes, hour, dcm =>
			{
				var cycle = dcm.dayNightCycleManager;
				// The one-second cloud cross-fade sets the texture and transition values the cloud
				// test expects after 1.5 seconds.
				dcm.clouds.animationDuration = 1f;
				cycle.SkyColor = Tones(0.1f);
				cycle.HorizonColor = Tones(0.2f);
				cycle.AmbientColor = Tones(0.3f);
				cycle.AmbientColorPrecip = Tones(0.4f);
				cycle.FogColor = Tones(0.5f);
				cycle.FogColorPrecip = Tones(0.6f);
				if (setup != null) setup(dcm.weatherManager);
			});
		}

		/// <summary>A rain prefab: inactive, with its emitter, sound and lighting settings.</summary>
		static GameObject Rain()
		{
			// The MainCamera tag lets Camera.main find this camera; the weather tests expect rain
			// clones to be parented to it.
			new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			var rain = new GameObject("Rain");
			// The prefab stays inactive; the tests check that a separate clone is used and that it
			// is activated only partway through a transition.
			rain.SetActive(false);
			rain.AddComponent<ParticleSystem>();
			rain.AddComponent<AudioSource>();
			var wps = rain.AddComponent<WeatherParticleSystem>();
			wps.maxEmissionRate = 400f;
			wps.maxAudioVolume = 0.8f;
			wps.ambColor = Tones(0.7f);
			wps.fogColor = Tones(0.8f);
			wps.fogDensity = 0.01f;
			return rain;
		}

		static WeatherParticleSystems All(GameObject p)
		{
			// All eight kinds use the same prefab, so the rain object is the same whichever state
			// the climate picks.
			return new WeatherParticleSystems { LightRain = p, ModerateRain = p, HeavyRain = p, Thunderstorm = p, LightSnow = p, ModerateSnow = p, HeavySnow = p, Blizzard = p };
		}

		[Fact]
		public void DayNightCycleMovesTheSunAndLightsTheSky()
		{
			// A one-minute cycle starting at hour 0 maps 60 seconds to 24 hours, so each 30-second
			// wait advances the clock 12 hours.
			var dcm = Dome(Place(48, 15, 1), 1, 0);
			var cycle = dcm.dayNightCycleManager;
			var sky = dcm.GetComponent<Renderer>().material;
			var phases = new List<TimeOfDay>();
			cycle.OnTimeOfDayChanged += phases.Add;
			dcm.clouds.Parameters.Cover = 0.25f;

			EngineHost.Wait(30f);
			Assert.Equal(12f, cycle.CurrentTimeFloat, 1);
			// Noon at latitude 48 near the June solstice: 90 - 48 + 23.44 ≈ 65.4 degrees.
			Assert.InRange(dcm.sun.Elevation, 65f, 66f);
			Assert.True(dcm.sun.transform.localPosition.z < 0, "the noon sun stands in the south");
			Assert.Equal(cycle.SkyColor.Day, sky.GetColor("_skyColor"));
			Assert.Equal(cycle.AmbientColor.Day, RenderSettings.ambientLight);
			Assert.Equal(cycle.FogColor.Day, RenderSettings.fogColor);
			// The expected 0.75 equals 1 minus the 0.25 cloud cover set above; the moon check
			// later expects the same value.
			Assert.Equal(0.75f, dcm.sun.light.intensity, 3);
			Assert.Equal(new[] { TimeOfDay.DuskDawn, TimeOfDay.Day }, phases);

			EngineHost.Wait(30f);
			// At midnight the sun is lowest: 48 + 23.44 - 90 ≈ -18.6 degrees.
			Assert.InRange(dcm.sun.Elevation, -19.5f, -17.5f);
			Assert.Equal(1f, sky.GetFloat("_starsBlend"));
			Assert.Equal(cycle.AmbientColor.Night, RenderSettings.ambientLight);
			Assert.False(dcm.sun.light.enabled);
			Assert.True(dcm.moon.light.enabled);
			Assert.Equal(0.75f, dcm.moon.light.intensity, 3);
			Assert.Equal(1f, dcm.moon.renderer.sharedMaterial.GetFloat("_Transparency"));
			Assert.Equal(new[] { TimeOfDay.DuskDawn, TimeOfDay.Day, TimeOfDay.DuskDawn, TimeOfDay.Night }, phases);

			// Set straight to midday, the sun shines again and the moon is gone.
			cycle.CurrentTimeFloat = 12f;
			// One step lets the components react to the time set directly.
			EngineHost.Step();
			Assert.True(dcm.sun.light.enabled && dcm.sun.renderer.enabled);
			Assert.False(dcm.moon.light.enabled || dcm.moon.renderer.enabled);
		}

		[Fact]
		public void SunFollowsHemisphereLongitudeAndTimeZone()
		{
			// Latitude -30 at noon: 90 - 30 - 23.44 ≈ 36.6 degrees, with the sun to the north.
			var south = Dome(Place(-30, 30, 2), 60, 12).sun;
			south.UpdatePosition(12f);
			Assert.InRange(south.Elevation, 36f, 37f);
			Assert.True(south.transform.localPosition.z > 0, "southern noon sun stands in the north");
			south.UpdatePosition(9f);
			Assert.True(south.transform.localPosition.x > 0, "morning sun stands in the east");
			Assert.True(south.GetElevationAtTime(6.5f) < 0, "June sunrise there is near 7");

			var east = Dome(Place(0, 90, 0), 60, 12).sun;
			// At longitude 90 with UTC 0, solar noon falls at 6, so elevation peaks near 66.6 and
			// is near zero by 12.
			Assert.InRange(east.GetElevationAtTime(6f), 65.5f, 67.5f);
			Assert.InRange(east.GetElevationAtTime(12f), -2f, 2f);

			var zone = Dome(Place(0, 0, 6), 60, 12).sun;
			// UTC 6 at longitude 0 moves solar noon to 18 local time.
			Assert.InRange(zone.GetElevationAtTime(18f), 65.5f, 67.5f);
		}

		[Fact]
		public void WeatherTurnsWetAndBlendsCloudsLightAndRain()
		{
			var rain = Rain();
			var dcm = Dome(Place(48, 15, 1), 60, 12, w =>
			{
				w.Climate.SetTransitionProbabilityMatrix(new[] { 1f, 1f });
				w.ParticleSystems = All(rain);
				// One-second updates start a transition shortly after one second; it lasts two
				// seconds.
				w.UpdateTimeInterval = 1f;
				w.TransitionDuration = 2f;
			});
			var weather = dcm.weatherManager;

			EngineHost.Wait(1.1f);
			Assert.True(weather.IsInTransition);
			// A very long interval stops any further update from starting during the checks below.
			weather.UpdateTimeInterval = 1000f;
			var drops = weather.Next.ParticleSystem;
			Assert.NotSame(rain, drops);
			Assert.Same(Camera.main.transform, drops.transform.parent);
			Assert.False(drops.activeSelf);

			// About 1.2 seconds into the two-second transition, past its middle, the clouds are
			// full and the drops are active.
			EngineHost.Wait(1.1f);
			Assert.Equal(1f, dcm.clouds.Parameters.Cover);
			Assert.True(drops.activeSelf);

			// At about 3.5 seconds the transition that started near 1 second has ended.
			EngineHost.Wait(1.3f);
			var wps = drops.GetComponent<WeatherParticleSystem>();
			Assert.False(weather.IsInTransition);
			Assert.Equal(WeatherState.Precip.Wet, weather.Current.PrecipStatus);
			Assert.Equal(400f, wps.Emitter.emissionRate);
			Assert.Equal(0.8f, drops.GetComponent<AudioSource>().volume);
			Assert.Equal(0.01f, RenderSettings.fogDensity);
			Assert.False(dcm.dayNightCycleManager.overrideAmbientLight);
			Assert.Equal(wps.ambColor.Day, RenderSettings.ambientLight);
			Assert.Equal(wps.fogColor.Day, RenderSettings.fogColor);
		}

		[Fact]
		public void ForcedDryStateClearsCloudsInTheSecondHalf()
		{
			var dcm = Dome(Place(48, 15, 1), 60, 12);
			var weather = dcm.weatherManager;
			weather.TransitionDuration = 2f;

			weather.SetWeatherStateTo(WeatherState.Precip.Dry, WeatherState.PrecipAmount.Light, 0.6f, 15f, 1f);
			// A second forced state while the first one runs is ignored.
			weather.SetWeatherStateTo(WeatherState.Precip.Dry, WeatherState.PrecipAmount.Light, 0.2f, 15f, 1f);
			EngineHost.Step();
			Assert.True(weather.IsInTransition);
			EngineHost.Wait(0.9f);
			// During the first half of the transition the clouds clear to 0.
			Assert.Equal(0f, dcm.clouds.Parameters.Cover);
			EngineHost.Wait(0.6f);
			// In the second half cover rises toward 0.6; about halfway through that half, 0.5 ×
			// 0.6 = 0.3.
			Assert.InRange(dcm.clouds.Parameters.Cover, 0.2f, 0.4f);
			EngineHost.Wait(0.6f);
			Assert.Equal(0.6f, dcm.clouds.Parameters.Cover, 3);
			Assert.False(weather.IsInTransition);
			Assert.Equal(0.6f, weather.Current.CloudCover);
		}

		[Fact]
		public void ForcedWetStateStartsTheRain()
		{
			var rain = Rain();
			var weather = Dome(Place(48, 15, 1), 60, 12, w => w.ParticleSystems = All(rain)).weatherManager;

			weather.SetWeatherStateTo(WeatherState.Precip.Wet, WeatherState.PrecipAmount.Heavy, 1f, 15f, 1f);

			Assert.Same(Camera.main.transform, weather.Next.ParticleSystem.transform.parent);
		}

		[Fact]
		public void CloudsScrollCrossFadeAndPushTheirParameters()
		{
			var clouds = Dome(Place(48, 15, 1), 60, 12).clouds;
			clouds.Parameters.Direction = new Vector2(1, 0);
			clouds.Parameters.Speed = 2f;
			clouds.Parameters.Cover = 0.3f;
			var material = clouds.renderer.material;

			EngineHost.Wait(1.5f);
			// Both cloud textures scroll by the same offset along the x direction.
			Assert.Equal(0.015f, material.GetTextureOffset("cloudTex1").x, 4);
			Assert.Equal(0.015f, material.GetTextureOffset("cloudTex2").x, 4);
			// After 1.5 seconds with a one-second fade, the first fade is done (textures 1 and 2
			// are now in use) and the second is about halfway.
			Assert.Same(clouds.Textures[1], material.GetTexture("cloudTex1"));
			Assert.Same(clouds.Textures[2], material.GetTexture("cloudTex2"));
			Assert.InRange(material.GetFloat("transition"), 0.44f, 0.51f);
			Assert.Equal(0.3f, material.GetFloat("cloudCover"));
			Assert.Equal(1f, material.GetFloat("brightness"));
		}

		[Fact]
		public void MoonStandsOppositeTheSunFacingTheCentre()
		{
			var dcm = Dome(Place(48, 15, 1), 60, 21);
			EngineHost.Step(2);

			var moon = dcm.moon.transform;
			// Positions that sum to almost zero put the moon directly opposite the sun.
			Assert.True((moon.localPosition + dcm.sun.transform.localPosition).magnitude < 1e-3f);
			// The moon's forward axis points back toward the dome's centre.
			Assert.True(Vector3.Dot(moon.forward, -moon.localPosition.normalized) > 0.999f);
			Assert.Equal(0f, moon.eulerAngles.z, 3);
		}

		[Fact]
		public void FreezeTransformKeepsLockedAxesAndPinsPosition()
		{
			var player = new GameObject("Player").transform;
			var all = new GameObject("AllLocked");
			all.transform.parent = player;
			all.transform.rotation = Quaternion.Euler(0, 45, 0);
			var full = all.AddComponent<FreezeTransform>();
			full.LockRotationAxisX = full.LockRotationAxisY = full.LockRotationAxisZ = true;
			full.LockPosition = new Vector3(1, 5, 0);
			var tilt = new GameObject("PitchRollLocked");
			tilt.transform.parent = player;
			var partial = tilt.AddComponent<FreezeTransform>();
			partial.LockRotationAxisX = partial.LockRotationAxisZ = true;

			player.position = new Vector3(10, 0, 0);
			player.rotation = Quaternion.Euler(0, 90, 0);
			tilt.transform.localRotation = Quaternion.Euler(30, 0, 0);
			EngineHost.Step(1);

			// With all three axes locked, the child keeps its 45-degree world yaw even though the
			// parent turned to 90.
			Assert.True(Vector3.Dot(all.transform.forward, Quaternion.Euler(0, 45, 0) * Vector3.forward) > 0.9999f);
			// Parent position (10,0,0) plus LockPosition (1,5,0) gives (11,5,0).
			Assert.Equal(new Vector3(11, 5, 0), all.transform.position);
			// With no LockPosition set, the partial child stays at its parent's position.
			Assert.Equal(new Vector3(10, 0, 0), tilt.transform.position);
			var kept = tilt.transform.rotation;
			Assert.Equal(0f, kept.x, 4);
			Assert.Equal(0f, kept.z, 4);
			// Zero x and z with w equal to y is a pure 90-degree yaw: the parent's turn is kept
			// and the 30-degree pitch is removed.
			Assert.Equal(kept.w, kept.y, 4);
		}
	}
}
