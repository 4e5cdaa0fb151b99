/*
 * Pairs a display title with the board order it applies.
 */
namespace DorraNor.Models.BoardModel
{
    public class BoardsSorting
    {
        public string Title { get; set; }
        public BoardsOrder Order { get; set; }
    }
}
