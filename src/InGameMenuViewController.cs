/*
 * Pause menu popup. Awake stops game time and disables the raycast listener, and OnDestroy
 * restores both. Every button path that closes the menu destroys the object, so the game resumes.
 */
using UnityEngine;
using Evolution.IndianHunter;
using Evolution.IndianHunter.World;
using Evolution.IndianHunter.GUI;

public class InGameMenuViewController : PopUpBase
{
    public Texture AnimalSensesActiveTexture;
    public Texture AnimalSensesInActiveTexture;
    public UITexture AnimalSensesButton;

    void Awake()
    {
        // A timeScale of 0 freezes time-based updates until OnDestroy sets it back to 1.
        Time.timeScale = 0f;
        RaycastListener.Instance.Active = false;

        UpdateAnimalSensesTexture();

        // The senses button is hidden while senses are locked, but its texture is still set first.
        AnimalSensesButton.gameObject.SetActive(StateManager.AreSensesUnlocked);
    }

    void OnDestroy ()
    {
        Time.timeScale = 1f;
        RaycastListener.Instance.Active = true;
    }

    public void OnOptionsClick()
    {
        StateManager.ActiveUI = UIState.OptionMenu;
    }

    public void OnRepeatLevelClick()
    {
        StateManager.RestartLevel();
        Close();
    }

    public void OnQuitLevelClick()
    {
        StateManager.LeaveLevel(false, false);
        Close();
    }

    public void OnAnimalSensesClick()
    {
        StateManager.AreSensesActive = !StateManager.AreSensesActive;
        UpdateAnimalSensesTexture();
    }

    /// <summary>
    /// Dismiss returns the UI state to the in-game HUD. Close, used after a restart or quit, leaves
    /// the state to those StateManager calls.
    /// </summary>
    public override void Dismiss()
    {
        Destroy(gameObject);
        StateManager.ActiveUI = Evolution.IndianHunter.GUI.UIState.IngameHUD;
    }

    private void Close()
    {
        Destroy(gameObject);
    }

    private void UpdateAnimalSensesTexture()
    {
        // The null check lets the menu work when no senses button is assigned.
        if(AnimalSensesButton != null)
        {
            AnimalSensesButton.mainTexture = StateManager.AreSensesActive ? AnimalSensesActiveTexture : AnimalSensesInActiveTexture;
        }
    }

}
