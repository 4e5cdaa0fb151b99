/*
 * Holds a content type's id and title, plus a protected flag.
 */
namespace Belnolin.Core.Shared.ApiResponses.Dto
{
    public class DocumentContentTypeDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public bool Protected { get; set; }
    }
}
