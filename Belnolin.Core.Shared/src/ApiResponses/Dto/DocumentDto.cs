/*
 * Document metadata: id, title, description, the Azure share, folder and filename strings, a
 * creation time and a protected flag.
 */
using System;

namespace Belnolin.Core.Shared.ApiResponses.Dto
{
    public class DocumentDto
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string AzureShare { get; set; }
        public string AzureFolder { get; set; }
        public string AzureFilename { get; set; }
        public DateTimeOffset Created { get; set; }
        public bool Protected { get; set; }
    }

    /// <summary>
    /// Adds a per-player Read flag to the base document fields.
    /// </summary>
    public class PlayerDocumentDto : DocumentDto
    {
        public bool Read { get; set; }
    }
}
