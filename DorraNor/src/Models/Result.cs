/*
 * Ties a result id to a board id with three star text fields.
 */
namespace DorraNor.Models
{
    public class Result
    {
        public int ResultId { get; set; }
        public int BoardId { get; set; }
        public string Star1 { get; set; }
        public string Star2 { get; set; }
        public string Star3 { get; set; }
    }
}
