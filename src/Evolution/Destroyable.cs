/*
 * Holds optional life points capped by LifeLimit and raises Destroyed each time they are set to
 * zero; a null LifeLimit keeps life null, so the object cannot be destroyed.
 */
using UnityEngine;

namespace Evolution
{
  public abstract class Destroyable : InteractiveObject
  {
    public abstract float? LifeLimit { get; }

    private float? _LifePoints = null;

    public virtual float? LifePoints
    {
      get
      {
        return _LifePoints;
      }
      set
      {
        if (value != null && LifeLimit != null)
        {
          // Both values must be non-null, otherwise life becomes null. With limit 100, setting 130
          // stores 100, and setting -5 stores 0 and fires Destroyed.
          _LifePoints = Mathf.Clamp(value.Value, 0, LifeLimit.Value);
          if (_LifePoints == 0)
          {
            var destroyed = _Destroyed;
            if (destroyed != null)
            {
              destroyed(this);
            }
          }
        }
        else
          _LifePoints = null;
      }
    }

    public bool IsDead
    {
      get
      {
        // A null life compares as false, so an indestructible object never reads as dead.
        return _LifePoints <= 0;
      }
    }

    public bool IsDestroyable
    {
      get
      {
        return _LifePoints != null;
      }
    }

    public event DestroyedHandler Destroyed {
      add
      {
        _Destroyed += value;
      }
      remove
      {
        _Destroyed -= value;
      }
    }

    DestroyedHandler _Destroyed = null;

    protected virtual void Start()
    {
      _LifePoints = LifeLimit;
    }
  }
}
