/*
 * Declares a callback that receives a Quest, plus five quest states.
 */
namespace Evolution.Quests
{
    public delegate void QuestManagerStateHandler(Quest quest);

    public enum QuestState
    {
        /// <summary>
        /// Value zero, so an unassigned QuestState field reads as Inactive.
        /// </summary>
        Inactive,
        Active,
        Completed,
        Failed,
        Any,
    }
}
