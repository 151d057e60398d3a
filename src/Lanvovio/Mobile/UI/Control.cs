/*
 * Base class for on-screen elements. It keeps local position, size, alignment and visibility, and
 * derives an absolute position from the parent's absolute position and size. That absolute
 * position is cached per control. Position and size changes clear the cache down through the
 * descendants, and a control that fits to its parent follows the parent's SizeChanged events,
 * which it subscribes to whenever its parent is assigned. Drawing, updating and asset loading
 * recurse through the child list held by Component, and Component's AddChild and RemoveChild set
 * Parent.
 */
using System;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;

namespace Lanvovio.Mobile.UI
{
    public abstract class Control
		: Component
		, IVisualComponent
		, IChild
    {
        /// <summary>
        /// Represents the local position of the component
        /// </summary>
        [XmlTypeConverter(typeof(Vector2Converter))]
        public virtual Vector2 Position
        {
            get
            {
                return _Position;
            }
			// Invalidates the cached global position of this control and of all its descendants.
			set
			{
                // The old value is kept so PositionChanged receives (new, old); the event is
                // raised even when the value is unchanged.
                Vector2 oldPos = _Position;
				_Position = value;
				// Invalidation happens before the event, so handlers that read GlobalPosition get
				// a freshly computed value.
				InvalidateGlobalPosition();
                if (_PositionChanged != null) _PositionChanged(_Position, oldPos);
			}
        }
        /// <summary>
        /// Gets or sets the global alpha for this component
        /// </summary>
        public float Alpha
        {
            get
            {
                return _Alpha;
            }
            set
            {
                _Alpha = value;
            }
        }
        /// <summary>
        /// Represents the width and height of the component
        /// </summary>
        [XmlTypeConverter(typeof(Vector2Converter))]
        public virtual Vector2 Size
        {
            get
            {
                return _Size;
            }
			set
			{
                // An unchanged size neither invalidates nor raises SizeChanged. This also ends the
                // resize chain through fitting children once their sizes already match.
                if (_Size != value)
                {
                    Vector2 oldSize = _Size;
                    _Size = value;
                    // Descendants are invalidated because Right, Center and Bottom alignment read
                    // the parent's Size.
                    InvalidateGlobalPosition();
                    if (_SizeChanged != null) _SizeChanged(_Size, oldSize);
                }
			}
        }
        /// <summary>
        /// Ganze absolute Position in der Szene
        /// </summary>
        [XmlTypeConverter(typeof(Vector2Converter))]
        public virtual Vector2 GlobalPosition
        {
            // Cached until Position, Size, alignment or Parent change; the parent's Position and
            // Size setters also clear it.
            get
            {
                if (!_GlobalPositionCalculated)
                {
                    _GlobalPosition = CalculateGlobalPosition(Position);
                    _GlobalPositionCalculated = true;
                }
                return _GlobalPosition;
            }
            set
            {
                Position = value;
                _GlobalPositionCalculated = false;
            }
        }
        /// <summary>
        /// Horizontale Ausrichtung, wird bei lokaler Position berücksichtigt
        /// </summary>
        public HorizontalAlignment HAlign
        {
            get
            {
                return _HAlign;
            }
            set
            {
                // Only this control's flag is cleared here; the Position and Size setters also
                // walk the descendants.
                _HAlign = value;
                _GlobalPositionCalculated = false;
            }
        }
        /// <summary>
        /// Vertikale Ausrichtung, wird bei lokaler Position berücksichtigt
        /// </summary>
        public VerticalAlignment VAlign
        {
            get
            {
                return _VAlign;
            }
            set
            {
                _VAlign = value;
                _GlobalPositionCalculated = false;
            }
        }
        public float X
        {
            get
            {
                return _Position.x;
            }
            set
            {
                Vector2 oldPos = _Position;
                // This edits the backing field in place, which works because _Position is a field
                // holding a struct, not a property.
                _Position.x = value;
                InvalidateGlobalPosition();
                if (_PositionChanged != null) _PositionChanged(_Position, oldPos);
            }
        }
        public float Y
        {
            get
            {
                return _Position.y;
            }
            set
            {
                Vector2 oldPos = _Position;
                _Position.y = value;
                InvalidateGlobalPosition();
                if (_PositionChanged != null) _PositionChanged(_Position, oldPos);
            }
        }
        public float Width
        {
            get
            {
                return _Size.x;
            }
            set
            {
                // Same change check as Size, applied to one axis only.
                if (_Size.x != value)
                {
                    Vector2 oldSize = _Size;
                    _Size.x = value;
                    InvalidateGlobalPosition();
                    if (_SizeChanged != null) _SizeChanged(_Size, oldSize);
                }
            }
        }

        public float Height
        {
            get
            {
                return _Size.y;
            }
            set
            {
                if (_Size.y != value)
                {
                    Vector2 oldSize = _Size;
                    _Size.y = value;
                    InvalidateGlobalPosition();
                    if (_SizeChanged != null) _SizeChanged(_Size, oldSize);
                }
            }
        }
        
        public virtual bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                // VisibleChanged is raised only on a real change, with the sender and the new
                // value.
                if (value != _Visible)
                {
                    _Visible = value;
                    if (_VisibleChanged != null) _VisibleChanged(this, value);
                }
            }
        }

        #region IVisualComponent Members

        public virtual bool IgnoreInput { get; set; }

        public virtual bool InputIgnoreSize { get; set; }

        /// <summary>
        /// Fits the size to the size of the parent
        /// </summary>
        public virtual bool FitToParent 
        {
            get { return _FitToParent; }
            set 
            {
                _FitToParent = value;
                // Turning this on copies a visual parent's size right away; later parent resizes
                // arrive through HandleParentSizeChanged. Turning it off keeps the current size.
                if (value && HasParent)
                {
                    IVisualComponent pc = Parent as IVisualComponent;
                    if (pc != null)
                    {
                        Size = pc.Size;
                    }
                }
            }
        }

        /// <summary>
        /// Indicates wether this control accepts touch events or not
        /// </summary>
        public virtual bool IsDisabled
        {
            get { return _IsDisabled; }
            set
            {
                _IsDisabled = value;
                // This calls UpdateInternal directly, so the Enabled check and re-entry guard in
                // Update do not apply.
                UpdateInternal();
            }
        }

        /// <summary>
        /// Gets or sets the parent
        /// </summary>
        public virtual IContainer Parent
        {
            get
            {
                return _Parent;
            }
            protected internal set
            {
                // The old parent is kept so its SizeChanged subscription can be removed and so
                // ParentChanged can report it.
                IContainer oldParent = _Parent;
                _Parent = value;

                // we test if the old parent implements the visual component
                IVisualComponent oldpc = oldParent as IVisualComponent;
                IVisualComponent newpc = value as IVisualComponent;

                // if it's a visual component, we remove the sizechanged event
                if (oldpc != null)
                {
                    // Unsubscribing means resizes of the former parent no longer resize this
                    // control.
                    oldpc.SizeChanged -= HandleParentSizeChanged;
                }

                // if the new parent is a visual component, we sign to the events
                if (newpc != null)
                {
                    newpc.SizeChanged += HandleParentSizeChanged;
                    if (FitToParent)
                    {
                        // A fitting control takes the new parent's size as soon as it is attached.
                        Size = newpc.Size;
                    }
                }

                // A new parent changes the base for alignment, so the cached position is
                // recomputed on next read.
                _GlobalPositionCalculated = false;
                
                // Handlers receive (old, new); either can be null when attaching or detaching.
                if (_ParentChangeEvent != null) _ParentChangeEvent(oldParent, value);
            }
        }

        /// <summary>
        /// Indicates wether this control has a parent or not
        /// </summary>
        public bool HasParent { get { return (Parent != null); } }

        /// <summary>
        /// Occurs when the Visible property changes in this component
        /// </summary>
        public event VisibleChangedHandler VisibleChanged
        {
            add { _VisibleChanged += value; }
            remove { _VisibleChanged -= value; }
        }

        /// <summary>
        /// Occurs after the size of this component has been changed
        /// </summary>
        public event SizeChangedHandler SizeChanged
        {
            add { _SizeChanged += value; }
            remove { _SizeChanged -= value; }
        }

        /// <summary>
        /// Occurs when position of the component has been changed
        /// </summary>
        public event PositionChangedHandler PositionChanged
        {
            add { _PositionChanged += value; }
            remove { _PositionChanged -= value; }
        }

        public event TouchEventHandler TouchesBegan
        {
            add { ; }
            remove { ; }
        }

        public event TouchEventHandler TouchesMoved
        {
            add { ; }
            remove { ; }
        }

        public event TouchEventHandler TouchesEnded
        {
            add { ; }
            remove { ; }
        }

        public virtual event Action Click
        {
            add { ; }
            remove { ; }
        }

        public event ParentChangedEvent ParentChanged
        {
            add { _ParentChangeEvent += value; }
            remove { _ParentChangeEvent -= value; }
        }

        #endregion

        private Vector2 _Position = new Vector2();
        private Vector2 _GlobalPosition = new Vector2();
        private Vector2 _Size = new Vector2();
        private float _Alpha = 1;
        private bool _Visible = true;

        protected Control(string name)
            : base(name)
        {
            TouchesBegan += HandleTouchesBegan;
            IgnoreInput = false;
        }

        #region Protected members

        private void HandleParentPositionChanged(Vector2 newPosition, Vector2 oldPosition)
        {
            Position = newPosition;
        }

        /// <summary>
        /// Stops Draw from re-entering itself if drawing leads back to this control.
        /// </summary>
        private bool _IsDrawing;
        private bool _FitToParent;
        private bool _IsDisabled;
        private IContainer _Parent;
        private HorizontalAlignment _HAlign;
        private VerticalAlignment _VAlign;
        /// <summary>
        /// False at construction, so the first GlobalPosition read computes the value.
        /// </summary>
        private bool _GlobalPositionCalculated;

        private VisibleChangedHandler _VisibleChanged;
        private SizeChangedHandler _SizeChanged;
        private PositionChangedHandler _PositionChanged;
        private ParentChangedEvent _ParentChangeEvent;

        #endregion

        /// <summary>
        /// The walk reaches every Control descendant; children that are not Controls are skipped.
        /// </summary>
        private void InvalidateGlobalPosition()
        {
            _GlobalPositionCalculated = false;
            if (HasChildren)
            {
                foreach (object child in Children)
                {
                    Control control = child as Control;
                    if (control != null) control.InvalidateGlobalPosition();
                }
            }
        }

        private void HandleParentSizeChanged(Vector2 newSize, Vector2 oldSize)
        {
            // we ajust the size
            if (FitToParent)
            {
                // Setting Size raises this control's SizeChanged, so the resize carries on to its
                // own fitting children.
                Size = newSize;
            }
        }

        private Vector2 CalculateGlobalPosition(Vector2 size)
        {
            IVisualComponent parent = Parent as IVisualComponent;
            // The result starts as the passed vector. Without a visual parent it is returned
            // unchanged, so for a root the local position is the absolute one.
            Vector2 pos = new Vector2(size.x, size.y);
            if (parent != null)
            {
                // Each axis is placed relative to the parent's absolute box. Example: parent at
                // (10,20) with size (100,50), child Position (5,5) and Size (20,10). Left gives x
                // = 10+5 = 15, Right gives x = 10+100-5-20 = 85, and Center gives x = 10+50-10 =
                // 50.
                switch (HAlign)
                {
                    case HorizontalAlignment.Right:
                        pos.x = parent.GlobalPosition.x + parent.Size.x - Position.x - Size.x;
                        break;
                    case HorizontalAlignment.Center:
                        // Center ignores Position and places the control in the middle of the
                        // parent.
                        pos.x = parent.GlobalPosition.x + (parent.Size.x / 2) - (Size.x / 2);
                        break;
                    case HorizontalAlignment.Left:
                        pos.x = parent.GlobalPosition.x + Position.x;
                        break;
                }
                switch (VAlign)
                {
                    case VerticalAlignment.Bottom:
                        // Bottom measures Position.y up from the parent's lower edge; with the
                        // example numbers y = 20+50-5-10 = 55.
                        pos.y = parent.GlobalPosition.y + parent.Size.y - Position.y - Size.y;
                        break;
                    case VerticalAlignment.Center:
                        pos.y = parent.GlobalPosition.y + (parent.Size.y / 2) - (Size.y / 2);
                        break;
                    case VerticalAlignment.Top:
                        pos.y = parent.GlobalPosition.y + Position.y;
                        break;
                }
            }
            return pos;
        }

        /// <summary>
        /// Edges count as inside. For a box at (10,10) with size (20,20), the point (30,30) is
        /// contained and (30.5,30) is not.
        /// </summary>
        public bool Contains(Vector2 point)
        {
            Vector2 globalPosition = GlobalPosition;
            Vector2 size = Size;
            if (point.x < globalPosition.x)
            {
                return false;
            }
            else if (point.y < globalPosition.y)
            {
                return false;
            }
            else if (point.x > globalPosition.x + size.x)
            {
                return false;
            }
            else if (point.y > globalPosition.y + size.y)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws this component
        /// </summary>
        public virtual void Draw()
        {
            // The control draws itself first, then its children in list order, so later children
            // are drawn over earlier ones. A hidden control skips its whole subtree.
            if (Visible && !_IsDrawing)
            {
                _IsDrawing = true;
                DrawInternal();
                if (HasChildren)
                {
                    // we only draw the childs in a visible state
                    foreach (Control child in Children)
                    {
                        // Every child is cast to Control; AcceptsChild in Component admits only
                        // Controls.
                        child.Draw();
                    }
                }
                _IsDrawing = false;
            }
        }
        
        public override void LoadAssets()
        {
            // A snapshot is used, so children added or removed during loading do not break the
            // loop.
            object[] childs = _Children.ToArray();
            foreach (Component component in childs)
            {
                component.LoadAssets();
            }
        }

        public override void UnLoadAssets()
        {
            object[] childs = _Children.ToArray();
            foreach (Component component in childs)
            {
                component.UnLoadAssets();
            }
        }
		
		protected override void UpdateInternal()
        {
            // Hidden controls update neither their children nor their behaviours.
            if (Visible)
            {
                // The live list is enumerated, so adding or removing a child here makes List throw
                // InvalidOperationException.
                foreach (Component component in _Children)
                {
                    component.Update();
                }

                // we execute the behaviours
                ExecuteBehaviours();
            }
        }

        protected void ExecuteBehaviours()
        {
            // Behaviours run in the order they were added, after all children have updated.
            foreach (BehaviourBase behavior in _Behaviours)
            {
                behavior.Update();
            }
        }

        protected virtual void DrawInternal()
        { }

        protected virtual void Draw(Control control)
        {
            control.Draw();
        }

        #region IDisposable Members

        public override void Dispose()
        {
            // Detaching first runs the parent's RemoveChild, which clears Parent and ends the
            // SizeChanged subscription; after that the base class unregisters the name from the
            // context.
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }
            
            base.Dispose();
        }

        #endregion

        #region Event Handling

        private void HandleTouchesBegan(TouchEvent args)
        {
            TouchesEnded += HandleTouchesEnded;
        }

        private void HandleTouchesEnded(TouchEvent args)
        {
            TouchesEnded -= HandleTouchesEnded;
        }

        private void HandleStageTouchesEnded(TouchEvent args)
        {
            TouchesEnded -= HandleTouchesEnded;
        }

        protected internal virtual void OnTouchesBegan(TouchEvent args)
        {
        }

        protected internal virtual void OnTouchesMoved(TouchEvent args)
        {
        }

        protected internal virtual void OnTouchesEnded(TouchEvent args)
        {
        }

        #endregion
    }
}
