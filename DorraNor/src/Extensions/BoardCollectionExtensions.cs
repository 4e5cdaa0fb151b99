using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DorraNor.DTOs;
using DorraNor.Interfaces;
using DorraNor.ViewModels;

namespace DorraNor.Extensions
{
    /// <summary>
    /// Loading of the boards held by the board pager. Only the data containers (ActiveBoardDto /
    /// FinishedBoardDto) are filled; the pager rebuilds the shown board itself with
    /// UpdateActiveAuction / UpdateFinishedAuction. A board whose data is already loaded is not
    /// fetched again.
    /// </summary>
    public static class BoardCollectionExtensions
    {
        /// <summary>
        /// After a move forward: makes sure the board now shown (currentIndex) is loaded and
        /// preloads the one after it, wrapping from the last board to the first as the pager does.
        /// </summary>
        public static Task InitNextBoardAsync(this ObservableCollection<BoardViewModel> boards, IBid72Service bid72Service, bool finishedBoards, int currentIndex)
        {
            return InitNeighbourAsync(boards, bid72Service, finishedBoards, currentIndex, 1);
        }

        /// <summary>
        /// After a move back: makes sure the board now shown (currentIndex) is loaded and preloads
        /// the one before it, wrapping from the first board to the last.
        /// </summary>
        public static Task InitPreviousBoardAsync(this ObservableCollection<BoardViewModel> boards, IBid72Service bid72Service, bool finishedBoards, int currentIndex)
        {
            return InitNeighbourAsync(boards, bid72Service, finishedBoards, currentIndex, -1);
        }

        /// <summary>
        /// Loads the boards up to range places before and after the board at boardPosition
        /// (1-based), in one request per kind. The kind, active or finished, is taken from the
        /// board at boardPosition, which the caller has loaded already; a board that the active
        /// request does not return (it finished meanwhile) is loaded as a finished board.
        /// </summary>
        public static async Task InitClosestBoardsAsync(this ObservableCollection<BoardViewModel> boards, IBid72Service bid72Service, int boardPosition, int range)
        {
            if (boards == null || boards.Count == 0)
            {
                return;
            }

            var centerIndex = boardPosition - 1;
            if (centerIndex < 0 || centerIndex >= boards.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(boardPosition), boardPosition, $"The pager holds {boards.Count} boards");
            }

            var snapshot = boards.ToList();
            var finishedBoards = snapshot[centerIndex].FinishedAuction;

            var toLoad = new List<BoardViewModel>();
            var first = Math.Max(0, centerIndex - range);
            var last = Math.Min(snapshot.Count - 1, centerIndex + range);
            for (var index = first; index <= last; index++)
            {
                var board = snapshot[index];
                if (!IsLoaded(board) && !toLoad.Contains(board))
                {
                    toLoad.Add(board);
                }
            }

            await LoadAsync(toLoad, bid72Service, finishedBoards);
        }

        private static async Task InitNeighbourAsync(ObservableCollection<BoardViewModel> boards, IBid72Service bid72Service, bool finishedBoards, int currentIndex, int step)
        {
            if (boards == null || boards.Count == 0)
            {
                return;
            }

            if (currentIndex < 0 || currentIndex >= boards.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(currentIndex), currentIndex, $"The pager holds {boards.Count} boards");
            }

            var snapshot = boards.ToList();
            var current = snapshot[currentIndex];
            var neighbour = snapshot[(currentIndex + step + snapshot.Count) % snapshot.Count];

            var toLoad = new List<BoardViewModel>();
            if (!IsLoaded(current))
            {
                toLoad.Add(current);
            }

            if (!IsLoaded(neighbour) && !toLoad.Contains(neighbour))
            {
                toLoad.Add(neighbour);
            }

            await LoadAsync(toLoad, bid72Service, finishedBoards);
        }

        private static bool IsLoaded(BoardViewModel board) => board.ActiveBoardDto != null || board.FinishedBoardDto != null;

        private static async Task LoadAsync(List<BoardViewModel> boards, IBid72Service bid72Service, bool finishedBoards)
        {
            if (!boards.Any())
            {
                return;
            }

            var ids = boards.Select(board => board.BoardId).ToArray();
            var notLoaded = new List<BoardViewModel>();

            if (finishedBoards)
            {
                var dtos = await bid72Service.GetFinishedBoardsAsync(ids) ?? new FinishedBoardDto[0];
                foreach (var board in boards)
                {
                    var dto = dtos.FirstOrDefault(item => item != null && item.BoardId == board.BoardId);
                    if (dto != null)
                    {
                        board.SetupFinishedBoardDataContainer(dto);
                    }
                    else
                    {
                        notLoaded.Add(board);
                    }
                }
            }
            else
            {
                var dtos = await bid72Service.GetActiveBoardsAsync(ids) ?? new ActiveBoardDto[0];
                foreach (var board in boards)
                {
                    var dto = dtos.FirstOrDefault(item => item != null && item.BoardId == board.BoardId);
                    if (dto != null)
                    {
                        board.SetupActiveBoardDataContainer(dto);
                    }
                    else
                    {
                        notLoaded.Add(board);
                    }
                }
            }

            // A board missing from the batch answer has changed kind since the list was built
            // (an active board that finished), so it is asked for one by one.
            foreach (var board in notLoaded)
            {
                if (await bid72Service.IsFinishedBoardAsync(board.BoardId))
                {
                    board.SetupFinishedBoardDataContainer(await bid72Service.GetFinishedBoardAsync(board.BoardId));
                }
                else
                {
                    board.SetupActiveBoardDataContainer(await bid72Service.GetActiveBoardAsync(board.BoardId));
                }
            }
        }
    }
}
