using UnityEngine;

/// <summary>
/// An entry of a RollOutControll menu. RollOutControll only holds a list of them; the entry has no
/// behaviour of its own.
/// </summary>
public class RollOutItem : MonoBehaviour
{
}
