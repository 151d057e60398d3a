namespace Evolution.Achievements
{
    /// <summary>
    /// NumberOfAchievements equals the count of the entries before it. Inserting entries in the
    /// middle shifts the numeric values of everything after them, so later entries follow it.
    /// </summary>
    public enum AchievementIdentifier
    {
        Unspecified,

        // Level completions (silver chest)
        Level_1_Done,
        Level_3_Done,
        Level_6_Done,
        Level_7_Done,  
        Level_8_Done,
        Level_9_Done, 
        Level_10_Done,
        Level_11_Done,
        Level_12_Done,

        // Level objectives (golden chest)
        Level_1_Accuracy,
        Level_2_Onehit,
        Level_5_Waterhose,
        Level_5_Learn,
        Level_6_Fullscore,
        Level_7_Fast_Collect, 
        Level_7_Koyote_Onehit, 
        Level_10_Fast, 
        Level_11_Fast,
        General_Kill_Bear,
        General_Kill_Koyote,
        General_Kill_Bison,
        General_Kill_Wolf,
        Level_2_Bison,

        NumberOfAchievements,

        // Achievements the game code grants under these names. Their names become PlayerPrefs
        // keys (IH_ACHIEVEMENT_<name>), texture paths and window keys, so they are members of
        // their own, added after NumberOfAchievements (no code counts with it) so that no
        // existing value moves. The config has no platform id for them.
        HuntRabbit,
        HuntElch,
        FeatherTutor0,
        HuntBeaver,
        HuntBear,
        HuntMoose,
        HuntBison,
        HuntWolf,
        HuntLion,
        HuntRhino,
        RelicOfTheAncestors,
        YouDirtyCoyote,
        MaximumFeathers,
        MUTE_BISON_FRIST,
        HUNT_BISON_FRIST,
    }
   
}//end namespace Evolution.Achievements
