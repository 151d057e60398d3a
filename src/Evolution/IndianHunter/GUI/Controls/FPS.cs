/*
 * Shows an on-screen frames-per-second readout for debugging. Awake adds a GUIText, Start anchors
 * and sizes it, and Update averages frame rates over UpdateInterval seconds and recolors the text.
 */
using System;
using UnityEngine;

namespace Evolution.IndianHunter.GUI.Controls
{
	//Become child of GUIText after script has awakened, not too beautiful, but whatever. :)
	//It's just for debugging, anyway! :)
	public class Fps : MonoBehaviour
	{
		float _Accum;
		int _Frames;
		float _Timeleft;
		float _Fps;
		string _Format;

		public bool ShowFps = true;
		public float UpdateInterval = 0.5f;
		public float PosX = 0.5f;
		public float PosY = 1f;

		private void Awake()
		{
			gameObject.AddComponent<GUIText>();
		}

		void Start()
		{
			_Timeleft = UpdateInterval;
			guiText.anchor = TextAnchor.UpperCenter;
			guiText.fontSize = 20;
		}

		void Update()
		{
			if (ShowFps)
			{
				guiText.enabled = true;
				transform.position = new Vector3(PosX, PosY, 0);
				_Timeleft -= Time.deltaTime;
				// Adds one instantaneous rate per frame, using timeScale divided by deltaTime. For
				// example, 15 frames of 1/30 s add up to 450 over 0.5 s, and 450 / 15 = 30 FPS.
				_Accum += Time.timeScale/Time.deltaTime;
				++_Frames;

				if (_Timeleft <= 0.0)
				{
					_Fps = _Accum/_Frames;
					_Format = System.String.Format("{0:F2} FPS", _Fps);
					guiText.text = _Format;

					// Below 10 the text is red, from 10 up to under 30 it is yellow, and 30 or
					// more is green.
					if (_Fps < 10)
						guiText.material.color = Color.red;
					else if (_Fps < 30)
						guiText.material.color = Color.yellow;
					else
						guiText.material.color = Color.green;

					_Timeleft = UpdateInterval;
					_Accum = 0.0F;
					_Frames = 0;
				}
			}
			else
			{
				guiText.enabled = false;
			}
		}
	}
}
