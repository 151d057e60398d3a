/*
 * Contract for a vehicle a driver can mount: it exposes seat, mount and camera transforms and
 * camera settings, takes movement input and reacts to embark triggers, buttons and completion
 * calls.
 */
using UnityEngine;
using Evolution.IndianHunter.Types;

public interface IDrivable
{
    GameObject GameObject { get; }
    GameObject Driver { get; }
    Transform MountTransform { get; }
    Transform DriverSeatTransform { get; }
    Transform CameraTarget { get; }
    CameraSettings CameraSettings { get; }
    CameraSettings CameraSettingsCombat { get; }

    /// <summary>
    /// Has a setter, unlike every other property here.
    /// </summary>
    float SpeedNormalized { get; set; }

    bool IsDriven { get; }
    bool IsBeingMounted { get; }

    EmbarkSide EmbarkSide { get; }

    void Move(float horizontal, float vertical, float force);

    void OnEmbarkTriggerEnter(Collider collider);
    void OnEmbarkTriggerExit(Collider collider);
    void OnEmbarkTriggerStay(Collider collider);
    void OnEmbarkButtonClick(GameObject go);
    void OnDisembarkButtonClick(GameObject go);

    /// <summary>
    /// Receives the driver once embarking finishes; disembark completion takes no driver.
    /// </summary>
    void OnEmbarkComplete(GameObject driver);
    void OnDisembarkComplete();
}
