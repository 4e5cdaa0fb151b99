using Prism.Mvvm;
using Microsoft.EntityFrameworkCore;
using System.Runtime.CompilerServices;

namespace DorraNor.Models
{
    /// <summary>
    /// Menu entry kinds, valued from 0 (Profile) to 6 (Partnerships).
    /// </summary>
    public enum MenuType
    {
        Profile,
        Subscription,
        Bidpoints,
        Language,
        Mailbox,
        Feedback,
        Partnerships,
    }
}
