/*
 * Pairs a display title with the filter type it selects.
 */
using DorraNor.Enums;

namespace DorraNor.Models.BoardModel
{
    public class BoardFilter
    {
        public string Title { get; set; }
        public BoardFilterType FilterType { get; set; }
    }
}
