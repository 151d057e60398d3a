/*
 * Holds an input field reference for choosing a user name; its Start and OnSubmit do nothing.
 */
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.Web;
using UnityEngine;

public class ChooseUserNameBehaviour : MonoBehaviour
{
    #region public members

    public GameObject InputField;

    #endregion

    #region methods

    void Start()
    {
    }

    public void OnSubmit()
    {
    }

    #endregion
}
