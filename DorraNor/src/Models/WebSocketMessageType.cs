/*
 * Two web socket message kinds, Bid and Chat, valued 0 and 1.
 */
using Prism.Mvvm;
using Microsoft.EntityFrameworkCore;
using System.Runtime.CompilerServices;

namespace DorraNor.Models
{
    public enum WebSocketMessageType
    {
        Bid,
        Chat
    }
}
