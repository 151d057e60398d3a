/*
 * Gives an NPC a sense of hearing that a coroutine polls. Each pass takes the first foe inside the
 * hearing radius that is loud enough and hands it to the WaypointAbility on the same object as its
 * hear callback. It then shows or hides a perimeter visual, depending on the VisualizeSense flag
 * and the player's distance. Start scales the threshold and sizes the perimeter to the hearing
 * radius.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
  public class NPCHearSense : NPCSenseBase
  {
    public float NPCHearDistance = 25f;
    public GameObject HearSensePerimeterVisual;
    public float ActualHearDistance
    {
      get
      {
        return this.NPCHearDistance;
      }
    }
    public float HearingThreshold = 20f;

    public override void DestroyVisuals()
    {
      UnityEngine.Object.Destroy(this.HearSensePerimeterVisual);
    }

    /// <summary>
    /// Objects without a NoiseSystem always count as heard. Objects with one count only when their
    /// Noise reaches the threshold, for example 24 or more after the scaling in Start.
    /// </summary>
    private bool IsCharAndLoudOrIsOther(GameObject foe)
    {
      bool result = true;
      if (foe != null && foe.GetComponent<NoiseSystem>() != null)
      {
        result = (foe.GetComponent<NoiseSystem>().Noise >= this.HearingThreshold);
      }
      return result;
    }

    private GameObject _GetFirstLoudFoe()
    {
      GameObject result = null;
      // Stops at the first match in Foes order, so at most one foe is reported per pass even when
      // several are in range.
      foreach (GameObject current in base.Foes)
      {
        if (current != null)
        {
          Vector3 position = current.transform.position;
          if (Vector3.Distance(position, base.gameObject.transform.position) < this.ActualHearDistance && this.IsCharAndLoudOrIsOther(current))
          {
            result = current;
            break;
          }
        }
      }
      return result;
    }

    private void _Listen()
    {
      GameObject gameObject = this._GetFirstLoudFoe();
      if (gameObject != null)
      {
        IHearSenseCallback hearSenseCallback = base.GetComponent<WaypointAbility>() as IHearSenseCallback;
        hearSenseCallback.HasHeard(gameObject);
      }
    }

    private void _AdaptHearSensePerimeter()
    {
      if (this.HearSensePerimeterVisual != null)
      {
        // x and z become the diameter, so a distance of 25 gives 50, while y keeps its current
        // value.
        this.HearSensePerimeterVisual.transform.localScale = new Vector3(this.ActualHearDistance * 2f, this.HearSensePerimeterVisual.transform.localScale.y, this.ActualHearDistance * 2f);
      }
    }

    private void _UpdateSenseVisual()
    {
      if (this.HearSensePerimeterVisual != null)
      {
        if (base.VisualizeSense)
        {
          if (this._PlayerFoe == null)
          {
            UnityEngine.Debug.LogError("Could not find player");
          }
          if (Vector3.Distance(base.transform.position, this._PlayerFoe.transform.position) < NPCSenseBase.DisplayDistance)
          {
            if (!this.HearSensePerimeterVisual.active)
            {
              this.HearSensePerimeterVisual.SetActiveRecursively(true);
            }
          }
          else if (this.HearSensePerimeterVisual.active)
          {
            this.HearSensePerimeterVisual.SetActiveRecursively(false);
          }
        }
        else if (this.HearSensePerimeterVisual.active)
        {
          this.HearSensePerimeterVisual.SetActiveRecursively(false);
        }
      }
    }

    protected override void Start()
    {
      base.Start();
      base.StartCoroutine(this.UseSense());
      // A threshold of 20 becomes 24. Start runs once per component, so the scaling is applied
      // once.
      this.HearingThreshold *= 1.2f;
      this._AdaptHearSensePerimeter();
    }

    private IEnumerator UseSense()
    {
      while (true)
      {
        // The catch logs the exception and keeps the loop alive, so the next pass still waits and
        // runs.
        try
        {
          this._Listen();
          this._UpdateSenseVisual();
        }
        catch (Exception exception)
        {
          UnityEngine.Debug.LogError("Failed to Listen! " + exception);
        }
        // With 4 uses per second the wait is 0.25 s.
        yield return new WaitForSeconds(1f / base.UseSenseNTimesPerSecond);
      }
    }
  }
}
