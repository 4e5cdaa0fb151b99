/*
 * Holds the sender id and read time of a board's last message; both setters are internal to this
 * assembly.
 */
using System;

namespace Belnolin.Core.Shared.ApiResponses
{
    public class BoardLastMessageResponseModel
    {
        public int SenderPlayerId { get; internal set; }
        public DateTime? MessageReadOnUtc { get; internal set; }
    }
}
