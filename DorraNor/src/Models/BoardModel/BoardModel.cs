using Prism.Mvvm;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using MR.Gestures;
using DorraNor.Controls;
using Belnolin.Core.Shared.Models;

namespace DorraNor.Models.BoardModel
{
    #region enums

    /// <summary>
    /// UnOpened is 0, so an unset status reads as UnOpened.
    /// </summary>
    public enum ObservingStatus
    {
        UnOpened,
        Opened
    }

    /// <summary>
    /// UnreadFirst is 0 and is also the default order in the repository queries.
    /// </summary>
    public enum BoardsOrder
    {
        /// <summary>
        /// Order boards such that unread one are at the top of the list. 
        /// </summary>
        UnreadFirst,
        /// <summary>
        /// Order boards, so that the most recent boards come at the top.
        /// </summary>
        MostRecentFirst
    }

    /// <summary>
    /// Describes the possible values of the status of a bridge hand.
    /// </summary>
    public enum BoardStatus
    {
        /// <summary>
        /// It is the player's turn.
        /// </summary>
        MyTurn = 1,
        /// <summary>
        /// It is the turn of the player's partner.
        /// </summary>
        PartnerTurn,
        /// <summary>
        /// All bidding has finished and the play has finished as well. 
        /// </summary>
        Finished
    }

    /// <summary>
    /// Starts at One = 1, so King is 13 and Ace is 14, the highest. 0 is not a defined value.
    /// </summary>
    public enum Value
    {
        One = 1,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine,
        Ten,
        Jack,
        Queen,
        King,
        Ace,
    }

    #endregion
}
