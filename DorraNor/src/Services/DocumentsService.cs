using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiResponses.Dto;
using DorraNor.Interfaces;
using DorraNor.Models;
using Xamarin_Support.Interfaces;

namespace DorraNor.Services
{
    /// <summary>
    /// The player's mailbox: documents, their content types, forwarding and read state. The files
    /// themselves live on a file share; GetConnectionString gives the caller the share's connection
    /// string to download them.
    /// </summary>
    public class DocumentsService : IDocumentsService
    {
        private readonly IHttpService _httpService;

        public DocumentsService(IHttpService httpService)
        {
            _httpService = httpService;
        }

        public Task<string> GetConnectionString()
        {
            return _httpService.GetAsync<string>("api/documents/connection-string");
        }

        /// <summary>
        /// One page of the player's documents. Page 0 is the first page; the backend picks the page
        /// size. Filters that are off are left out of the query.
        /// </summary>
        public async Task<List<Document>> GetDocuments(int page, DateTime? from = null, DateTime? to = null, bool unreadOnly = false, int? contentTypeId = null)
        {
            // For page 1, unread only and content type 3 the query is
            // "?page=1&unreadOnly=true&contentTypeId=3". Dates are sent as ISO 8601 round-trip text.
            var query = new List<string> { $"page={page}" };
            if (from.HasValue)
                query.Add("from=" + Uri.EscapeDataString(from.Value.ToString("o", CultureInfo.InvariantCulture)));
            if (to.HasValue)
                query.Add("to=" + Uri.EscapeDataString(to.Value.ToString("o", CultureInfo.InvariantCulture)));
            if (unreadOnly)
                query.Add("unreadOnly=true");
            if (contentTypeId.HasValue)
                query.Add($"contentTypeId={contentTypeId.Value}");

            var dtos = await _httpService.GetAsync<List<PlayerDocumentDto>>("api/documents?" + string.Join("&", query));

            // A null response becomes an empty list: the caller reads Count to stop loading more.
            if (dtos == null) return new List<Document>();

            return dtos.Where(dto => dto != null).Select(ToDocument).ToList();
        }

        public async Task<List<DocumentContentType>> GetContentTypes()
        {
            var dtos = await _httpService.GetAsync<List<DocumentContentTypeDto>>("api/documents/content-types");

            if (dtos == null) return new List<DocumentContentType>();

            return dtos.Where(dto => dto != null)
                .Select(dto => new DocumentContentType { Id = dto.Id, Title = dto.Title })
                .ToList();
        }

        /// <summary>
        /// The backend mails the document to the player's own address.
        /// </summary>
        public Task ForwardToEmail(int documentId)
        {
            return _httpService.PostAsync($"api/documents/{documentId}/forward");
        }

        /// <summary>
        /// Marks the document read for the player; returns the read state the backend now holds.
        /// </summary>
        public Task<bool> Read(int documentId)
        {
            return _httpService.PostAsync<bool>($"api/documents/{documentId}/read");
        }

        private static Document ToDocument(PlayerDocumentDto dto)
        {
            return new Document
            {
                Id = dto.Id,
                Title = dto.Title,
                Created = dto.Created,
                AzureShare = dto.AzureShare,
                AzureFolder = dto.AzureFolder,
                AzureFilename = dto.AzureFilename,
                Protected = dto.Protected,
                Read = dto.Read
            };
        }
    }
}
