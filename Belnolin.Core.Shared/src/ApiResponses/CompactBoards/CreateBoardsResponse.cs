/*
 * Holds the ids of the created boards as an array.
 */
namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class CreateBoardsResponse
    {
        public int[] CreatedBoardIds { get; set; }
    }
}
