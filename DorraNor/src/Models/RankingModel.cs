using System.Collections.Generic;

namespace DorraNor.Models
{
    /// <summary>
    /// The star ranking of the players who played with the same partner, as the backend returns it
    /// for bid72/ranking. Rankings is never null, so it can be copied into a collection directly.
    /// </summary>
    public class RankingModel
    {
        private List<Ranking> _rankings = new List<Ranking>();

        /// <summary>
        /// Lines of the ranking, best first.
        /// </summary>
        public List<Ranking> Rankings
        {
            get => _rankings;
            set => _rankings = value ?? new List<Ranking>();
        }

        /// <summary>
        /// Number of players ranked, shown in the ranking title.
        /// </summary>
        public int TotalNumOfPlayers { get; set; }
    }
}
