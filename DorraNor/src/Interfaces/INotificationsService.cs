/*
 * Declares asynchronous subscribe and unsubscribe calls that take no arguments.
 */
using System.Threading.Tasks;
using DorraNor.Models;

namespace DorraNor.Interfaces
{
    public interface INotificationsService
    {
        Task SubscribeAsync();

        Task UnsubcribeAsync();
    }
}
