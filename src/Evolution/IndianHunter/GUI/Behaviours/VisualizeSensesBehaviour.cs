/*
 * Controls whether the NPC see, hear and smell senses draw their visuals, and keeps that choice in
 * PlayerPrefs. The flag can change from a click on the button or from a "VisualizeSenses" action
 * on the MISC channel. Either way the button texture is updated and the flag is pushed to every
 * active sense component found in the scene. Initialize subscribes both sources and restores the
 * saved choice; Deinitialize removes them.
 */
using Evolution.IndianHunter.Character.NPC;
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI.Converter;
using System;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
  public class VisualizeSensesBehaviour : BehaviourGenericBase<IHButton>
  {
    private Texture _NormalTexture;

    private Texture _SelectedTexture;
    private IHButton _TargetButton;

    [XmlTypeConverter(typeof(TextureConverter))]
    public Texture SelectedTexture
    {
      get
      {
        return this._SelectedTexture;
      }
      set
      {
        this._SelectedTexture = value;
        if (this._TargetButton != null)
        {
          this._TargetButton.Texture = this._SelectedTexture;
        }
      }
    }

    [XmlTypeConverter(typeof(TextureConverter))]
    public Texture NormalTexture
    {
      get
      {
        return this._NormalTexture;
      }
      set
      {
        this._NormalTexture = value;
        if (this._TargetButton != null)
        {
          this._TargetButton.Texture = this._NormalTexture;
        }
      }
    }

    /// <summary>
    /// The initial true is replaced in Initialize by the saved value, which defaults to off when no
    /// key is stored.
    /// </summary>
    private bool _DoVisualizeSenses = true;

    public bool DoVisualizeSenses
    {
      get
      {
        return this._DoVisualizeSenses;
      }
      set
      {
        // Every set writes the key as 1 or 0, including the set made while restoring it.
        PlayerPrefs.SetInt("OPTION_VisualizeSenses", value ? 1 : 0);
        this._DoVisualizeSenses = value;
      }
    }

    public void resetButton()
    {
      // A stored 1 means on; 0 or a missing key means off.
      this.DoVisualizeSenses = (PlayerPrefs.GetInt("OPTION_VisualizeSenses", 0) == 1);
      // On shows NormalTexture and off shows SelectedTexture, the same mapping the click and
      // action handlers use.
      this._TargetButton.Texture = (this.DoVisualizeSenses ? this.NormalTexture : this.SelectedTexture);
      this._VisualizeSenses();
    }

    private void HandleActionData(ActionData data)
    {
      if (data.Name == "VisualizeSenses")
      {
        UnityEngine.Debug.Log("Activating Senses");
        // Only an Active state turns the display on; any other state turns it off.
        this.DoVisualizeSenses = (data.State == ActionState.Active);
        if (this._TargetButton != null)
        {
          this._TargetButton.Texture = (this.DoVisualizeSenses ? this.NormalTexture : this.SelectedTexture);
        }
        this._VisualizeSenses();
      }
    }

    protected override void Deinitialize(IHButton target)
    {
      target.Click -= new Action(this.HandleTargetClicked);
      EvoApplication.ActionChannels["MISC"].Remove(new Action<ActionData>(this.HandleActionData));
    }

    protected override void Initialize(IHButton target)
    {
      EvoApplication.ActionChannels["MISC"].Add(new Action<ActionData>(this.HandleActionData));
      target.Click += new Action(this.HandleTargetClicked);
      this._TargetButton = target;
      // Runs after the button is stored, because resetButton writes its texture.
      this.resetButton();
    }

    private void _VisualizeSeeSense()
    {
      // FindObjectsOfType returns only active loaded objects, so senses created later keep their
      // own VisualizeSense value until the flag changes again.
      NPCSeeSense[] array = UnityEngine.Object.FindObjectsOfType(typeof(NPCSeeSense)) as NPCSeeSense[];
      if (array != null && array.Length > 0)
      {
        NPCSeeSense[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
          NPCSeeSense nPCSeeSense = array2[i];
          if (nPCSeeSense != null)
          {
            nPCSeeSense.VisualizeSense = this.DoVisualizeSenses;
          }
        }
      }
    }
    private void _VisualizeHearSense()
    {
      NPCHearSense[] array = UnityEngine.Object.FindObjectsOfType(typeof(NPCHearSense)) as NPCHearSense[];
      if (array != null && array.Length > 0)
      {
        NPCHearSense[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
          NPCHearSense nPCHearSense = array2[i];
          if (nPCHearSense != null)
          {
            nPCHearSense.VisualizeSense = this.DoVisualizeSenses;
          }
        }
      }
    }
    private void _VisualizeSmellSense()
    {
      NPCSmellSense[] array = UnityEngine.Object.FindObjectsOfType(typeof(NPCSmellSense)) as NPCSmellSense[];
      if (array != null && array.Length > 0)
      {
        NPCSmellSense[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
          NPCSmellSense nPCSmellSense = array2[i];
          if (nPCSmellSense != null)
          {
            nPCSmellSense.VisualizeSense = this.DoVisualizeSenses;
          }
        }
      }
    }
    /// <summary>
    /// Public entry point that applies the current flag to all three sense types in one pass.
    /// </summary>
    public void _VisualizeSenses()
    {
      this._VisualizeSeeSense();
      this._VisualizeHearSense();
      this._VisualizeSmellSense();
    }
    private void HandleTargetClicked()
    {
      // A tutorial notification is sent on every click, before the flag is toggled.
      new ActionData(this, "senses2", ActionState.Active, null).Send("TUTORIAL");

      UnityEngine.Debug.Log("Visualzie Sense Button Clicked");


      this.DoVisualizeSenses = !this.DoVisualizeSenses;
      if (this._TargetButton != null)
      {
        this._TargetButton.Texture = (this.DoVisualizeSenses ? this.NormalTexture : this.SelectedTexture);
      }
      this._VisualizeSenses();
    }
  }
}
