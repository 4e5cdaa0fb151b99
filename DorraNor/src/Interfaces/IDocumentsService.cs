/*
 * Declares document operations: getting a connection string, listing documents by page with
 * optional date bounds, an unread-only flag and a content type id, listing content types,
 * forwarding by id, and reading by id.
 */
using DorraNor.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface IDocumentsService
    {
        Task<string> GetConnectionString();

        Task<List<Document>> GetDocuments(int page, DateTime? from = null, DateTime? to = null, bool unreadOnly = false, int? contentTypeId = null);

        Task<List<DocumentContentType>> GetContentTypes();

        Task ForwardToEmail(int documentId);

        Task<bool> Read(int documentId);
    }
}
