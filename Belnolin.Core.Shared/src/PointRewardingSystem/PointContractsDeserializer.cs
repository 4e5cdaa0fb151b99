/*
 * Turns a '|'-separated string into PointContracts, where each segment's position sets its points.
 * The first segment is worth 10 and each later one is worth one less. Blank segments still use up
 * a value but are dropped from the result. Example: "A||B" gives A at 10 and B at 8. Blank input
 * gives an empty array.
 */
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.Models;

namespace Belnolin.Core.Shared.PointRewardingSystem
{
    public static class PointContractsDeserializer
    {
        public static PointContracts[] Deserialize(string pointRewardedContracts)
        {
            var pointContractsList = new List<PointContracts>();
            if (string.IsNullOrWhiteSpace(pointRewardedContracts)) return pointContractsList.ToArray();

            var pointsWithContracts = pointRewardedContracts.Split('|');

            int points = 10;

            foreach (var contracts in pointsWithContracts)
            {
                if (string.IsNullOrWhiteSpace(contracts))
                {
                    pointContractsList.Add(PointContracts.CreateEmpty());
                    points--;
                }
                else
                {
                    pointContractsList.Add(PointContracts.Create(points, contracts));
                    points--;
                }
            }

            return pointContractsList.Where(item => !item.IsEmpty()).ToArray();
        }
    }
}
