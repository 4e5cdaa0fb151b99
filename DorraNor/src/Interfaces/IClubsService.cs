/*
 * Declares one asynchronous call that returns a list of Club models.
 */
using DorraNor.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface IClubsService
    {
        Task<List<Club>> GetClubs();
    }
}
