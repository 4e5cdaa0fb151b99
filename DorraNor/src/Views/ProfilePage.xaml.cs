/*
 * Code-behind for a profile form that moves keyboard focus through its entries to the save control
 * and opens a delete popup sharing the page's binding context.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : NoTabBarPage
    {        
        public ProfilePage()
        {
            InitializeComponent();

            // Each Completed handler moves focus one step along: first name to last name, last
            // name to nickname, nickname to save.
            FirstName.Completed += FirstName_Completed;
            LastName.Completed += LastName_Completed;
            NickName.Completed += NickName_Completed;
        }

        private async void FirstName_Completed(object sender, EventArgs e)
        {
            LastName.Unfocus();
            // The target is unfocused, then focused again after a 100 ms wait; the two handlers
            // below repeat this pattern.
            await Task.Delay(100);
            LastName.Focus();
        }

        private async void LastName_Completed(object sender, EventArgs e)
        {
            NickName.Unfocus();
            await Task.Delay(100);
            NickName.Focus();
        }

        private async void NickName_Completed(object sender, EventArgs e)
        {
            Save.Unfocus();
            await Task.Delay(100);
            Save.Focus();
        }
        async void OnDeleteProfile(object sender, EventArgs e)
        {
            var deletePopup = new DeleteProfilePopup()
            {
                BindingContext = BindingContext
            };
            await Navigation.PushPopupAsync(deletePopup);
        }
    }
}
