/*
 * Popup that replays a finished challenge between the player and an opponent. Initialize must run
 * first: it stores the challenge data, fills the name labels and dresses both character
 * controllers. Show then starts a coroutine that reveals each skill result one second apart. The
 * coroutine then plays a victory animation chain on the winner. Destroying the popup raises
 * ChallengeDone before the base cleanup.
 */
using UnityEngine;
using System.Collections;
using Evolution.IndianHunter.Web;
using System.Collections.Generic;
using System;
using System.Linq;
using Evolution.IndianHunter.Character.Player;
using Evolution.IndianHunter.World.Resources;
using Evolution.IndianHunter.Types;

public class ChallengeDisplayManager : PopUpBase
{
	private IHWebserviceManager.ChallengeData challengeData;
	private IHWebserviceManager.ChallengeUserData challengeUser;

	public ChallengePlayerController EnemyController;
	public ChallengePlayerController PlayerController;
	public List<SkillDisplayBehaviour> SkillDisplayBehaviours;
	/// <summary>
	/// Backing delegate of ChallengeDone. It is invoked only from OnDestroy.
	/// </summary>
	Action _challengeDone;

	public event Action ChallengeDone {
		add { _challengeDone += value; }
		remove { _challengeDone -= value; }
	}

	void Update()
	{
	}

	/// <summary>
	/// The enemy's equipment array is copied into a list. The player's equipment comes straight
	/// from IHWebserviceManager.Instance.
	/// </summary>
	internal void Initialize(IHWebserviceManager.ChallengeUserData ActChallenger, IHWebserviceManager.ChallengeData data)
	{
		challengeData = data;
		challengeUser = ActChallenger;

		// Set UI.
		EnemyNameLabel.text = ActChallenger.name;
		PlayerNameLabel.text = IHWebserviceManager.Instance.UserName;

		Debug.Log("Setting EnemyEquipment");
		foreach (string s in ActChallenger.attachedEquipment) {
			Debug.Log(s);
		}
		EnemyController.SetEquip(ActChallenger.attachedEquipment.ToList());
		Debug.Log("Setting Player Equipment");
		foreach (string s in IHWebserviceManager.Instance.AttachedEquipmentItems) {
			Debug.Log(s);
		}
		PlayerController.SetEquip(IHWebserviceManager.Instance.AttachedEquipmentItems);
	}

	public Transform CloseButton;
	public Transform SkipButton;
	public UILabel PlayerNameLabel;
	public UILabel EnemyNameLabel;

	internal void Show()
	{
		StartCoroutine(ShowElements());
	}

	/// <summary>
	/// Reads challengeData, so it fails if Initialize has not been called. Skill i goes to
	/// SkillDisplayBehaviours[i], so that list needs at least as many entries as skillList.
	/// </summary>
	IEnumerator ShowElements()
	{
		EnemyController.animation.playAutomatically = false;
		EnemyController.animation.playAutomatically = true;
		EnemyController.animation.Play("IdleA");
		Debug.Log(challengeData.skillList.Length);
		for (int i = 0; i < challengeData.skillList.Length; i++) {
			yield return new WaitForSeconds(1f);
			SkillDisplayBehaviours[i].Show(challengeData.skillList[i], null);
		}
		// Won picks the player as winner; otherwise the enemy wins and the player stays idle.
		ChallengePlayerController winner = challengeData.Won ? PlayerController : EnemyController;
		ChallengePlayerController loser = !challengeData.Won ? PlayerController : EnemyController;

		loser.animation.Play("IdleA");
		winner.animation.CrossFade("Jump", 0.2f);
		// Each wait is the clip length minus the 0.2 s fade, so the next CrossFade starts while
		// the clip ends. For example, a 1.0 s Jump clip gives a 0.8 s wait.
		yield return new WaitForSeconds(winner.animation.GetClip("Jump").length - 0.2f);

		winner.transform.animation.CrossFade("Spirit_call", 0.2f);
		yield return new WaitForSeconds(winner.animation.GetClip("Spirit_call").length - 0.2f);

		winner.transform.animation.CrossFade("GestureA", 0.2f);
		yield return new WaitForSeconds(winner.animation.GetClip("GestureA").length - 0.2f);

		winner.animation.CrossFade("IdleB", 0.2f);
	}

	/// <summary>
	/// The ChallengeDone subscribers run before base.OnDestroy, and only when at least one is
	/// attached.
	/// </summary>
	protected override void OnDestroy()
	{
		if (_challengeDone != null) {
			_challengeDone();
		}
		base.OnDestroy();
	}
}
