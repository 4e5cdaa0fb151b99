/*
 * Request pairing a board id with the note text to save.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class SaveNotesModel
    {
        public string Notes { get; set; }
        public int BoardId { get; set; }
    }
}
