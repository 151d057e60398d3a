/*
 * Checks how TouchManager hands a touch to its listeners and how Evolution.Common.PriorityQueue
 * orders its items. A touch goes through the in-range listeners from the highest priority down
 * until one takes it, and a lock sends touches to the locked listener. The queue gives the highest
 * priority first and keeps insertion order among equal priorities.
 */
using System.Collections.Generic;
using Lanvovio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TouchManagerTests : EngineTest
	{
		/// <summary>
		/// Records the phase of every touch it receives and returns Takes, so a test can make it
		/// pass touches on.
		/// </summary>
		class Listener : ITouchListener
		{
			public int Priority { get; set; }
			public Rect Range;
			public bool Takes = true;
			public List<TouchPhase> Got = new List<TouchPhase>();

			public bool IsInRange(Touch touch) { return Range.Contains(touch.position); }

			public bool ProcessTouchInput(Touch touch)
			{
				Got.Add(touch.phase);
				return Takes;
			}
		}

		[Fact]
		public void TouchGoesToTheHighestInRangeListenerThenToTheLock()
		{
			var everywhere = new Rect(0, 0, 2000, 2000);
			var low = new Listener { Priority = -10, Range = everywhere };
			var passing = new Listener { Priority = 5, Range = everywhere, Takes = false };
			// This listener has the highest priority, but its 10 by 10 range does not hold the tap
			// at (500, 300), so it gets nothing.
			var high = new Listener { Priority = 1000, Range = new Rect(0, 0, 10, 10) };
			var taking = new Listener { Priority = 1, Range = everywhere };
			var manager = TouchManager.Instance;
			foreach (var l in new[] { low, passing, high, taking }) manager.AddListener(l);
			try
			{
				EngineHost.Tap(new Vector2(500, 300));
				EngineHost.Step(2);
				Assert.Empty(high.Got);
				// The passing listener returns false, so the touch goes on down to the taking
				// listener (priority 1), which takes it. Low (-10) is never reached.
				Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Ended }, passing.Got);
				Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Ended }, taking.Got);
				Assert.Empty(low.Got);

				// With the lock on low, low gets the next tap although the passing listener ranks
				// higher, and the counts of the other two stay at 2.
				manager.AddLock(0, low);
				manager.RemoveListener(taking);
				EngineHost.Tap(new Vector2(500, 300));
				EngineHost.Step(2);
				Assert.Equal(new[] { TouchPhase.Began, TouchPhase.Ended }, low.Got);
				Assert.Equal(2, taking.Got.Count);
				Assert.Equal(2, passing.Got.Count);
			}
			finally
			{
				// TouchManager.Instance is shared, so the lock and listeners are removed whatever
				// the asserts do.
				manager.RemoveLock(0);
				foreach (var l in new[] { low, passing, high, taking }) manager.RemoveListener(l);
			}
		}

		class Item : Evolution.Common.IPriorityItem
		{
			public int Priority { get; set; }
		}

		[Fact]
		public void QueueServesHighestPriorityFirstAndEqualOnesInOrder()
		{
			var a = new Item { Priority = 1 };
			var b = new Item { Priority = 7 };
			var c = new Item { Priority = 1 };
			var queue = new Evolution.Common.PriorityQueue<Item>(new[] { a, b, c });

			// b (7) comes first, then a and c, which have the same priority, in the order they
			// were given.
			Assert.Equal(new[] { b, a, c }, queue.ToArray());
			Assert.Same(b, queue.Dequeue());
			Assert.Equal(2, queue.Count);
		}
	}
}
