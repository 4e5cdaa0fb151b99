/*
 * Builds in code the board section of BoardPage: a vertical stack holding topic statistics, star
 * results, a final note and the bidding box. Every value and command comes from bindings to paths
 * on the page's BindingContext, so the view model must expose exactly these names; a path it lacks
 * throws nothing and leaves the control at its default. CreateBoardSection calls the static
 * helpers CreateStarRow for each star level and CreateBidOption for each call, then only places
 * the views they return.
 */
using DorraNor.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    public partial class BoardPage : NoTabBarPage
    {
        /// <summary>
        /// The order of Children in the returned stack sets the top-to-bottom order on screen:
        /// statistics, stars, final note, bidding box.
        /// </summary>
        private View CreateBoardSection()
        {
            var statisticLayout = new StackLayout();
            // The whole statistics block shows or hides as one through this flag, apart from
            // whatever values its labels hold.
            statisticLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNonStarterTopicStatisticVisible");

            var topicTitleLabel = new Label();
            // The dotted paths read through the NonStarterLevelTopicStatistic object on the
            // binding context, so all four labels depend on that object being set.
            topicTitleLabel.SetBinding(Label.TextProperty, "NonStarterLevelTopicStatistic.TopicTitle");

            var numberOfBoardsLabel = new Label();
            numberOfBoardsLabel.SetBinding(Label.TextProperty, "NonStarterLevelTopicStatistic.NumberOfBoards");

            var totalPointsLabel = new Label();
            totalPointsLabel.SetBinding(Label.TextProperty, "NonStarterLevelTopicStatistic.TotalPoints");

            var averageScoreLabel = new Label();
            averageScoreLabel.SetBinding(Label.TextProperty, "NonStarterLevelTopicStatistic.AverageScore");

            statisticLayout.Children.Add(topicTitleLabel);
            statisticLayout.Children.Add(numberOfBoardsLabel);
            statisticLayout.Children.Add(totalPointsLabel);
            statisticLayout.Children.Add(averageScoreLabel);

            var starsLayout = new StackLayout();
            // The buttons inside bind to StarsAreVisible while this parent binds to ShowStars, so
            // a button appears only when both flags are true.
            starsLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowStars");

            var showHideStarsButton = new Button();
            showHideStarsButton.SetBinding(VisualElement.IsVisibleProperty, "StarsAreVisible");
            showHideStarsButton.SetBinding(Button.CommandProperty, "ShowHideStarsCommand");

            // The caption is read from LocalizationResourceManager once, when the section is
            // built, and is not bound, so it keeps that text until the section is created again.
            var rankingButton = new Button { Text = LocalizationResourceManager.Instance["StarRanking"] };
            rankingButton.SetBinding(VisualElement.IsVisibleProperty, "StarsAreVisible");
            rankingButton.SetBinding(Button.CommandProperty, "ShowRankingCommand");

            starsLayout.Children.Add(showHideStarsButton);
            starsLayout.Children.Add(rankingButton);
            // Rows go from three stars down to one, so the highest level sits on top; each row
            // hides its content through its own flag.
            starsLayout.Children.Add(CreateStarRow("HasThreeStars", "StarResults3"));
            starsLayout.Children.Add(CreateStarRow("HasTwoStars", "StarResults2"));
            starsLayout.Children.Add(CreateStarRow("HasOneStar", "StarResults1"));

            var finalNoteLabel = new Label();
            finalNoteLabel.SetBinding(Label.TextProperty, "FinalNote");

            // The bidding box: shown on the player's turn or when the bidding box button opens it.
            var bidOptionsLayout = new StackLayout();
            bidOptionsLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowBiddingboard");
            // Fifteen options in fixed order: levels 1 to 7, the five strains, then X, XX and
            // Pass; each enabled path lets the view model switch off a call on its own.
            bidOptionsLayout.Children.Add(CreateBidOption("1", "OneChecked", "OneEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("2", "TwoChecked", "TwoEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("3", "ThreeChecked", "ThreeEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("4", "FourChecked", "FourEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("5", "FiveChecked", "FiveEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("6", "SixChecked", "SixEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("7", "SevenChecked", "SevenEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("C", "ClubsChecked", "ClubsEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("D", "DiamondsChecked", "DiamondsEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("H", "HeartsChecked", "HeartsEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("S", "SpadesChecked", "SpadesEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("NT", "NoTrumpChecked", "NoTrumpEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("X", "DoubletChecked", "DoubletEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("XX", "ReDoubletChecked", "ReDoubletEnabled"));
            bidOptionsLayout.Children.Add(CreateBidOption("Pass", "PassChecked", "PassEnabled"));

            // Places the call composed in the box once it is complete.
            var createCallButton = new Button { Text = LocalizationResourceManager.Instance["Confirm"] };
            createCallButton.SetBinding(Button.CommandProperty, "CreateCallCommand");
            // Added after the fifteen options, so Confirm sits below them in the box.
            createCallButton.SetBinding(VisualElement.IsEnabledProperty, "CreateCallEnabled");
            bidOptionsLayout.Children.Add(createCallButton);

            return new StackLayout
            {
                Children = { statisticLayout, starsLayout, finalNoteLabel, bidOptionsLayout }
            };
        }

        /// <summary>
        /// Image and result grid share one visibility path, so a row shows both parts or neither.
        /// </summary>
        private static View CreateStarRow(string hasStarsPath, string starResultsPath)
        {
            var starImage = new Image();
            starImage.SetBinding(VisualElement.IsVisibleProperty, hasStarsPath);

            var resultLayout = new Grid();
            resultLayout.SetBinding(VisualElement.IsVisibleProperty, hasStarsPath);

            // Both labels bind to the same text and set no row or column, so they share one Grid
            // cell and the later-added resultLabel is drawn over shadowLabel.
            var shadowLabel = new Label();
            shadowLabel.SetBinding(Label.TextProperty, starResultsPath);

            var resultLabel = new Label();
            resultLabel.SetBinding(Label.TextProperty, starResultsPath);

            resultLayout.Children.Add(shadowLabel);
            resultLayout.Children.Add(resultLabel);

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { starImage, resultLayout }
            };
        }

        private static View CreateBidOption(string bidding, string checkedPath, string enabledPath)
        {
            // InputTransparent lets taps pass to the grid's gesture instead of toggling the box,
            // so its check state changes only through the checkedPath binding.
            var checkBox = new CheckBox { InputTransparent = true };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, checkedPath);

            // The call travels as the command parameter ("1" to "7", "C", "D", "H", "S", "NT", "X",
            // "XX", "Pass"), as BidCommand reads it.
            var tapGesture = new TapGestureRecognizer { CommandParameter = bidding };
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "BidCommand");

            // StyleId joins "Bid" and the call, e.g. "Bid1", "BidNT" or "BidPass", giving each
            // option its own identifier; the label shows the raw call text, not a localized one.
            var option = new Grid { StyleId = "Bid" + bidding, Children = { checkBox, new Label { Text = bidding } } };
            option.GestureRecognizers.Add(tapGesture);
            option.SetBinding(VisualElement.IsEnabledProperty, enabledPath);

            return option;
        }
    }
}
