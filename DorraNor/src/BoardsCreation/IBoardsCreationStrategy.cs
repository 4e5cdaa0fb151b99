using System.Threading.Tasks;
using DorraNor.Interfaces;
using Prism.Services;

namespace DorraNor.BoardsCreation
{
    /// <summary>
    /// One way of creating several boards with a partner (random deals, or deals of a topic). The
    /// services come from BoardsCreationMethod, which the container builds.
    /// </summary>
    public interface IBoardsCreationStrategy
    {
        Task<BoardsCreationResult> CreateBoardsAsync(int partnerId, int boardsCount, IBid72Service bid72Service, ITopicService topicService, IPageDialogService dialogService);
    }
}
