using System;
using Evolution;
using Evolution.IndianHunter.GUI;
using Evolution.Quests;
using UnityEngine;


/// <summary>
/// special type of popup for tutorial purposes
/// </summary>
public class TutorialViewController : PopUpBase
{
    /// <summary>
    /// close automatically after X seconds
    /// </summary>
    public bool closeAutomatically = false;

    public string TutorialIdentifier;

    private float _curTime = 0;

    /// <summary>
    /// when did it get closed automatically
    /// </summary>
    public float closeAfterSeconds = 10f;

    public bool destroyOnLevelChange = true;

    void Awake()
    {
        new ActionData(this, "TUTORIAL_OPENED", ActionState.NotSet, null).Send("TUTORIAL");
        EvoApplication.ActionChannels["QUESTS"].Add(OnQuestStateChanged);
    }

    private void OnQuestStateChanged(ActionData obj)
    {
        if(obj.Name != "STATE_CHANGE") return;
        var questSender = obj.Sender as Quest;
        if (questSender == null) return;
        if(questSender.Info.Name != TutorialIdentifier) return;
        // The popup closes when its own quest has either taken place or completed.
        if(obj.State == ActionState.HasTakenPlace || obj.State == ActionState.Completed)
        {
            Dismiss();
        }
    }

    void Update()
    {
        //close if there's a timeout
        if (!closeAutomatically)
            return;

        // Time runs at deltaTime times timeScale, so a paused game, timeScale 0, never times out.
        _curTime += Time.deltaTime * Time.timeScale;

        if (_curTime > closeAfterSeconds)
        {
            Dismiss();
        }
    }

    /// <summary>
    /// Only sends TUTORIAL_CLOSED and unsubscribes; the object is not destroyed here.
    /// </summary>
    public override void Dismiss()
    {
        try
        {
            new ActionData(this, "TUTORIAL_CLOSED", ActionState.NotSet, gameObject).Send("TUTORIAL");
            EvoApplication.ActionChannels["QUESTS"].Remove(OnQuestStateChanged);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Caught Exception " + ex + " while dismissing tutorialviewcontroller");
        }
        //now event shall inform the surrounding world
    }

    /// <summary>
    /// Destroyed on every scene load unless destroyOnLevelChange is cleared.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        //destroy on level change
        if (destroyOnLevelChange)
        {
            Destroy(gameObject);
        }
    }
}
