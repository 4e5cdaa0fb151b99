/*
 * An immutable pair of a point value and its contracts string, built only through Create or
 * CreateEmpty because the constructor is private. IsEmpty looks only at the contracts string, so
 * the points play no part in it.
 */
namespace Belnolin.Core.Shared.Models
{
    public class PointContracts
    {
        private PointContracts(int points, string contracts)
        {
            Points = points;
            Contracts = contracts;
        }
        public int Points { get; }
        public string Contracts { get; }

        public static PointContracts Create(int points, string contracts)
        {
            return new PointContracts(points, contracts);
        }

        public static PointContracts CreateEmpty() => new PointContracts(0, null);

        public bool IsEmpty() => string.IsNullOrWhiteSpace(Contracts);
    }
}
