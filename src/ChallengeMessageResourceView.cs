/*
 * Plain data component pairing a UILabel with a ResourceType, with no behaviour of its own.
 */
using Evolution.IndianHunter.Types;
using UnityEngine;

public class ChallengeMessageResourceView : MonoBehaviour
{
    public UILabel Label;
    public ResourceType ResourceType;
}
