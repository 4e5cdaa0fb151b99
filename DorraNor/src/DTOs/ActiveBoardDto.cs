/*
 * Board data for a game still in play, with lookups of the other East/West seat from a player id.
 */
namespace DorraNor.DTOs
{
    public class ActiveBoardDto : BaseBoardDto
    {
        public int GetOppositePlayerId(int currentPlayerId)
        {
            // Any id other than EastPlayerId yields East: with East 5 and West 9, 9 gives 5, 5
            // gives 9, and 7 gives 5.
            if (currentPlayerId != EastPlayerId)
                return EastPlayerId;

            return WestPlayerId;
        }
        public string GetOppositePlayerNickName(int currentPlayerId)
        {
            if (currentPlayerId != EastPlayerId)
                return EastPlayerName;

            return WestPlayerName;
        }
    }
}
