/*
 * Backs a popup where the user confirms creating new boards, picking a count from one to five and
 * whether the boards share a topic. The count and topic commands update checked and count
 * properties, and hide nothing; count options are hidden only by SetupNumberOfBoardsVisibility,
 * which the caller runs with the number of active boards. IsBusy gates both commands by raising
 * change notifications for the command properties, so the bindings fetch new Command instances
 * whose can-execute checks read the current flag. CreateCommand packs the choices into a
 * CreateBoardsDto, publishes it through MessagingCenter and closes the popup, while CancelCommand
 * only closes it.
 */
using System;
using System.Windows.Input;
using DorraNor.Helpers;
using Prism.Mvvm;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin_Support.Enums;
using Xamarin_Support.Events.Dto;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// Every setter returns early when the value is unchanged, so PropertyChanged fires only on
    /// real changes.
    /// </summary>
    public class NewBoardConfirmPopupViewModel : BindableBase
    {
        /// <summary>
        /// Starts true, so unless the user answers "no", the created boards share one topic.
        /// </summary>
        private bool _isSameTopic = true;
        
        public bool IsSameTopic
        {
            get => _isSameTopic;
            set
            {
                // only execute if value changed
                if(_isSameTopic == value)
                {
                    return;
                }

                _isSameTopic = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts checked to match the default BoardsCount of 1, so the popup opens with option one
        /// selected.
        /// </summary>
        private bool _oneChecked = true;
        public bool OneChecked
        {
            get => _oneChecked;
            set
            {
                // only execute if value changed
                if(_oneChecked == value)
                {
                    return;
                }

                _oneChecked = value;
                OnPropertyChanged();
            }
        }

        private bool _threeVisible = true;
        public bool ThreeVisible
        {
            get => _threeVisible;
            set
            {
                // only execute if value changed
                if(_threeVisible == value)
                {
                    return;
                }

                _threeVisible = value;
                OnPropertyChanged();
            }
        }

        private bool _twoVisible = true;
        public bool TwoVisible
        {
            get => _twoVisible;
            set
            {
                // only execute if value changed
                if(_twoVisible == value)
                {
                    return;
                }

                _twoVisible = value;
                OnPropertyChanged();
            }
        }
        
        private bool _isBusy;
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // only execute if value changed
                if(_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                // The command properties build a new Command on every read, so raising their names
                // makes bindings read them again and pick up a can-execute check against the new
                // IsBusy value.
                OnPropertyChanged(nameof(SetTheSameTopicCommand));
                OnPropertyChanged(nameof(SetBoardCountCommand));
                OnPropertyChanged();
            }
        }
        
        private bool _twoChecked;
        public bool TwoChecked
        {
            get => _twoChecked;
            set
            {
                // only execute if value changed
                if(_twoChecked == value)
                {
                    return;
                }

                _twoChecked = value;
                OnPropertyChanged();
            }
        }

        private bool _threeChecked;
        public bool ThreeChecked
        {
            get => _threeChecked;
            set
            {
                // only execute if value changed
                if(_threeChecked == value)
                {
                    return;
                }

                _threeChecked = value;
                OnPropertyChanged();
            }
        }

        private bool _fourChecked;
        public bool FourChecked
        {
            get => _fourChecked;
            set
            {
                // only execute if value changed
                if(_fourChecked == value)
                {
                    return;
                }

                _fourChecked = value;
                OnPropertyChanged();
            }
        }

        private bool _fiveChecked;
        public bool FiveChecked
        {
            get => _fiveChecked;
            set
            {
                // only execute if value changed
                if(_fiveChecked == value)
                {
                    return;
                }

                _fiveChecked = value;
                OnPropertyChanged();
            }
        }

        private bool _isTopicBoard;
        public bool IsTopicBoard
        {
            get => _isTopicBoard;
            set
            {
                // only execute if value changed
                if(_isTopicBoard == value)
                {
                    return;
                }

                _isTopicBoard = value;
                OnPropertyChanged();
            }
        }
        
        private string _startNewBoardText;
        public string StartNewBoardText
        {
            get => _startNewBoardText;
            set
            {
                // only execute if value changed
                if(string.Equals(_startNewBoardText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _startNewBoardText = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Kept in step with the checked flags by SetBoardsCount; starts at 1 to match OneChecked.
        /// </summary>
        private int _boardsCount = 1;
        public int BoardsCount
        {
            get => _boardsCount;
            set
            {
                // only execute if value changed
                if(_boardsCount == value)
                {
                    return;
                }

                _boardsCount = value;
                OnPropertyChanged();
            }
        }

        private bool _isGuruPartner;
        public bool IsGuruPartner
        {
            get => _isGuruPartner;
            set
            {
                // only execute if value changed
                if(_isGuruPartner == value)
                {
                    return;
                }

                _isGuruPartner = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// The nickname fills the placeholder of the localized "NewBoardWithBody" format string,
        /// for example a nickname of "Ann" replaces {0} with "Ann".
        /// </summary>
        public NewBoardConfirmPopupViewModel(string nickName, bool isTopicBoard, bool isGuruPartner)
        {
            StartNewBoardText = string.Format(LocalizationResourceManager.Instance["NewBoardWithBody"], nickName);
            IsTopicBoard = isTopicBoard;
            IsGuruPartner = isGuruPartner;
        }

        /// <summary>
        /// Only ever hides options and never shows them again, so calling it twice with different
        /// counts leaves the union of what both calls hid.
        /// </summary>
        public void SetupNumberOfBoardsVisibility(int activeGuruBoardsCount)
        {
            // A count of 0 or less matches none of these branches and leaves every option visible.
            if (activeGuruBoardsCount >= 3)
            {
                ThreeVisible = false;
                TwoVisible = false;
            } 
            else if (activeGuruBoardsCount == 1)
            {
                // With one active board, only option three is hidden and option two stays visible.
                ThreeVisible = false;
            }
            else if (activeGuruBoardsCount == 2)
            {
                // Two active boards hide the same options as three or more.
                ThreeVisible = false;
                TwoVisible = false;
            }
            
        }
        
        /// <summary>
        /// A fresh Command is returned on each read, which is what lets the IsBusy notifications
        /// refresh its can-execute state.
        /// </summary>
        public ICommand SetTheSameTopicCommand => new Command<string>(SetTheSameTopic, CanSetTheSameTopic);

        private void SetTheSameTopic(string parameter)
        {
            IsBusy = true;
            // Only "yes" and "no" are recognised; any other parameter leaves IsSameTopic
            // unchanged.
            switch (parameter)
            {
                case "no":
                    IsSameTopic = false;
                    break;
                case "yes":
                    IsSameTopic = true;
                    break;
            }
            // The body runs synchronously, so IsBusy is already false again by the time the
            // command returns.
            IsBusy = false;
        }

        private bool CanSetTheSameTopic(string parameter)
        {
            return !IsBusy;
        }
        
        public ICommand SetBoardCountCommand => new Command<string>(SetBoardsCount, CanSetBoardsCount);

        /// <summary>
        /// Each recognised value clears all five flags first, so exactly one stays checked, and
        /// sets BoardsCount to the same number; for "3", ThreeChecked becomes true and BoardsCount
        /// 3.
        /// </summary>
        private void SetBoardsCount(string parameter)
        {
            IsBusy = true;
            // A parameter other than "1" through "5" changes neither the flags nor BoardsCount.
            switch (parameter)
            {
                case "1":
                    UnCheckNumbers();
                    OneChecked = true;
                    BoardsCount = 1;
                    break;
                case "2":
                    UnCheckNumbers();
                    TwoChecked = true;
                    BoardsCount = 2;
                    break;
                case "3":
                    UnCheckNumbers();
                    ThreeChecked = true;
                    BoardsCount = 3;
                    break;
                case "4":
                    UnCheckNumbers();
                    FourChecked = true;
                    BoardsCount = 4;
                    break;
                case "5":
                    UnCheckNumbers();
                    FiveChecked = true;
                    BoardsCount = 5;
                    break;
                }
            IsBusy = false;
        }

        
        /// <summary>
        /// Unchecking first keeps the option flags mutually exclusive.
        /// </summary>
        private void UnCheckNumbers()
        {
            OneChecked = false;
            TwoChecked = false;
            ThreeChecked = false;
            FourChecked = false;
            FiveChecked = false;
        }
        private bool CanSetBoardsCount(string parameter)
        {
            return !IsBusy;
        }


        public ICommand CreateCommand =>
            new Command(async () =>
                {
                    // The third argument is the inverse of IsTopicBoard, so a topic board passes
                    // false there.
                    var parameters = new CreateBoardsDto(BoardsCount, IsSameTopic, !IsTopicBoard);
                    // The send is queued onto the main thread and not awaited, so the popup close
                    // below is requested without waiting for delivery.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The sender type argument is BindableBase, so a subscriber must subscribe
                        // with BindableBase as its sender type to receive this message; the
                        // message name is the enum member's name, which is what the "G" format
                        // returns.
                        MessagingCenter.Send<BindableBase, CreateBoardsDto>(this, MessagingCenterEvents.OnCreateBoardsSendEvent.ToString("G"), parameters);
                    });
                    await PopupNavigation.Instance.PopAsync();
                });

        /// <summary>
        /// Closes the popup without publishing anything, so no boards are requested.
        /// </summary>
        public ICommand CancelCommand =>
            new Command(async () =>
            {
                await PopupNavigation.Instance.PopAsync();
            });

        
    }
    
}
