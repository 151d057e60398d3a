namespace Evolution.IndianHunter.GUI
{
	/// <summary>
	/// Undefined is value 0 and is the default for an unset state. Every entry's value depends on
	/// its position, so new screens belong at the end, not beside related ones.
	/// </summary>
	public enum UIState
	{
		Undefined,
		MainMenu,
		LevelMenu,
		LevelMenu2,
		LevelMenu3,
		OptionMenu,
		/// <summary>
		/// Aka new area preview.
		/// </summary>
		NAPreview,
		IngameHUD,
		Highscores,
		Credits,
		ShopMenu,
		ShopMenu2,
		SplashScreen,
		DemoEndScreen,
		CodeValidation,
		GameOverScreen,
		Lexicon,
		Lexicon_Submenu,
		Lexicon_Detailview,
		Credits_Team,
		Credits_Sponsors,
		Credits_Support,
		Credits_Awards,
		ChallengeMenu,
		ModeSelectionMenu,
		LoginMenu,
		RegistrationMenu,
		ChallengeHighscores,
		Ranking_Main,
		RankingSelectionMenu,
		Map,
		ClanMenu,
		Loading,
		ConnectionError,
		AuthenticateScreen,
		FirstStartScreen,
		MigrationScreen,
		CharacterEditor,
		/// <summary>
		/// The Lak, Com and Pwn groups each list the same six pages in the same order. Keep them
		/// parallel if one group gets a new page.
		/// </summary>
		LakInfoMain,
		LakInfoWar,
		LakInfoHunt,
		LakInfoCloth,
		LakInfoAnimals,
		LakInfoTrad,
		ComInfoMain,
		ComInfoWar,
		ComInfoHunt,
		ComInfoCloth,
		ComInfoAnimals,
		ComInfoTrad,
		PwnInfoMain,
		PwnInfoWar,
		PwnInfoHunt,
		PwnInfoCloth,
		PwnInfoAnimals,
		PwnInfoTrad,
		/// <summary>
		/// The Tipi screens form one group, with TipiMainMenu as its first entry.
		/// </summary>
		TipiMainMenu,
		TipiMarketplace,
		TipiWeapons,
		TipiPotions,
		TipiItems,
		TipiBeaverSkin,
		ChallengeResultScreen,
		StatSelectionScreen,
		ShieldShop,
		ResetGamestateScreen,
		ForgotPasswordMenu,
		ChangePassword,
		InGameMenu
	}
}
