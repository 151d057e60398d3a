using UnityEngine;

/// <summary>
/// Base for view controllers bound to a data object of type T.
/// </summary>
public class ViewControllerBase<T> : MonoBehaviour
{
    /// <summary>
    /// this is using a generic to create a rudimentary MVC pattern
    /// </summary>
    protected T _data;

    /// <summary>
    /// the data called will always be a viewmodel since we don't want to
    /// work directly on the client (to allow easy switching of backends) time to implement direct
    /// client-server communication
    /// </summary>
    public virtual T Data { get; set; }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
