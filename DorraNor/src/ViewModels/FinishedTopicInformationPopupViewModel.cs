/*
 * Holds a set of text and number values for a popup to display, plus two button commands that
 * close it. Whoever opens the popup fills the data properties and may set OKAction or
 * CancelAction; the view binds to all of them. Pressing either button runs its command, which
 * calls the matching callback and then pops the topmost popup from the Rg.Plugins.Popup navigation
 * stack. Each public property reads and writes one private field, and its setter raises
 * PropertyChanged only when the stored value actually changes, so bound controls refresh once per
 * real change.
 */
using System;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Xamarin.Forms;
using Belnolin.Core.Shared.Models;
using Prism.Mvvm;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// Every setter below follows the same sequence: compare with the stored value, return early if
    /// equal, store, then call Prism's RaisePropertyChanged so bindings re-read the property.
    /// </summary>
    public class FinishedTopicInformationPopupViewModel : BindableBase
    {
        /// <summary>
        /// Backing fields for the two button commands, which the constructor assigns; until then
        /// they are null.
        /// </summary>
        Command cancelCommand;

        Command okCommand;

        public Command CancelCommand
        {
            get
            {
                return this.cancelCommand;
            }

            set
            {
                // object.Equals accepts null on either side, so clearing an already-null command
                // or assigning the same instance again raises no notification.
                if (object.Equals(this.cancelCommand, value))
                {
                    return;
                }

                this.cancelCommand = value;
                // The raised name comes from nameof on the property, not the field, so bindings
                // listening for "CancelCommand" are notified even though the field is named
                // differently.
                this.RaisePropertyChanged(nameof(CancelCommand));
            }
        }

        public Command OKCommand
        {
            get
            {
                return this.okCommand;
            }

            set
            {
                if (object.Equals(this.okCommand, value))
                {
                    return;
                }

                this.okCommand = value;
                this.RaisePropertyChanged(nameof(OKCommand));
            }
        }

        /// <summary>
        /// Optional callbacks run when a button is pressed; leaving one null makes that button only
        /// close the popup.
        /// </summary>
        Action cancelAction;

        Action okAction;

        public Action CancelAction
        {
            get
            {
                return this.cancelAction;
            }

            set
            {
                // Delegates compare equal when they wrap the same method on the same target, so
                // assigning an equivalent delegate is treated as no change and raises nothing.
                if (object.Equals(this.cancelAction, value))
                {
                    return;
                }

                this.cancelAction = value;
                this.RaisePropertyChanged(nameof(CancelAction));
            }
        }

        public Action OKAction
        {
            get
            {
                return this.okAction;
            }

            set
            {
                if (object.Equals(this.okAction, value))
                {
                    return;
                }

                this.okAction = value;
                this.RaisePropertyChanged(nameof(OKAction));
            }
        }


        /// <summary>
        /// The command parameter is ignored and no can-execute check is given, so both buttons are
        /// always enabled. Command takes a delegate that returns nothing, so the button press does
        /// not wait for the async lambda, and PopAsync finishes in the background.
        /// </summary>
        public FinishedTopicInformationPopupViewModel()
        {
            CancelCommand = new Command(async _ => await Cancel());

            OKCommand = new Command(async _ => await OK());
        }

        /// <summary>
        /// The callback runs synchronously before the pop starts, so it executes while the popup is
        /// still on the navigation stack; the returned task completes when the pop completes.
        /// </summary>
        Task Cancel()
        {
            CancelAction?.Invoke();
            // PopAsync removes whatever popup is topmost, so if another popup was pushed above
            // this one, that one is closed instead.
            return PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Same sequence as Cancel; only the callback differs.
        /// </summary>
        Task OK()
        {
            OKAction?.Invoke();
            return PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Display data fields start as null for strings and 0 for ints until the opener assigns
        /// them.
        /// </summary>
        string eventDescription;

        string eventType;

        string languageCode;

        int eventRoundId;

        string eventRoundDescription;

        string dealSetCode;

        object bidPointsChargePerBoard;

        int seqNo;

        int numBoards;

        int boardsDealt;

        string statusText;

        int priceValue;

        string playerStatus;

        int yearValue;

        int nrValue;

        string installmentText;

        string partnerName;

        string startedText;

        int currentPlayerBidPointsValue;

        public string eventdescription
        {
            get
            {
                return this.eventDescription;
            }

            set
            {
                // Ordinal comparison is case-sensitive and exact, so changing "abc" to "ABC"
                // notifies, and null and "" count as different values, so switching between them
                // also notifies.
                if (string.Equals(this.eventDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.eventDescription = value;
                this.RaisePropertyChanged(nameof(eventdescription));
            }
        }

        public string eventtype
        {
            get
            {
                return this.eventType;
            }

            set
            {
                if (string.Equals(this.eventType, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.eventType = value;
                this.RaisePropertyChanged(nameof(eventtype));
            }
        }

        public string language
        {
            get
            {
                return this.languageCode;
            }

            set
            {
                if (string.Equals(this.languageCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.languageCode = value;
                this.RaisePropertyChanged(nameof(language));
            }
        }

        public int eventroundid
        {
            get
            {
                return this.eventRoundId;
            }

            set
            {
                // Because the field starts at 0, assigning 0 to a fresh instance is treated as no
                // change and raises no notification.
                if (this.eventRoundId == value)
                {
                    return;
                }

                this.eventRoundId = value;
                this.RaisePropertyChanged(nameof(eventroundid));
            }
        }

        public string eventrounddescription
        {
            get
            {
                return this.eventRoundDescription;
            }

            set
            {
                if (string.Equals(this.eventRoundDescription, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.eventRoundDescription = value;
                this.RaisePropertyChanged(nameof(eventrounddescription));
            }
        }

        public string dealsetcode
        {
            get
            {
                return this.dealSetCode;
            }

            set
            {
                if (string.Equals(this.dealSetCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.dealSetCode = value;
                this.RaisePropertyChanged(nameof(dealsetcode));
            }
        }

        /// <summary>
        /// Typed as object, so any value can be bound; the view decides how it is shown.
        /// </summary>
        public object bidpointschargeperboard
        {
            get
            {
                return this.bidPointsChargePerBoard;
            }

            set
            {
                // object.Equals uses the value's own Equals, so replacing a boxed int 5 with
                // another boxed int 5 is skipped, while replacing it with a boxed long 5 notifies,
                // because Int32.Equals returns false for a different type.
                if (object.Equals(this.bidPointsChargePerBoard, value))
                {
                    return;
                }

                this.bidPointsChargePerBoard = value;
                this.RaisePropertyChanged(nameof(bidpointschargeperboard));
            }
        }

        public int seqno
        {
            get
            {
                return this.seqNo;
            }

            set
            {
                if (this.seqNo == value)
                {
                    return;
                }

                this.seqNo = value;
                this.RaisePropertyChanged(nameof(seqno));
            }
        }

        public int numboards
        {
            get
            {
                return this.numBoards;
            }

            set
            {
                if (this.numBoards == value)
                {
                    return;
                }

                this.numBoards = value;
                this.RaisePropertyChanged(nameof(numboards));
            }
        }

        public int boardsdealt
        {
            get
            {
                return this.boardsDealt;
            }

            set
            {
                if (this.boardsDealt == value)
                {
                    return;
                }

                this.boardsDealt = value;
                this.RaisePropertyChanged(nameof(boardsdealt));
            }
        }

        public string status
        {
            get
            {
                return this.statusText;
            }

            set
            {
                // Text properties from here on use the same ordinal check, so only exact changes
                // reach the view.
                if (string.Equals(this.statusText, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.statusText = value;
                this.RaisePropertyChanged(nameof(status));
            }
        }

        public int price
        {
            get
            {
                return this.priceValue;
            }

            set
            {
                // Int properties compare by value; assigning 10 twice in a row raises one
                // notification, not two.
                if (this.priceValue == value)
                {
                    return;
                }

                this.priceValue = value;
                this.RaisePropertyChanged(nameof(price));
            }
        }

        public string playerstatus
        {
            get
            {
                return this.playerStatus;
            }

            set
            {
                if (string.Equals(this.playerStatus, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.playerStatus = value;
                this.RaisePropertyChanged(nameof(playerstatus));
            }
        }

        public int year
        {
            get
            {
                return this.yearValue;
            }

            set
            {
                if (this.yearValue == value)
                {
                    return;
                }

                this.yearValue = value;
                this.RaisePropertyChanged(nameof(year));
            }
        }

        public int nr
        {
            get
            {
                return this.nrValue;
            }

            set
            {
                if (this.nrValue == value)
                {
                    return;
                }

                this.nrValue = value;
                this.RaisePropertyChanged(nameof(nr));
            }
        }

        public string installment
        {
            get
            {
                return this.installmentText;
            }

            set
            {
                if (string.Equals(this.installmentText, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.installmentText = value;
                this.RaisePropertyChanged(nameof(installment));
            }
        }

        public string partner
        {
            get
            {
                return this.partnerName;
            }

            set
            {
                if (string.Equals(this.partnerName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.partnerName = value;
                this.RaisePropertyChanged(nameof(partner));
            }
        }

        public string started
        {
            get
            {
                return this.startedText;
            }

            set
            {
                if (string.Equals(this.startedText, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.startedText = value;
                this.RaisePropertyChanged(nameof(started));
            }
        }

        /// <summary>
        /// Same compare-store-notify pattern; the raised name is "currentPlayerBidPoints", matching
        /// the property rather than the field.
        /// </summary>
        public int currentPlayerBidPoints
        {
            get
            {
                return this.currentPlayerBidPointsValue;
            }

            set
            {
                if (this.currentPlayerBidPointsValue == value)
                {
                    return;
                }

                this.currentPlayerBidPointsValue = value;
                this.RaisePropertyChanged(nameof(currentPlayerBidPoints));
            }
        }


    }
}
