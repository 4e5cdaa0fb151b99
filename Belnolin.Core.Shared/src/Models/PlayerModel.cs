/*
 * Describes a player: identity, email, the club as both an id and a ClubDto, stars, invitation,
 * trial and days left, bid points, guru level, name and language. HasValidLicense and IsGuru are
 * computed rather than stored.
 */
using System;
using Belnolin.Core.Shared.ApiResponses.Dto;
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.Models
{
    public class PlayerModel
    {
        public int PlayerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NickName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Kept alongside Club; nothing here keeps the two in step.
        /// </summary>
        public int? ClubId { get; set; }
        public int? Stars { get; set; }
        public bool? IsInvited { get; set; }
        public DateTimeOffset TrialEndDate { get; set; }
        public int DaysLeft { get; set; }
        /// <summary>
        /// A DaysLeft of 0 or below makes this false; TrialEndDate is not read.
        /// </summary>
        public bool HasValidLicense => DaysLeft > 0;

        public int BidPoints { get; set; }

        /// <summary>
        /// Any level other than None counts as guru; Starter is the first guru level.
        /// </summary>
        public bool IsGuru => GuruLevel != DifficultyLevel.None;
        public DifficultyLevel GuruLevel { get; set; }

        public string PlayerName { get; set; }
        public string Language { get; set; }

        public ClubDto Club { get; set; }
        public bool RestoreSubscription { get; set; }
    }
}
