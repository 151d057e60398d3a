/*
 * Contract that instantiates a GameObject from a path under a given parent.
 */
using UnityEngine;

namespace Evolution
{
    public interface INGUIConnection
    {
        GameObject Instantiate(string path, GameObject parent);
    }
}
