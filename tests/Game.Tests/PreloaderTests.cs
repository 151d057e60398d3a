/*
 * Boots once through Booted.Ensure and checks the recorded order: preloader load, completion,
 * queued action, then IN_Main, followed by managers, depth-only camera and one menu background.
 */
using Evolution;
using Evolution.Achievements;
using Evolution.IAP;
using Evolution.IndianHunter.Preloader;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PreloaderTests
	{
		[Fact]
		public void BootRunsThePreloaderThroughToTheMainSceneAndTheQueuedActions()
		{
			Booted.Ensure();

			Assert.Equal(new[] { "level ", "completed", "queued action, completed=True", "level IN_Main" }, Booted.Events);
			Assert.True(Preloader.Completed);
			Assert.True(Booted.PreloaderGone);
			Assert.NotNull(IAPManager.Instance);
			Assert.NotNull(AchievementManager.Instance);
			Assert.NotNull(IHDebug.Instance);
			Assert.Equal(CameraClearFlags.Depth, Booted.Camera.GetComponent<Camera>().clearFlags);
			var image = Assert.Single(Booted.BackgroundImages);
			Assert.Equal("UI/MenuBackground", image.Texture.name);

			bool ran = false;
			// After completion, Invoke runs the action at once.
			Preloader.Invoke(() => ran = true);
			Assert.True(ran);
		}
	}
}
