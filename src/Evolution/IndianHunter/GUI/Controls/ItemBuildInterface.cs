/*
 * Runs the item-building minigame: a quest trigger opens a panel showing the target item and its
 * required pieces in shuffled order, and the player drags the pieces onto the target. StartBuild
 * checks resources, records the item and character, builds the UI and sends a BUILD_ACTION Started
 * message. NextItem checks each drop against the item's resource list in its stored order and
 * resets all pieces on a wrong one. When the last correct piece lands the item is built, and a
 * click on the target then closes the panel and sends Finished, while StopBuilding, also run on
 * each level load, closes it and sends Ended.
 */
using System;
using System.Linq;

using UnityEngine;
using Lanvovio;
using Lanvovio.Mobile.UI;
using Evolution.Quests;
using Evolution.Common;
using Evolution.Components.Character;
using Evolution.Components.Character.Quests;

using Evolution.Components;

namespace Evolution.IndianHunter.GUI.Controls
{
	public class ItemBuildInterface : Container
	{
		/// <summary>
		/// Quest data for a build step. A null item turns the trigger into a stop-building action.
		/// </summary>
		public sealed class BuildTriggerInfo : TriggerInfo
		{
			public ItemInfo ItemToBuild
			{
				get;
				private set;
			}
			
			public BuildTriggerInfo(ItemInfo itemToBuild = null)
			{
				ItemToBuild = itemToBuild;
			}
			
			protected override Trigger CreateConditionObject(QuestContext context)
			{
				return new BuildTrigger(context, this);
			}
		}

		public sealed class BuildTrigger : Trigger
		{
			public BuildTriggerInfo Info
			{
				get;
				private set;
			}
			
			public BuildTrigger(QuestContext context, BuildTriggerInfo info) : base(context)
			{
				Info = info;
			}

			protected override void Execute ()
			{
				// The interface is found by the fixed name that its parameterless constructor
				// passes to the base.
				var buildInterface = Lanvovio.Mobile.UIContext.Instance.GetComponent<ItemBuildInterface>("STATIC:BuildInterface",true);
                if (Info.ItemToBuild != null)
                {
                    // The build is made for the character owning the quest context.
                    buildInterface.StartBuild(Info.ItemToBuild, Context.Manager.Character);
                }
                else
                {
                    buildInterface.StopBuilding();
                }

			}

		}

		private ItemInfo _ItemToBuild;
		private ICharacter _BuildingCharacter;
		private DragDropItem[] _DragDropItems;
		/// <summary>
		/// Counts the drops that reached the target so far, and indexes into BuildItemResources for
		/// the next expected piece.
		/// </summary>
		private int _CurrentIndex;
		private IHButton _TargetImage;
		/// <summary>
		/// Set only when the last correct piece lands, and the target click is ignored until then.
		/// </summary>
		private bool _BuildFinished;
		
		public IHButton TargetImage 
		{ 
			get { return _TargetImage;} 
			private set { _TargetImage = value;}
		}
		
		public ItemBuildInterface () : base ("STATIC:BuildInterface")
		{
			Visible = false;
			StateManager.LevelLoading += HandleLevelLoading;
		}
		
		public void HandleLevelLoading (Level level)
		{
			StopBuilding();
		}

		public override void Dispose ()
		{
			if (_TargetImage != null)
				_TargetImage.Click -= HandleButtonClick;
            StateManager.LevelLoading -= HandleLevelLoading;
			base.Dispose ();
		}

		public bool StartBuild(ItemInfo item, ICharacter character)
		{
			// Old pieces are removed first, even if the call then throws or returns false.
			RemoveChilds();

			// An item with no build recipe throws. An item whose resources the character lacks
			// just returns false, and the panel keeps its earlier visibility with no children.
			if(item.HasBuildResources == false)
				throw new InvalidOperationException("Item cannot be build");
			
			if(item.HasAllBuildResources(character))
			{
				_ItemToBuild = item;
				_BuildingCharacter = character;
				Visible = true;

				_CurrentIndex = 0;
				CreateBuildUI();
				_BuildFinished = false;
				
				// Listeners on GAMEOBJECTS learn of build start, end and finish through these
				// BUILD_ACTION messages.
				new ActionData(this, "BUILD_ACTION", ActionState.Started).Send("GAMEOBJECTS");
				return true;
			}
			
			return false;
		}

		public void StopBuilding()
		{
			Visible = false;
			RemoveChilds();
			// Ended is sent even when no build was running, for example on a level load.
			new ActionData(this, "BUILD_ACTION", ActionState.Ended).Send("GAMEOBJECTS");
		}



		private void CreateBuildUI()
		{
            var container0 = new ScalableContainer(null) { HAlign = HorizontalAlignment.Center, VAlign = VerticalAlignment.Bottom };

			// The target item's large icon is the drop zone, and once the item is built it is also
			// the close button.
			_TargetImage = new IHButton(null){HAlign = HorizontalAlignment.Center, VAlign = VerticalAlignment.Bottom, Texture= ItemLibrary.LoadTexture(_ItemToBuild.IconLarge), Position = new Vector2(10, 0), Width = 512, Height = 384};
			AddChild(_TargetImage);
			_TargetImage.Click += HandleButtonClick;
			

            ScalableContainer container = new ScalableContainer(null) { HAlign = HorizontalAlignment.Left, VAlign = VerticalAlignment.Top };
			AddChild(container);


            // Pieces are shown in random order by sorting on fresh GUIDs, while NextItem still
            // expects the unshuffled order.
            var items = _ItemToBuild.BuildItemResources.OrderBy(p => Guid.NewGuid()).ToArray();				
			
			_DragDropItems = new DragDropItem[_ItemToBuild.BuildItemResources.Count];

		    float itemOffsetX = 60;
		    float itemOffsetY = 30;

            for (int i = 0; i < _DragDropItems.Length; i++)
			{
				// itemOffsetY is passed as x and itemOffsetX as y, so pieces stack down a column
				// that starts 60 from the top and 30 from the left.
				AddChild(_DragDropItems[i] = new DragDropItem(this, items[i], itemOffsetY, itemOffsetX));

                if (isIPhoneVersion())
                {
                    // When the screen is exactly 1136 wide, pieces just step down by their height
                    // plus 20 with no wrapping.
                    itemOffsetX += _DragDropItems[i].Height + 20;

                }
                else
                {
                    // Here the column wraps after a piece that would leave less than 80 below the
                    // next one. For example, 100-high pieces on a 400-high screen land at 60, 210
                    // and 360. Then 360+180 > 400 moves to a column 60 further right, and because
                    // the increment still applies the fourth piece lands at 210.
                    if (itemOffsetX + _DragDropItems[i].Height + 50 + 30 > Screen.height)
                    {
                        itemOffsetX = 60;
                        itemOffsetY += 60;
                    }

                    itemOffsetX += _DragDropItems[i].Height + 50;
                }
				
			}
		}
		
		private void HandleButtonClick ()
		{
			// Clicks before the build completes do nothing.
			if(_BuildFinished)
			{
				Visible = false;
				RemoveChilds();
				new ActionData(this, "BUILD_ACTION", ActionState.Finished).Send("GAMEOBJECTS");
			}
		}


        private bool isIPhoneVersion()
        {
            return Screen.width == 1136;
        }

		#region DragDrop Ui

		private class DragDropItem : Image, ITouchListener, IMouseListener, Evolution.Common.IPriorityItem
		{
			private Vector2 _Offset;
			private ItemBuildInterface _Parent;
			private Vector2 _StartPosition;
			private BuildItemResourceInfo _Item;
            public int Priority { get { return 1000; } }
            /// <summary>
            /// -1 means no finger is currently dragging this piece.
            /// </summary>
            int _LastFingerId = -1;
            bool mouseDrag;

			public DragDropItem(ItemBuildInterface parent, BuildItemResourceInfo item, float x, float y) : base (null)
			{
				_Item = item;
				_Parent = parent;
				
                TouchManager.Instance.AddListener(this);
                TouchManager.Instance.AddMouseListener(this);
				Texture = ItemLibrary.LoadTexture(item.Item.IconLarge);
				Size = new Vector2(Texture.width, Texture.height);
				X = x;
				Y = y;
				
				_StartPosition = Position;
			}

            private bool proessInput(Vector2 position, bool begin, bool end)
            {
                if (begin)
                {
                    // Begin only records the grab offset, so the piece does not jump to the
                    // pointer.
                    _Offset = position - GlobalPosition;
                    return true;
                }
                GlobalPosition = position - _Offset;

                // NextItem is consulted only for drops inside the target, so a drop elsewhere
                // leaves the piece where it was released and does not move the sequence on. An
                // accepted piece snaps to its BuildPosition offset by the target's global position
                // and is disabled so it cannot be dragged again.
                if (end && _Parent._TargetImage.Contains(position) && _Parent.NextItem(_Item))
                {
                    var x = _Item.BuildPosition.x + _Parent.TargetImage.GlobalPosition.x;
                    var y = _Item.BuildPosition.y + _Parent.TargetImage.GlobalPosition.y;
                    Position = new Vector2(x, y);
                    Enabled = false;
                }
                return true;
            }

            bool ITouchListener.IsInRange(Touch touch)
            {
                if (!Enabled)
                    return false;
				
				if(touch.phase == TouchPhase.Began && Contains(GetPosition(touch)))
				{
					Debug.Log("touch began. Item" + _Item.GetType().Name + "will be dragged");
					return true;
				}
				
				// Moves and ends from the finger that started the drag stay in range even outside
				// the piece's bounds.
				if(touch.fingerId == _LastFingerId && touch.phase != TouchPhase.Began)
				{
					Debug.Log("touch continued. Item" + _Item.GetType().Name + "will be dragged");
					return true;
				}
				
				
				return false;
            }

            bool IMouseListener.IsInRange(Vector2 position)
            {
                // While dragging, the piece stays in range wherever the mouse goes. The mouse lock
                // taken on begin is released on end.
                return Enabled && (mouseDrag || Contains(position));
            }

            bool IMouseListener.ProcessMouseInput(Vector2 position, bool begin, bool end)
            {
                if (begin)
                {
                    mouseDrag = true;
                    TouchManager.Instance.AddMouseLock(this);
                }
                if (end)
                {
                    mouseDrag = false;
                    TouchManager.Instance.RemoveMouseLock(this);
                }
                return proessInput(position, begin, end);
            }


            bool ITouchListener.ProcessTouchInput(Touch touch)
            {
                // Only a Began touch can claim an idle piece. Once it is claimed, touches from
                // other fingers are reported as consumed but do not move it.
                if (_LastFingerId == -1)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        _LastFingerId = touch.fingerId;
                        proessInput(GetPosition(touch), true, false);
                    }
                    else
                        return false; //did not consume event
                }
                else if (_LastFingerId == touch.fingerId)
                {
                    // A cancelled touch counts as a drop, just like a lifted finger.
                    bool end = (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
                    proessInput(GetPosition(touch), false, end);
                    if (end)
                        _LastFingerId = -1;

                }
                return true; //consumed event

            }

            private Vector2 GetPosition(Touch touch)
            {
                // Unity touch positions count y from the bottom of the screen, so y is flipped to
                // the top-down UI coordinates.
                return new Vector2(touch.position.x, Screen.height - touch.position.y);
            }

            /// <summary>
            /// Used after a wrong drop to send every piece, including ones already placed, back to
            /// its start and make it draggable again.
            /// </summary>
            internal void Reset()
            {
                Visible = true;
                Enabled = true;
                Position = _StartPosition;
            }

            public override void Dispose()
            {
                // The piece registered itself for touch and mouse input in its constructor, so it
                // unregisters here.
                TouchManager.Instance.RemoveListener(this);
                TouchManager.Instance.RemoveMouseListener(this);
                base.Dispose();
            }
		}

		/// <summary>
		/// Moves the index on every call, then checks for completion only on a match. With
		/// resources A, B, C, dropping A then C resets all pieces and the index to 0. Dropping A,
		/// B, C builds the item on the third drop and overlays the item's icon on the target.
		/// </summary>
		internal bool NextItem(BuildItemResourceInfo item)
		{
			var b = _ItemToBuild.BuildItemResources[_CurrentIndex].Item == item.Item;
			_CurrentIndex++;
			
			if(b)
			{
				if(_CurrentIndex == _ItemToBuild.BuildItemResources.Count)
				{
					// Build is given the character recorded by StartBuild.
					_ItemToBuild.Build(_BuildingCharacter);
					_BuildFinished = true;

					var image = new Image(null);
                    image.Position = _ItemToBuild.IconPosition;
                    image.Texture = _ItemToBuild.Icon;
                    image.Size = new Vector2(_ItemToBuild.Icon.width,_ItemToBuild.Icon.height);
                    _TargetImage.AddChild(image);
					
				}
			}
			else
			{
                foreach (var item2 in _DragDropItems)
					item2.Reset();
					
				_CurrentIndex = 0;
			}
			
			return b;
		}
		
		#endregion DragDrop Ui
	}
}
