/*
 * Abstract MonoBehaviour base that declares no members of its own.
 */
using UnityEngine;

namespace Evolution.Web
{
    public abstract class WebServiceManager : MonoBehaviour
    {
        
    }
}
