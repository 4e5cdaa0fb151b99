namespace DorraNor.Models
{
    /// <summary>
    /// One line of a star ranking.
    /// </summary>
    public class Ranking
    {
        /// <summary>
        /// 1-based place in the ranking.
        /// </summary>
        public int Position { get; set; }

        public string PlayerName { get; set; }

        /// <summary>
        /// Stars collected.
        /// </summary>
        public int Stars { get; set; }

        /// <summary>
        /// "green" marks the signed-in player's own line (see RankingColorConverter); other lines
        /// leave it empty.
        /// </summary>
        public string Color { get; set; }
    }
}
