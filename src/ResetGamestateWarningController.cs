/*
 * Asks the player to confirm a reset: each button passes true or false to the OnResponse
 * subscribers and then destroys the popup, which it does even with no subscribers.
 */
using System;
using UnityEngine;

public class ResetGamestateWarningController : MonoBehaviour
{
    private Action<bool> _onResponse;

    public event Action<bool> OnResponse
    {
        add { _onResponse += value; }
        remove { _onResponse -= value; }
    }

    public void OnAccept()
    {
        if(_onResponse != null)
            _onResponse(true);

        Destroy(gameObject);
    }

    public void OnDecline()
    {
        if(_onResponse != null)
            _onResponse(false);

        Destroy(gameObject);
    }
}
