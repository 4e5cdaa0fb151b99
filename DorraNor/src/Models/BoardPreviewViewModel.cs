/*
 * Wraps either an active-board preview or a finished-board preview, so one item type can hold both
 * kinds; IsActiveBoard tells bound views which kind it holds. Each constructor, and the factory
 * that calls it, sets only one of the two properties and leaves the other null.
 */
using Prism.Mvvm;

namespace DorraNor.Models
{
	public class BoardPreviewViewModel : BindableBase
    {
        #region Property ActiveBoard
        private ActiveBoardPreviewViewModel _activeBoard;

        public ActiveBoardPreviewViewModel ActiveBoard
        {
            get { return _activeBoard; }
            set
            {
                if (Equals(_activeBoard, value)) return;
                _activeBoard = value;
                // IsActiveBoard has no setter, since it is computed from ActiveBoard; raising its
                // notice here makes bindings on it re-read after ActiveBoard changes.
                OnPropertyChanged(nameof(IsActiveBoard));
                OnPropertyChanged(nameof(ActiveBoard));
            }
        }
        #endregion

        #region Property FinishedBoard
        private FinishedBoardPreviewViewModel _finishedBoard;

        public FinishedBoardPreviewViewModel FinishedBoard
        {
            get { return _finishedBoard; }
            set
            {
                if (Equals(_finishedBoard, value)) return;
                _finishedBoard = value;
                OnPropertyChanged(nameof(FinishedBoard));
            }
        }
        #endregion

        public BoardPreviewViewModel(ActiveBoardPreviewViewModel activeBoard)
        {
            ActiveBoard = activeBoard;
        }

        public BoardPreviewViewModel(FinishedBoardPreviewViewModel finishedBoard)
        {
            FinishedBoard = finishedBoard;
        }

        /// <summary>
        /// Each factory just forwards to the matching constructor, which picks the kind of board
        /// this preview holds.
        /// </summary>
        public static BoardPreviewViewModel CreateActiveBoardModel(ActiveBoardPreviewViewModel activeBoard)
        {
            return new BoardPreviewViewModel(activeBoard);
        }

        public static BoardPreviewViewModel CreateFinishedBoardModel(FinishedBoardPreviewViewModel finishedBoard)
        {
            return new BoardPreviewViewModel(finishedBoard);
        }

        /// <summary>
        /// True whenever ActiveBoard is non-null; a preview built with a null active board reports
        /// false.
        /// </summary>
        public bool IsActiveBoard => ActiveBoard != null;
    }
}
