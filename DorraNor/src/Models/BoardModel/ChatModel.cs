/*
 * Holds a player id and a nullable UTC read time.
 */
using System;

namespace DorraNor.Models.BoardModel
{
    public class ChatModel
    {
        public int PlayerId { get; set; }
        public DateTime? ReadDateUtc { get; set; }
    }
}
