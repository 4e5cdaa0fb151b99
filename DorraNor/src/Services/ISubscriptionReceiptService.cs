/*
 * Declares one asynchronous receipt send that takes no arguments and returns a bool.
 */
using System.Threading.Tasks;

namespace DorraNor.Services
{
    public interface ISubscriptionReceiptService
    {
        Task<bool> SendReceipt();
    }
}
