/*
 * Holds a board-filter choice as bindable state: a date range, a hidden-boards flag, a filter type
 * and an ordering. FinishedBoardsFilterPageViewModel builds one in Apply and returns it under the
 * "filter" navigation key. It reads one back in OnNavigatedTo to restore its controls. Each setter
 * ignores an unchanged value and otherwise raises PropertyChanged.
 */
using System;
using DorraNor.Enums;
using DorraNor.Models.BoardModel;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class BoardsFilter : BindableObject
    {
        /// <summary>
        /// Null bounds mean no date range; Apply sets both bounds or leaves both null.
        /// </summary>
        DateTime? _from;
        DateTime? _to;
        bool _includeHidden;
        BoardFilterType _type;
        BoardsOrder _order;

        public DateTime? From
        {
            get => _from;
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against a date as
                // different, so clearing a set date still notifies.
                if (Nullable.Equals(_from, value))
                    return;

                _from = value;
                OnPropertyChanged(nameof(From));
            }
        }

        public DateTime? To
        {
            get => _to;
            set
            {
                if (Nullable.Equals(_to, value))
                    return;

                _to = value;
                OnPropertyChanged(nameof(To));
            }
        }

        public bool IncludeHidden
        {
            get => _includeHidden;
            set
            {
                if (_includeHidden == value)
                    return;

                _includeHidden = value;
                OnPropertyChanged(nameof(IncludeHidden));
            }
        }

        public BoardFilterType Type
        {
            get => _type;
            set
            {
                if (_type == value)
                    return;

                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        public BoardsOrder Order
        {
            get => _order;
            set
            {
                if (_order == value)
                    return;

                _order = value;
                OnPropertyChanged(nameof(Order));
            }
        }
    }
}
