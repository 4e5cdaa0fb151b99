/*
 * Declares a synchronous bool subscription check and an asynchronous popup that returns a bool.
 */
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface ISubscriptionService
    {
        bool CheckSubscription();

        Task<bool> ShowSubscriptionExpiredPopupAsync();
    }
}
