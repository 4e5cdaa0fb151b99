/*
 * Builds the board page's layout in code and binds each control to view-model properties by name.
 * BindLayout creates the header buttons and labels, binds the carousel and the bidding-box button,
 * fills StickyCardsView with two hands and the board section, then installs the header as the
 * navigation bar's title view. CreateHand builds one seat's column of suit labels.
 * StickyCardsView's binding context is DisplayingBoard, so the hands and board section inside it
 * inherit that context and resolve their paths against the displayed board rather than the page's
 * view model.
 */
using System;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Prism.Navigation;
using DorraNor.ViewModels;
using DorraNor.Models;
using MR.Gestures;
using Grid = Xamarin.Forms.Grid;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Label = Xamarin.Forms.Label;
using Frame = Xamarin.Forms.Frame;
using PanCardView;
using DorraNor.Services;
using Xamarin_Support.Network;
using Newtonsoft.Json;
using Xamarin.Essentials;
using System.ComponentModel.DataAnnotations;
using PanCardView.Processors;

namespace DorraNor.Views
{
    public partial class BoardPage : NoTabBarPage
    {
        void OnClick_HandComplete(object sender, EventArgs e)
        {
        }

        #region "Carousel Layout Control"
        private void CarouselView_ItemSelectionChanged(object sender, DataTransferEventArgs e)
        {
        }

        // The carousel's selection change carries no data.
        private class DataTransferEventArgs : EventArgs { }
        #endregion

        #region "Layout"
        private void BindLayout()
        {
            // Binding paths are plain strings resolved at runtime against the binding context, so
            // a renamed view-model property breaks its binding without any compile error.
            Page.SetBinding(TitleProperty, new Binding("BoardTitle"));

            var titleLabel = new Label();
            titleLabel.SetBinding(Label.TextProperty, new Binding("BoardTitle"));

            var newGameButton = new Xamarin.Forms.Button { Text = "New game with partner" };
            // The button's visibility and its command come from two separate view-model
            // properties.
            newGameButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAbleToCreateNewBoardWithPartner"));
            newGameButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("CreateNewGameWithCommand"));

            var topicLabel = new Label();
            topicLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DisplayingBoard.IsTopicBoard"));
            topicLabel.SetBinding(Label.TextProperty, new Binding("DisplayingBoard.TopicName"));

            var notesButton = new Xamarin.Forms.Button { Text = "Notes" };
            notesButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("ToggleNotesCommand"));

            var chatButton = new Xamarin.Forms.ImageButton();
            chatButton.SetBinding(Xamarin.Forms.ImageButton.SourceProperty, new Binding("ChatIcon"));
            chatButton.SetBinding(Xamarin.Forms.ImageButton.CommandProperty, new Binding("ShowChatCommand"));

            // Items, selected index and selected item are all bound, so CurrentBoardIndex and
            // DisplayingBoard must point at the same entry of Auctions.
            CarouselView.SetBinding(PanCardView.CardsView.ItemsSourceProperty, new Binding("Auctions"));
            CarouselView.SetBinding(PanCardView.CardsView.SelectedIndexProperty, new Binding("CurrentBoardIndex"));
            CarouselView.SetBinding(PanCardView.CardsView.SelectedItemProperty, new Binding("DisplayingBoard"));

            var previousButton = new Xamarin.Forms.Button { Text = "Previous" };
            previousButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPreviousBoard"));
            previousButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("PreviousBoardCommand"));

            var nextButton = new Xamarin.Forms.Button { Text = "Next" };
            nextButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasNextBoard"));
            nextButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("NextBoardCommand"));

            var undoButton = new Xamarin.Forms.Button { Text = "Undo" };
            // The path goes through DisplayingBoard, so undo acts on whichever board is displayed,
            // and the binding re-resolves when DisplayingBoard raises a change.
            undoButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("DisplayingBoard.UndoCallCommand"));

            var hideButton = new Xamarin.Forms.Button { Text = "Hide" };
            hideButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("HideCurrentBoardCommand"));

            // This button sits inside StickyCardsView, but its path still starts from
            // DisplayingBoard.
            ShowHideBiddingBoxButton.SetBinding(Xamarin.Forms.Button.CommandProperty, new Binding("DisplayingBoard.ShowHideBiddingBoxCommand"));

            // Setting this context first means every child added below resolves its bindings
            // against the displayed board.
            StickyCardsView.SetBinding(BindingContextProperty, new Binding("DisplayingBoard"));
            // Grid.Children.Add takes column then row, so West goes to column 0 and East to column
            // 1, both in row 0.
            StickyCardsView.Children.Add(CreateHand("West"), 0, 0);
            StickyCardsView.Children.Add(CreateHand("East"), 1, 0);
            // The results and the bidding box of the displayed board, below both hands.
            var boardSection = CreateBoardSection();
            StickyCardsView.Children.Add(boardSection, 0, 1);
            // Spanning both columns keeps the board section under the two hands, matching their
            // combined width.
            Grid.SetColumnSpan(boardSection, 2);

            var busyIndicator = new Xamarin.Forms.ActivityIndicator();
            busyIndicator.SetBinding(Xamarin.Forms.ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

            var header = new Xamarin.Forms.StackLayout { Orientation = StackOrientation.Horizontal };
            header.Children.Add(titleLabel);
            header.Children.Add(topicLabel);
            header.Children.Add(newGameButton);
            header.Children.Add(notesButton);
            header.Children.Add(chatButton);
            header.Children.Add(previousButton);
            header.Children.Add(nextButton);
            header.Children.Add(undoButton);
            header.Children.Add(hideButton);
            header.Children.Add(busyIndicator);
            // The header replaces the navigation bar's default content, so its children are laid
            // out left to right there.
            NavigationPage.SetTitleView(this, header);
        }

        /// <summary>
        /// Builds one seat's column and returns it. Every binding path starts with the seat name,
        /// so for "West" the paths are WestHandVisible, WestSpades, WestHearts, WestDiamonds and
        /// WestClubs.
        /// </summary>
        private Xamarin.Forms.View CreateHand(string seat)
        {
            var hand = new Xamarin.Forms.StackLayout();
            hand.SetBinding(VisualElement.IsVisibleProperty, new Binding(seat + "HandVisible"));

            // Suits are added in this fixed order, so the labels stack from spades at the top down
            // to clubs.
            foreach (var suit in new[] { "Spades", "Hearts", "Diamonds", "Clubs" })
            {
                var suitLabel = new Label();
                suitLabel.SetBinding(Label.TextProperty, new Binding(seat + suit));
                hand.Children.Add(suitLabel);
            }

            // The seat name is fixed text and is added after the suits, so it appears beneath the
            // four suit labels.
            var seatLabel = new Label { Text = seat };
            seatLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(seat + "HandVisible"));
            hand.Children.Add(seatLabel);

            return hand;
        }
        #endregion

    }
}
