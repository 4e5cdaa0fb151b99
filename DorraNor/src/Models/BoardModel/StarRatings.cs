/*
 * Holds a star count plus result text for one, two and three stars.
 */
namespace DorraNor.Models.BoardModel
{
    public class StarRatings
    {
        public int Stars { get; set; }
        public string OneStarResults { get; set; }
        public string TwoStarResults { get; set; }
        public string ThreeStarResults { get; set; }
    }
}
