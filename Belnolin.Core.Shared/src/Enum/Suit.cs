/*
 * Suits numbered from Club 0 up to Spade 3.
 */
namespace Belnolin.Core.Shared.Enum
{
    public enum Suit
    {
        Club,
        Diamond,
        Heart,
        Spade
    }
}
