/*
 * Gives an NPC a sense of smell tied to the player's evaporation particles. Awake sizes the
 * perimeter visual, looks up the nose collider and the wind object by name, and hides the visual;
 * Start then picks the player out of the foe list. On each Update that ItsTimeToUseSense allows,
 * the visual is shown or hidden by the player's distance and a smell pass runs. In that pass a ray
 * cast from the player along its EvaporateParticles direction must hit the nose collider, and then
 * every foe inside the smell radius is reported to the WaypointAbility's smell callback.
 */
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Evolution.IndianHunter.Character.NPC
{
  public class NPCSmellSense : NPCSenseBase
  {
    public const string EVAPORATE_PARTICLES_OBJECT_NAME = "EvaporateParticles";
    /// <summary>
    /// Static, so all instances share it. It is raised when a perimeter visual is switched on and
    /// lowered when one is switched off because the player left display distance.
    /// </summary>
    public static int FoeInDistanceOfCount;
    public float NPCSmellDistance = 25f;
    public GameObject SmellSensePerimeterVisual;
    /// <summary>
    /// Reused on every pass: _GetFoesInSmellDistance returns this same instance, cleared and
    /// refilled on each call.
    /// </summary>
    private List<GameObject> _FoesInSmellDistance = new List<GameObject>();
    private WindObject _TheWindObject;
    private bool _IsPlayerEvaporating;
    private GameObject _PlayerCharater;
    private GameObject _NosePlane;
    public float ActualSmellDistance
    {
      get
      {
        return this.NPCSmellDistance;
      }
    }
    public override void DestroyVisuals()
    {
      UnityEngine.Object.Destroy(this.SmellSensePerimeterVisual);
    }
    private void _AdaptSmellSensePerimeter()
    {
      if (this.SmellSensePerimeterVisual != null)
      {
        this.SmellSensePerimeterVisual.transform.localScale = new Vector3(this.ActualSmellDistance * 2f, this.SmellSensePerimeterVisual.transform.localScale.y, this.ActualSmellDistance * 2f);
      }
    }
    private void _FindWindObject()
    {
      // GameObject.Find searches the whole scene for an active object with this name. Without one,
      // _TheWindObject stays null and _Smell does nothing.
      GameObject gameObject = GameObject.Find("WindObject");
      if (gameObject != null)
      {
        this._TheWindObject = gameObject.GetComponent<WindObject>();
      }
    }
    private void _FindPlayerObject()
    {
      foreach (GameObject foe in base.Foes)
      {
        // The first foe carrying a PlayerCharacter component is taken as the player.
        if (foe != null && foe.GetComponent<PlayerCharacter>())
        {
          this._PlayerCharater = foe;
          break;
        }
      }
    }
    private void _FindNosePlane()
    {
      // Looked up scene-wide by name, not among this NPC's children.
      this._NosePlane = GameObject.Find("SmellSenseNoseCollider");
    }
    private List<GameObject> _GetFoesInSmellDistance()
    {
      this._FoesInSmellDistance.Clear();
      foreach (GameObject current in base.Foes)
      {
        if (current != null)
        {
          Vector3 position = current.transform.position;
          if (Vector3.Distance(position, base.gameObject.transform.position) < this.ActualSmellDistance)
          {
            this._FoesInSmellDistance.Add(current);
          }
        }
      }
      return this._FoesInSmellDistance;
    }
    private void _AdaptEvaporateParticlesAngle(GameObject foe)
    {
      if (this._IsPlayerEvaporating)
      {
        Transform transform = foe.transform.Find("EvaporateParticles");
        if (transform != null)
        {
          // Turns the particles to face away from the wind: a wind direction of 270 gives 90, and
          // 100 gives 280.
          transform.rotation = Quaternion.Euler(0f, (WindObject.GetWindDirection() + 180f) % 360f, 0f);
        }
      }
    }
    private bool _SmellPlayerEvaporation()
    {
      if (this._PlayerCharater != null)
      {
        if (this._NosePlane != null)
        {
          Transform transform = this._PlayerCharater.transform.Find("EvaporateParticles");
          Vector3 direction = Vector3.zero;
          if (transform != null)
          {
            direction = transform.forward;
          }
          // The ray starts at the player and runs along the particles' forward axis for the smell
          // distance. Any hit on the nose collider counts, whatever lies in between.
          RaycastHit[] array = Physics.RaycastAll(this._PlayerCharater.gameObject.transform.position, direction, this.ActualSmellDistance);
          for (int i = 0; i < array.Length; i++)
          {
            RaycastHit raycastHit = array[i];
            if (raycastHit.collider.gameObject == this._NosePlane)
            {
              return true;
            }
          }
        }
      }
      return false;
    }
    private void _Smell()
    {
      if (this._TheWindObject != null)
      {
        List<GameObject> list = this._GetFoesInSmellDistance();
        foreach (GameObject current in list)
        {
          if (current != null)
          {
            // This test depends only on the player, so when it passes, HasSmelled is called once
            // for each foe in range.
            if (this._SmellPlayerEvaporation())
            {
              ISmellSenseCallback smellSenseCallback = base.GetComponent<WaypointAbility>() as ISmellSenseCallback;
              if (smellSenseCallback != null)
              {
                smellSenseCallback.HasSmelled(current);
              }
            }
          }
        }
      }
    }
    private void _UpdateSenseVisual()
    {
      if (this.SmellSensePerimeterVisual != null)
      {
        if (base.VisualizeSense)
        {
          if (Vector3.Distance(base.transform.position, this._PlayerFoe.transform.position) < NPCSenseBase.DisplayDistance)
          {
            if (!this.SmellSensePerimeterVisual.activeSelf)
            {
              NPCSmellSense.FoeInDistanceOfCount++;
              this.SmellSensePerimeterVisual.SetActive(true);
            }
          }
          else if (this.SmellSensePerimeterVisual.activeSelf)
          {
            NPCSmellSense.FoeInDistanceOfCount--;
            this.SmellSensePerimeterVisual.SetActive(false);
          }
        }
        else if (this.SmellSensePerimeterVisual.activeSelf)
        {
          this.SmellSensePerimeterVisual.SetActive(false);
        }
      }
    }
    protected override void Awake()
    {
      base.Awake();
      this._AdaptSmellSensePerimeter();
      this._FindNosePlane();
      this._FindWindObject();
      if (this.SmellSensePerimeterVisual != null)
      {
        this.SmellSensePerimeterVisual.SetActive(false);
      }
    }
    protected override void Start()
    {
      base.Start();
      this._FindPlayerObject();
    }
    private void Update()
    {
      if (this.ItsTimeToUseSense())
      {
        this._UpdateSenseVisual();
        this._Smell();
      }
    }
  }
}
