// Part of the backend stand-in: the players' mailbox documents. Every player gets the welcome
// documents of seed.json, as one-page PDF files on the stand-in's file share ("documents", one
// folder per player), the first time the mailbox is asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Belnolin.Core.Shared.ApiResponses.Dto;

namespace Bid72Server
{
    public partial class ServerState
    {
        public const string DocumentShare = "documents";

        public record SeedDocument(string Title, string Description, int ContentTypeId, string FileName);

        public class PlayerDocument
        {
            public int Id { get; set; }
            public int PlayerId { get; set; }
            public int ContentTypeId { get; set; }
            public string Title { get; set; }
            public string Description { get; set; }
            public string Folder { get; set; }
            public string FileName { get; set; }
            public DateTimeOffset Created { get; set; }
            public bool Read { get; set; }
        }

        /// <summary>A document mailed to a player's address (api/documents/{id}/forward).</summary>
        public record SentMail(string To, int DocumentId, DateTimeOffset Sent);

        List<DocumentContentTypeDto> _contentTypes;

        public List<DocumentContentTypeDto> ContentTypes => _contentTypes ??= SeedList<DocumentContentTypeDto>("documentContentTypes");

        public List<PlayerDocument> Documents { get; } = new List<PlayerDocument>();

        public List<SentMail> SentMails { get; } = new List<SentMail>();

        /// <summary>The player's documents, the welcome documents made on the first call.</summary>
        public List<PlayerDocument> DocumentsOf(Player player)
        {
            lock (this)
            {
                if (!Documents.Any(d => d.PlayerId == player.Id))
                {
                    var now = DateTimeOffset.UtcNow;
                    var welcome = SeedList<SeedDocument>("welcomeDocuments");
                    for (var i = 0; i < welcome.Count; i++)
                        Documents.Add(new PlayerDocument
                        {
                            Id = NextId(),
                            PlayerId = player.Id,
                            ContentTypeId = welcome[i].ContentTypeId,
                            Title = welcome[i].Title,
                            Description = welcome[i].Description,
                            Folder = "player-" + player.Id,
                            FileName = welcome[i].FileName,
                            // The first one listed comes first, newest first.
                            Created = now.AddSeconds(-i),
                        });
                }
                return Documents.Where(d => d.PlayerId == player.Id).ToList();
            }
        }

        public PlayerDocumentDto DtoOf(PlayerDocument document) => new PlayerDocumentDto
        {
            Id = document.Id,
            Title = document.Title,
            Description = document.Description,
            AzureShare = DocumentShare,
            AzureFolder = document.Folder,
            AzureFilename = document.FileName,
            Created = document.Created,
            Protected = ContentTypes.FirstOrDefault(t => t.Id == document.ContentTypeId)?.Protected ?? false,
            Read = document.Read,
        };

        /// <summary>A one-page A4 PDF with the title as its only line (ASCII; other characters become '?').</summary>
        public static byte[] Pdf(string title)
        {
            var text = new string(title.Select(c => c < 32 || c > 126 ? '?' : c).ToArray())
                .Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var content = "BT /F1 20 Tf 72 760 Td (" + text + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
