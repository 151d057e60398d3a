/*
 * Mounts the player on the assigned horse at Start, then removes this component so the mount
 * happens once.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerCharacterExtensions))]
public class EmbarkHorseOnStart : MonoBehaviour
{
	public Horse ObjectToEmbark;

	PlayerCharacterExtensions _player;

	private void Start()
	{
		_player = GetComponent<PlayerCharacterExtensions>();
		_player.EmbarkImmediately(ObjectToEmbark);
		
		Destroy(this);
	}
}
