/*
 * Holds a compact board as a plain object, plus a nullable MaxBoards and a GuruName.
 */
namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class CreateNewBoardResponse
    {
        public object CompactBoard { get; set; }
        public int? MaxBoards { get; set; }
        public string GuruName { get; set; }
    }
}
