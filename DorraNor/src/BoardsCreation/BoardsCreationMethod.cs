using System.Threading.Tasks;
using DorraNor.Interfaces;
using Prism.Services;

namespace DorraNor.BoardsCreation
{
    /// <summary>
    /// Creates boards with the strategy and parameters set last: SetBoardsCreationStrategy and
    /// SetCreationParameters must both have run before the create call.
    /// </summary>
    public class BoardsCreationMethod
    {
        private readonly IBid72Service _bid72Service;
        private readonly ITopicService _topicService;
        private readonly IPageDialogService _dialogService;
        private IBoardsCreationStrategy _strategy;
        private int _partnerId;
        private int _boardsCount;

        public BoardsCreationMethod(IBid72Service bid72Service, ITopicService topicService, IPageDialogService dialogService)
        {
            _bid72Service = bid72Service;
            _topicService = topicService;
            _dialogService = dialogService;
        }

        public void SetBoardsCreationStrategy(IBoardsCreationStrategy strategy)
        {
            _strategy = strategy;
        }

        /// <summary>
        /// The partner to play the new boards with and how many boards to create.
        /// </summary>
        public void SetCreationParameters(int partnerId, int boardsCount)
        {
            _partnerId = partnerId;
            _boardsCount = boardsCount;
        }

        /// <summary>
        /// Runs the strategy.
        /// </summary>
        public Task<BoardsCreationResult> CreateBoardsAsync()
        {
            return _strategy.CreateBoardsAsync(_partnerId, _boardsCount, _bid72Service, _topicService, _dialogService);
        }
    }
}
