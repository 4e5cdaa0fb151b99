/*
 * Wraps players in an array built once with ToArray; the public setter can still replace it.
 */
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.Models;

namespace Belnolin.Core.Shared.ApiResponses
{
    public class PlayerResponse
    {
        public PlayerResponse(IEnumerable<PlayerModel> players)
        {
            Players = players.ToArray();
        }

        public PlayerModel[] Players { get; set; }
    }
}
