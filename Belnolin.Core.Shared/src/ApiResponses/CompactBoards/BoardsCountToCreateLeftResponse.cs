/*
 * Holds a nullable MaxBoards and a GuruName, with no board data.
 */
namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class BoardsCountToCreateLeftResponse
    {
        public int? MaxBoards { get; set; }
        public string GuruName { get; set; }
    }
}
