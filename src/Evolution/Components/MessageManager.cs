/*
 * Base class for components that supply an array of Message objects through GetMessages.
 */
using UnityEngine;
using Evolution.Messages;

namespace Evolution.Components
{
    public abstract class MessageManager : MonoBehaviour
    {  
        public abstract Message[] GetMessages(); 
    }
}
