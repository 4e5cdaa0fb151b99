/*
 * Declares one asynchronous call that returns a list of BidWithPro models.
 */
using Belnolin.Core.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface IBoardService
    {
        Task<List<BidWithPro>> GetBidWithPros();
    }
}
