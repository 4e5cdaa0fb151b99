using System;

namespace DorraNor.Models
{
    /// <summary>
    /// The mailbox filter chosen on MailboxFilterPage and handed back to MailboxPage under the
    /// "filter" navigation parameter. Every part is optional: null dates and content type and a
    /// false UnreadOnly leave the list unfiltered.
    /// </summary>
    public class MailboxFilter
    {
        /// <summary>
        /// First day of documents to list.
        /// </summary>
        public DateTime? From { get; set; }

        /// <summary>
        /// Last day of documents to list.
        /// </summary>
        public DateTime? To { get; set; }

        public bool UnreadOnly { get; set; }

        /// <summary>
        /// Id of a DocumentContentType, or null for every type.
        /// </summary>
        public int? ContentTypeId { get; set; }
    }
}
