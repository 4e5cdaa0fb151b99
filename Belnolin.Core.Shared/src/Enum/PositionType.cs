/*
 * Seats numbered from NotSet 0: West 1, North 2, East 3, South 4, None 5.
 */
namespace Belnolin.Core.Shared.Enum
{
    public enum PositionType
    {
        NotSet,
        West,
        North,
        East,
        South,
        None
    }
}
