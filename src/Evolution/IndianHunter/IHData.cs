	/*
	 * Holds inspector-assigned assets across scene loads: GUI styles, fonts, prefabs, weapon
	 * objects, audio clips, materials and textures. Awake keeps the object alive between scenes,
	 * publishes it as the static Instance, registers a set of the styles with StyleConverter and
	 * saves the original fonts. The load*Font methods then swap style fonts per language by
	 * loading them from Resources, and loadLatinFont puts the saved fonts back. A static list
	 * shared by every instance collects animation event data without duplicates until it is
	 * cleared.
	 */
	using System.Collections.Generic;
using Evolution.Common;
using Lanvovio.Mobile.UI.Converter;
using UnityEngine;

namespace Evolution.IndianHunter
{
	[AddComponentMenu("! EVO !/Misc/Data-Container")]
	public class IHData : MonoBehaviour
	{
		public GameObject InfoPrefab;

		public GUIStyle RegularText;
		public GUIStyle RegularTextAlignMiddle;
		public GUIStyle QuestDisplayTitle;
		public GUIStyle QuestDisplayDescription;
		public GUIStyle MenuButtons;
		public GUIStyle MenuButtons_2;
		public GUIStyle TimerButton;
		public GUIStyle RegularText_14;
		public GUIStyle RegularText_15;
		public GUIStyle RegularText_16;
		public GUIStyle RegularText_18;
		public GUIStyle RegularText_22;
		public GUIStyle PointText_25;
		public GUIStyle HighscoreBox;

		public GUISkin testSkin;
		public LayerMask DontPushLayer;

		/// <summary>
		/// Set in Awake. If more than one copy runs Awake, the last one wins.
		/// </summary>
		public static IHData Instance { get; private set; }
		/// <summary>
		/// Static, so it outlives any one instance and is emptied only by ClearAnimEvents.
		/// </summary>
		private static List<Character.AnimationEventData> AnimData = new List<Character.AnimationEventData>();

		/// <summary>
		/// Fonts captured in Awake so that loadLatinFont can restore them after a language switch.
		/// </summary>
		Font latinText;
		Font latinText_16;
		Font latinText_14;
		Font latinText_15;
		Font latinText_18;
		Font latinText_22;
		Font latinQuestDisplayTitle;
		Font latinQuestDisplayDescription;
		Font latinMenuButtons;

		public GameObject SmallParticleEmitter;

		public GameObject WeaponTargetArea;
		public GameObject VirtualSpear;
		public GameObject VirtualTomahawk;
		public GameObject VirtualArrow;
		public GameObject WeaponBow_0, WeaponBow_1;

		public AudioClip[] AudioClips;
		public string[] AudioNames;

		public AudioClip ButtonClickSound;
		public AudioClip ItemClickSound;
		public AudioClip PointsAddSound;
		public AudioClip PointsRemoveSound;
		public AudioClip ButtonActive, ButtonInactive_1, ButtonInactive_2;
		public AudioClip Bong;


		// Textures
		public Material BisonMat, HumanMat, HumanGlowMat, HorseMat, HorseGlowMat;
		public Texture BisonTex, BisonGlowTex, HumanTex, HumanGlowTex, HumanGlowLowTex, HorseTex, HorseGlowTex, HorseGlowLowTex;

		void Awake()
		{
			DontDestroyOnLoad(this.gameObject);

			Instance = this;

			StyleConverter.Register(QuestDisplayTitle);
			StyleConverter.Register(QuestDisplayDescription);
			StyleConverter.Register(MenuButtons);
			StyleConverter.Register(MenuButtons_2);
			StyleConverter.Register(TimerButton);
			StyleConverter.Register(RegularText);
			StyleConverter.Register(RegularTextAlignMiddle);
			StyleConverter.Register(RegularText_16);
			StyleConverter.Register(RegularText_18);
			StyleConverter.Register(RegularText_22);
			StyleConverter.Register(PointText_25);

			// These captures must run before any load*Font call. Otherwise a non-Latin font would
			// be saved here and later restored as the Latin one.
			latinText = RegularText.font;
			latinQuestDisplayTitle = QuestDisplayTitle.font;
			latinQuestDisplayDescription = QuestDisplayDescription.font;
			latinMenuButtons = MenuButtons.font;
			latinText_14 = RegularText_14.font;
			latinText_15 = RegularText_15.font;
			latinText_16 = RegularText_16.font;
			latinText_18 = RegularText_18.font;
			latinText_22 = RegularText_22.font;
		}

		/// <summary>
		/// AudioNames and AudioClips are matched by index: the name's position picks the clip. A
		/// missing name (negative index) gives false and a null clip. So does a name whose position
		/// lies past the end of AudioClips; for example, with three names and two clips, the third
		/// name fails.
		/// </summary>
		public bool GetSound(string name, out AudioClip sound)
		{
			int i = this.AudioNames.IndexOf(name);

			if (i > -1 && i < AudioClips.Length)
			{
				sound = AudioClips[i];
				return true;
			}

			sound = null;
			return false;
		}

		public static bool AddAnimEvent(Character.AnimationEventData data)
		{
			// Linear scan using IsTheSame. A duplicate is rejected with false and the list is left
			// unchanged.
			foreach(Character.AnimationEventData i in AnimData)
			{
				if (data.IsTheSame(i))
					return false;
			}

			AnimData.Add(data);

			return true;
		}

		public static void ClearAnimEvents()
		{
			AnimData.Clear();
		}

		/// <summary>
		/// RegularTextAlignMiddle gets RegularText's saved font, since Awake keeps none of its own.
		/// Styles not set here keep whatever font they hold.
		/// </summary>
		public void loadLatinFont()
		{
			RegularText.font = latinText;
			RegularTextAlignMiddle.font = latinText;
			QuestDisplayTitle.font = latinQuestDisplayTitle;
			QuestDisplayDescription.font = latinQuestDisplayDescription;
			MenuButtons.font = latinMenuButtons;
			RegularText_14.font = latinText_14;
			RegularText_15.font = latinText_15;
			RegularText_16.font = latinText_16;
			RegularText_18.font = latinText_18;
			RegularText_22.font = latinText_22;
		}

		/// <summary>
		/// Touches the same styles as loadLatinFont. Sizes 14 to 22 load their own sized assets,
		/// and the other five styles share the base asset. A resource that is missing or not a Font
		/// leaves the style with a null font.
		/// </summary>
		public void loadJapaneseFont()
		{
			RegularText.font = Resources.Load("Fonts/s1-mplus-1c-medium") as Font;
			RegularTextAlignMiddle.font = Resources.Load("Fonts/s1-mplus-1c-medium") as Font;
			QuestDisplayTitle.font = Resources.Load("Fonts/s1-mplus-1c-medium") as Font;
			QuestDisplayDescription.font = Resources.Load("Fonts/s1-mplus-1c-medium") as Font;
			MenuButtons.font = Resources.Load("Fonts/s1-mplus-1c-medium") as Font;
			RegularText_14.font = Resources.Load("Fonts/s1-mplus-1c-medium_14") as Font;
			RegularText_15.font = Resources.Load("Fonts/s1-mplus-1c-medium_15") as Font;
			RegularText_16.font = Resources.Load("Fonts/s1-mplus-1c-medium_16") as Font;
			RegularText_18.font = Resources.Load("Fonts/s1-mplus-1c-medium_18") as Font;
			RegularText_22.font = Resources.Load("Fonts/s1-mplus-1c-medium_22") as Font;
		}

		public void loadRussianFont()
		{
			RegularText.font = Resources.Load("Fonts/Tuffy") as Font;
			RegularTextAlignMiddle.font = Resources.Load("Fonts/Tuffy") as Font;
			QuestDisplayTitle.font = Resources.Load("Fonts/Tuffy") as Font;
			QuestDisplayDescription.font = Resources.Load("Fonts/Tuffy") as Font;
			MenuButtons.font = Resources.Load("Fonts/Tuffy") as Font;
			RegularText_14.font = Resources.Load("Fonts/Tuffy_14") as Font;
			RegularText_15.font = Resources.Load("Fonts/Tuffy_15") as Font;
			RegularText_16.font = Resources.Load("Fonts/Tuffy_16") as Font;
			RegularText_18.font = Resources.Load("Fonts/Tuffy_18") as Font;
			RegularText_22.font = Resources.Load("Fonts/Tuffy_22") as Font;
		}

		public void loadChineseFont()
		{
			RegularText.font = Resources.Load("Fonts/BabelStoneHanSelected") as Font;
			RegularTextAlignMiddle.font = Resources.Load("Fonts/BabelStoneHanSelected") as Font;
			QuestDisplayTitle.font = Resources.Load("Fonts/BabelStoneHanSelected") as Font;
			QuestDisplayDescription.font = Resources.Load("Fonts/BabelStoneHanSelected") as Font;
			MenuButtons.font = Resources.Load("Fonts/BabelStoneHanSelected") as Font;
			RegularText_14.font = Resources.Load("Fonts/BabelStoneHanSelected_14") as Font;
			RegularText_15.font = Resources.Load("Fonts/BabelStoneHanSelected_15") as Font;
			RegularText_16.font = Resources.Load("Fonts/BabelStoneHanSelected_16") as Font;
			RegularText_18.font = Resources.Load("Fonts/BabelStoneHanSelected_18") as Font;
			RegularText_22.font = Resources.Load("Fonts/BabelStoneHanSelected_22") as Font;
		}

	}
}
