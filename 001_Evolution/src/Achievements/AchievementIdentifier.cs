namespace Evolution.Achievements
{
    /// <summary>
    /// NumberOfAchievements must stay last so it equals the count of entries. Inserting entries in
    /// the middle shifts the numeric values of everything after them.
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
    }
   
}//end namespace Evolution.Achievements
