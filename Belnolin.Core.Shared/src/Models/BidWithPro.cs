/*
 * The profile of one pro: names, bio, systems, an IsoCode, status, a landing page URL, a code and
 * a date of birth. It also holds response and review rates kept as strings, a price per board, two
 * caps on active boards (overall and per client), and public and expanded flags.
 */
using System;

namespace Belnolin.Core.Shared.Models
{
    public class BidWithPro
    {
        public string FirstName { get; set; }        
        public string LastName { get; set; }
        public string ShortBio { get; set; }
        public string Systems { get; set; }
        public string IsoCode { get; set; }
        public string Status { get; set; }
        public string LandingPageURL { get; set; }
        public string SecretCode { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string ResponseRate { get; set; }
        public string ReviewRate { get; set; }
        public int PricePerBoard { get; set; }
        public int MaxBoardsActive { get; set; }
        public int MaxBoardsActivePerClient { get; set; }
        public bool IsPublic { get; set; }
        public bool IsExpanded { get; set; }
    }
}
