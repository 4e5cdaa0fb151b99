/*
 * Declares one asynchronous call that yields a token as a string.
 */
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface IFirebaseService
    {
        Task<string> GetTokenAsync();
    }
}
