/*
 * Declares one asynchronous call that returns a list of MagazineContest models.
 */
using Belnolin.Core.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface IMagazineContestService
    {
        Task<List<MagazineContest>> GetMagazineContest();
    }
}
