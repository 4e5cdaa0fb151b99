/*
 * Bundles a compact board, an optional board limit and a name.
 */
namespace DorraNor.Models
{
    public class StartNewBoardModel
    {
        public BoardModel.CompactBoard CompactBoard { get; set; }
        public int? MaxBoards { get; set; }
        public string GuruName { get; set; }
    }
}
