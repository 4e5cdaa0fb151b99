using DorraNor.ViewModels;
using DorraNor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using System;

namespace DorraNor.Views
{
    public partial class BoardPage : NoTabBarPage
    {

        private void BiddingRound_Clicked(object sender, EventArgs e)
        {
            (this.BindingContext as BoardViewModel).AddBiddingCommand.Execute();
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selection also changes to null when an item is deselected, and that event has to be
            // ignored.
            if (e.SelectedItem != null)
            {
                // The cast gives null when the item is not a BiddingRound, and null is then
                // passed on.
                var bidDetail = e.SelectedItem as BiddingRound;
                (this.BindingContext as BoardViewModel).OnSelectItemAction(bidDetail);
                
            }
        }
    }
}
