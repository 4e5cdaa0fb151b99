using Prism.Mvvm;
using Microsoft.EntityFrameworkCore;
using System.Runtime.CompilerServices;

namespace DorraNor.Models
{
    /// <summary>
    /// Menu entry kinds, valued from 0 (Profile) to 5 (Feedback).
    /// </summary>
    public enum MenuType
    {
        Profile,
        Subscription,
        Bidpoints,
        Language,
        Mailbox,
        Feedback,
    }
}
