/*
 * Declares a version check that returns an AppVersionResponse and a version update that takes no
 * arguments.
 */
using System.Threading.Tasks;
using Xamarin_Support.Models;
using DorraNor.Models;
using Belnolin.Core.Shared.ApiResponses;

namespace DorraNor.Interfaces
{
    public interface IVersionService
    {
        Task<AppVersionResponse> CheckVersion();

        Task UpdateVersionAsync();
    }
}
