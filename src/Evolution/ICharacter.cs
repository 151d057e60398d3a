/*
 * Contract that exposes a character's quest manager, inventory and sheet.
 */
namespace Evolution
{
    public interface ICharacter
    {
        Evolution.Quests.QuestManager Quests { get; }
        Inventory Inventory { get; }
        CharacterSheet Sheet { get; }
    }
}
