/*
 * Lets a button toggle the hit-zone display on every NPCBaseWithBodyParts in the scene. Initialize
 * hooks the click and keeps the button. Each click flips the flag, swaps the button texture and
 * pushes the flag to all such NPCs found at that moment.
 */
using Evolution.IndianHunter.GUI;
using Evolution.IndianHunter.GUI.Controls;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI.Converter;
using System;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Behaviours
{
  public class VisualizeHitZonesBehaviour : BehaviourGenericBase<IHButton>
  {
    private bool _DoVisualizeBisonHitZones;
    private IHButton _TargetButton;
    private Texture _SelectedTexture;
    private Texture _NormalTexture;
    [XmlTypeConverter(typeof(TextureConverter))]
    public Texture SelectedTexture
    {
      get
      {
        return this._SelectedTexture;
      }
      set
      {
        // Once a button is attached, setting either texture applies it to the button at once,
        // whatever the current state.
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
    protected override void Deinitialize(IHButton target)
    {
      target.Click -= new Action(this.HandleTargetClicked);
    }
    protected override void Initialize(IHButton target)
    {
      target.Click += new Action(this.HandleTargetClicked);
      this._TargetButton = target;
    }
    private void _VisualizeBisonHitZones()
    {
      // FindObjectsOfType returns only active loaded objects, so NPCs spawned later keep their own
      // setting until the next click.
      NPCBaseWithBodyParts[] array = UnityEngine.Object.FindObjectsOfType(typeof(NPCBaseWithBodyParts)) as NPCBaseWithBodyParts[];
      if (array != null && array.Length > 0)
      {
        NPCBaseWithBodyParts[] array2 = array;
        for (int i = 0; i < array2.Length; i++)
        {
          NPCBaseWithBodyParts nPCBaseWithBodyParts = array2[i];
          if (nPCBaseWithBodyParts != null)
          {
            nPCBaseWithBodyParts.VisualizeBodyParts = this._DoVisualizeBisonHitZones;
          }
        }
      }
    }
    private void HandleTargetClicked()
    {
      this._DoVisualizeBisonHitZones = !this._DoVisualizeBisonHitZones;
      // On shows NormalTexture and off shows SelectedTexture.
      this._TargetButton.Texture = (this._DoVisualizeBisonHitZones ? this.NormalTexture : this.SelectedTexture);
      this._VisualizeBisonHitZones();
    }
    /// <summary>
    /// Needs Initialize to have run, since it writes to the stored button. It resets the flag and
    /// the texture but does not push the flag to the NPCs.
    /// </summary>
    public void resetButton()
    {
      this._DoVisualizeBisonHitZones = false;
      this._TargetButton.Texture = (this._DoVisualizeBisonHitZones ? this.NormalTexture : this.SelectedTexture);
    }
  }
}
