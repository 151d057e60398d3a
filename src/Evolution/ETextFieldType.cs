/*
 * Kinds of text field, numbered zero to three in declared order.
 */
namespace Evolution
{
    public enum ETextFieldType
    {
        Username,
        Password,
        Email,
        PromotionCode
    }
}
