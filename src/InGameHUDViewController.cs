/*
 * Hides the mission widgets in levels whose ID starts with "REGION". In other levels it hides the
 * continue-journey button until a "leavelevelbutton" action arrives on the "GUIINVISIBLE" channel.
 */
using UnityEngine;
using Evolution;
using Evolution.IndianHunter;
using Evolution.IndianHunter.GUI;

public class InGameHUDViewController : MonoBehaviour
{
    public GameObject SpiritAnimal;
    public GameObject MissionGoal;
    public GameObject Points;
    public GameObject Timer;
    public GameObject ContinueJourney;

    void Awake()
    {
        if(!IsRegion())
        {
            // Only non-region levels subscribe; the handler is removed again in OnDestroy.
            EvoApplication.ActionChannels["GUIINVISIBLE"].Add(OnActionDataReceived);
			ContinueJourney.SetActive(false);
            return;
        }

        SpiritAnimal.gameObject.SetActive(false);
        MissionGoal.gameObject.SetActive(false);
        Points.gameObject.SetActive(false);
        Timer.gameObject.SetActive(false);
    }

    void OnActionDataReceived(ActionData data)
    {
        if(data.Name == "leavelevelbutton")
        {
			ContinueJourney.SetActive(true);
        }
    }

    private bool IsRegion()
    {
        return StateManager.LevelStates.Level.LevelID.ToString().ToUpper().StartsWith("REGION");
    }

    void OnDestroy()
    {
        // This runs even in region levels, where nothing was added to the channel.
        EvoApplication.ActionChannels["GUIINVISIBLE"].Remove(OnActionDataReceived);
    }

    public void OnLeaveLevel()
    {
        StateManager.LeaveLevel(true, false);
    }
}
