/*
 * Pairs a newly created board with a nullable MaxBoards and a GuruName.
 */
namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class CreateBoardResponse
    {
        public NewBoardResponse NewBoard { get; set; }
        public int? MaxBoards { get; set; }
        public string GuruName { get; set; }
    }
}
