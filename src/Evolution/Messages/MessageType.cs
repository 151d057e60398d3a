/*
 * Classifies messages into three kinds, numbered from zero in declaration order.
 */
namespace Evolution.Messages
{
    public enum MessageType
    {
        PlainText,

        CombatText,

        News,
    }
}
