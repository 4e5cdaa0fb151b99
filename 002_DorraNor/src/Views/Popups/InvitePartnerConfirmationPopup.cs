using DorraNor.Helpers;
using DorraNor.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DorraNor.Views.Popups
{
    /// <summary>
    /// Asks for the first name of a partner who is invited by e-mail: the explanation naming the
    /// e-mail, a first-name entry, and Confirm / Cancel. Built in code; its bindings are those of
    /// InvitePartnerConfirmationPopupViewModel (FirstNameExplanation, FirstName, ConfirmCommand,
    /// CancelCommand).
    /// </summary>
    public class InvitePartnerConfirmationPopup : PopupPage
    {
        public InvitePartnerConfirmationPopup(InvitePartnerConfirmationPopupViewModel viewModel)
        {
            BindingContext = viewModel;

            var explanation = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            explanation.SetBinding(Label.TextProperty, nameof(InvitePartnerConfirmationPopupViewModel.FirstNameExplanation));

            var firstName = new Entry
            {
                StyleId = "FirstName",
                AutomationId = "FirstName",
                Keyboard = Keyboard.Text,
                Placeholder = LocalizationResourceManager.Instance["FirstName"]
            };
            firstName.SetBinding(Entry.TextProperty, nameof(InvitePartnerConfirmationPopupViewModel.FirstName), BindingMode.TwoWay);

            var cancel = new Button
            {
                StyleId = "CancelButton",
                AutomationId = "CancelButton",
                Text = LocalizationResourceManager.Instance["Cancel"]
            };
            cancel.SetBinding(Button.CommandProperty, nameof(InvitePartnerConfirmationPopupViewModel.CancelCommand));

            var confirm = new Button
            {
                StyleId = "ConfirmButton",
                AutomationId = "ConfirmButton",
                Text = LocalizationResourceManager.Instance["Confirm"]
            };
            confirm.SetBinding(Button.CommandProperty, nameof(InvitePartnerConfirmationPopupViewModel.ConfirmCommand));

            Content = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0),
                BackgroundColor = Color.White,
                HasShadow = false,
                Content = new StackLayout
                {
                    Spacing = 10,
                    Children =
                    {
                        explanation,
                        firstName,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.Center,
                            Children = { cancel, confirm }
                        }
                    }
                }
            };
        }
    }
}
