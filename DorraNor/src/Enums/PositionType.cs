/*
 * Four seats valued 1 to 4 in declared order, from North to West.
 */
namespace DorraNor.Enums
{
    public enum PositionType
    {
        North = 1,

        East,

        South,

        West
    }
}
