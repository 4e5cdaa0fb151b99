/*
 * Generic asynchronous CRUD contract over T. It fetches single items by string id and lists
 * through an optional refresh flag that defaults to false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(T item);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
