/*
 * Popup view model that asks for a partner's first name. It hands the name back through the
 * inherited Confirm, or closes through Cancel. SetPartnerEmail fills the explanation text by
 * formatting a localized resource string with the partner's email.
 */
using DorraNor.Helpers;
using DorraNor.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class InvitePartnerConfirmationPopupViewModel : ConfirmationPopupBase<string>
    {
        private string _firstName;
        private string _firstNameExplanation;

        public string FirstName
        {
            get => _firstName;
            set
            {
                if (string.Equals(_firstName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _firstName = value;
                // Notifying ConfirmCommand makes bindings fetch a fresh command. That command
                // reads FirstName only when it executes.
                OnPropertyChanged(nameof(ConfirmCommand));
                OnPropertyChanged();
            }
        }

        public string FirstNameExplanation
        {
            get => _firstNameExplanation;
            set
            {
                if (string.Equals(_firstNameExplanation, value, StringComparison.Ordinal))
                {
                    return;
                }
                _firstNameExplanation = value;
                OnPropertyChanged();
            }
        }

        public void SetPartnerEmail(string email)
        {
            // The email is inserted into the format items of the localized FirstNameExplanation
            // string. If that string has no format item, the email does not appear.
            FirstNameExplanation = string.Format(LocalizationResourceManager.Instance["FirstNameExplanation"], email);
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    Cancel();
                });
            }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                return new Command(() =>
                {
                    Confirm(FirstName);
                });
            }
        }
    }
}
