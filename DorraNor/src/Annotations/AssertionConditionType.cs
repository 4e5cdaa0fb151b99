/*
 * Four assertion conditions (true, false, null, not null), valued 0 to 3.
 */
namespace DorraNor.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE,

        IS_FALSE,

        IS_NULL,

        IS_NOT_NULL
    }
}
