/*
 * Pairs a numeric identifier with a title, without validation.
 */
namespace DorraNor.Models
{
    public class DocumentContentType
    {
        public int Id { get; set; }

        public string Title { get; set; }
    }
}
