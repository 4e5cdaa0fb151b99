/*
 * Card ranks whose numbers equal the rank, with Jack to Ace as 11 to 14, so Ace compares highest.
 */
namespace Belnolin.Core.Shared.Enum
{
    public enum CardValue
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Ten = 10,
        Jack = 11,
        Queen = 12,
        King = 13,
        Ace = 14
    }
}
