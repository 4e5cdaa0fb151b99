/*
 * Drives a page that lists topics grouped into difficulty levels and bundles. Players can select
 * topics, buy them with bid points, and start a new auction with the selected topics. On
 * appearing, the view model fetches player info for the bid-point balance. It then loads the topic
 * catalogue and the player's purchased topics, groups the catalogue into Level and Bundle objects,
 * marks purchased ones and recounts selections per level. Commands toggle selection through the
 * topic service, buy topics after a confirmation dialog, or navigate to the partner-selection page
 * with NewAuction set. IsBusy is shared state that gates the topic commands, and App.CurrentPlayer
 * is shared with the wider app and overwritten on each player refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Prism.Services;
using Prism.Navigation;
using Prism.Commands;
using Prism.AppModel;
using Prism.Mvvm;
using PanCardView.Extensions;
using SlideOverKit;
using Xamarin.Essentials;
using DorraNor.Interfaces;
using DorraNor.Helpers;
using Belnolin.Core.Shared;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Extensions;
using DorraNor.Models.Navigation;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// Holds the level tree in Levels, which LoadTopicsAsync replaces with a new collection on each
    /// load rather than editing in place.
    /// </summary>
    public class TopicsPageViewModel : BindableBase, INavigationAware, ILifeCycleAware
    {
        private readonly IPageDialogService _pageDialogService;
        private readonly ITopicService _topicService;
        private readonly INavigationService _navigationService;
        private readonly IBid72Service _bid72Service;
        /// <summary>
        /// Null until the first load; OnAppearing skips loading when no player info comes back, so
        /// it can stay null.
        /// </summary>
        private ObservableCollection<Level> levels;
        /// <summary>
        /// Copy of App.CurrentPlayer.BidPoints taken on appearing and on refresh; BuyTopicAsync
        /// compares prices against this copy, not against the service.
        /// </summary>
        private int bidPoints;
        private bool isBusy;
        private bool anyTopicsSelected;

        public TopicsPageViewModel(IPageDialogService pageDialogService, ITopicService topicService , INavigationService navigationService, IBid72Service bid72Service)
        {
            _pageDialogService = pageDialogService;
            _topicService = topicService;
            _navigationService = navigationService;
            _bid72Service = bid72Service;
        }
        
        public ObservableCollection<Level> Levels
        {
            get => levels;
            set
            {
                // Equals on two collections compares references here, so each new collection built
                // by LoadTopicsAsync raises a change even when the contents are the same.
                if (Equals(levels, value))
                {
                    return;
                }

                levels = value;
                RaisePropertyChanged();
            }
        }

        public int BidPoints {
            get { return bidPoints; }
            set {
                if (bidPoints == value) {
                    return;
                }

                bidPoints = value;
                RaisePropertyChanged ();
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value)
                {
                    return;
                }

                isBusy = value;
                // The command properties build a new Command on every get, so raising a change for
                // them makes bindings fetch a fresh instance whose CanExecute reads the new IsBusy
                // value. Nothing here calls ChangeCanExecute, so these notifications are what
                // refresh the enabled state of those buttons.
                RaisePropertyChanged(nameof(CreateNewRandomBoardCommand));
                RaisePropertyChanged(nameof(ToggleTopicSelectionCommand));
                RaisePropertyChanged(nameof(BuyTopicCommand));
                RaisePropertyChanged();
            }
        }

        public bool AnyTopicsSelected
        {
            get => anyTopicsSelected;
            set
            {
                if (anyTopicsSelected == value)
                {
                    return;
                }

                anyTopicsSelected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Declared as Command but built as Command&lt;Topic&gt;; the topic argument is ignored and
        /// only NewAuction is passed, so no topic ids reach the next page. With no current player,
        /// HasValidLicense ?? true lets the command run.
        /// </summary>
        public Command CreateNewRandomBoardCommand => new Command<Topic>(async(topic) =>
        {
            IsBusy = true;

            var navigationParameters = new NavigationParameters
            {
                {"NewAuction", true}
            };

            await _navigationService.NavigateAsync("SelectPartnerPage", navigationParameters);

            IsBusy = false;
        }, (topic) => !IsBusy && (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// Passes the topic's IsSelected value as it is when the command runs to the service, then
        /// recounts selections across the whole tree rather than adjusting one count.
        /// </summary>
        public Command<Topic> ToggleTopicSelectionCommand => new Command<Topic>(async (topic) =>
        {
            IsBusy = true;
            await _topicService.TogglePlayerTopicAvailabilityAsync(topic.Id, topic.IsSelected);
            RefreshSelectedTopicsCounters();
            IsBusy = false;
        }, (topic) => !IsBusy && (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// CanExecute also reads topic.IsPurchased, so a topic already bought cannot be bought
        /// again through this command.
        /// </summary>
        public Command<Topic> BuyTopicCommand => new Command<Topic>(async (topic) =>
        {
            IsBusy = true;
            await BuyTopicAsync(topic);
            IsBusy = false;
        }, (topic) => !IsBusy && !topic.IsPurchased && (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// Flips IsExpanded and BundlesVisible separately, so they stay equal only if they started
        /// equal; Level.Expand sets both to true together.
        /// </summary>
        public Command<Level> ShowHideBundlesCommand => new Command<Level>((level) =>
        {
            level.IsExpanded = !level.IsExpanded;
            level.BundlesVisible = !level.BundlesVisible;
        });

        public Command<Bundle> BundlePressedCommand => new Command<Bundle>((bundle) =>
        {
            bundle.IsExpanded = !bundle.IsExpanded;
            bundle.TopicsVisible = !bundle.TopicsVisible;
        });

        /// <summary>
        /// Reloads the topic tree first and the balance second; unlike OnAppearing it loads topics
        /// even when no player info comes back.
        /// </summary>
        public Command RefreshCommand => new Command(async () =>
        {
            IsBusy = true;
            await LoadTopicsAsync();
            await RefreshBidPointsAsync();
            IsBusy = false;
        });

        /// <summary>
        /// Not gated by IsBusy. Collects selected ids plus which difficulties they come from, for
        /// example one selected Starter topic and two Expert topics give three ids with
        /// StarterDifficultySelected and ExpertDifficultySelected true and
        /// IntermediateDifficultySelected false.
        /// </summary>
        public Command CreateNewBoardWithTopicsCommand => new Command(async () => {
            var topicsIds = GetSelectedTopicIds(out bool starterLevelSelected, out bool intermediateLevelSelected, out bool expertLevelSelected);

            var navigationParameters = new NavigationParameters
            {
                {"NewAuction", true},
                {"SelectedTopicsModel", new SelectedTopicsModel
                    {
                        ExpertDifficultySelected = expertLevelSelected,
                        IntermediateDifficultySelected = intermediateLevelSelected,
                        SelectedTopicIds = topicsIds,
                        StarterDifficultySelected = starterLevelSelected
                    }
                }
            }; 

            await _navigationService.NavigateAsync("SelectPartnerPage",navigationParameters);
        }, () => App.CurrentPlayer?.HasValidLicense ?? true);

        /// <summary>
        /// Order matters: purchases are applied to the freshly grouped list before it becomes
        /// Levels, and the counters are then taken from that new Levels collection.
        /// </summary>
        async Task LoadTopicsAsync ()
        {
            var groupedInDifficultyLevel = await GetTopicsAsync();
            var purchasedTopicIds = await GetPurchasedTopicIdsAsync();
            MarkPurchasedTopics(ref groupedInDifficultyLevel, purchasedTopicIds);
            Levels = new ObservableCollection<Level>(groupedInDifficultyLevel);
            RefreshSelectedTopicsCounters();
            // Raised explicitly because the setter only notifies on change, so bindings re-read
            // the flag after every load.
            RaisePropertyChanged(nameof(AnyTopicsSelected));
        }

        /// <summary>
        /// Walks each level's direct topics, then its bundle topics. GroupByLevelsAndBundles makes
        /// a separate Topic object when a row is both direct and in a bundle, so if both copies are
        /// selected the id is added twice. Reads Levels, so it relies on a completed load.
        /// </summary>
        int[] GetSelectedTopicIds(out bool starterLevelSelected, out bool intermediateLevelSelected, out bool expertLevelSelected)
        {
            var selectedTopicIds = new List<int>();
            starterLevelSelected = false;
            intermediateLevelSelected = false;
            expertLevelSelected = false;
            
            foreach (var level in Levels)
            {
                if(level.Topics != null)
                    foreach (var topic in level.Topics)
                    {
                        if (topic.IsSelected)
                        {
                            selectedTopicIds.Add(topic.Id);
                            DetermineTopicLevelSelection(level.Difficulty, ref starterLevelSelected, ref intermediateLevelSelected, ref expertLevelSelected);
                        }
                    }

                if (level.Bundles != null)
                    foreach (var bundle in level.Bundles)
                    {
                        foreach (var topic in bundle.Topics)
                        {
                            if (topic.IsSelected)
                            {
                                selectedTopicIds.Add(topic.Id);
                                DetermineTopicLevelSelection(level.Difficulty, ref starterLevelSelected, ref intermediateLevelSelected, ref expertLevelSelected);
                            }
                        }
                    }
            }

            return selectedTopicIds.ToArray();
        }

        /// <summary>
        /// Difficulties other than the three handled leave all flags unchanged, so the flags only
        /// ever go from false to true.
        /// </summary>
        public void DetermineTopicLevelSelection(DifficultyLevel difficulty, ref bool starterLevelSelected, ref bool intermediateLevelSelected, ref bool expertLevelSelected)
        {
            switch (difficulty)
            {
                case DifficultyLevel.Starter:
                    starterLevelSelected = true;
                    break;
                case DifficultyLevel.Intermediate:
                    intermediateLevelSelected = true;
                    break;
                case DifficultyLevel.Expert:
                    expertLevelSelected = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A price above the balance offers to buy bid points instead; an equal price is enough to
        /// buy. Example: Price 50 with BidPoints 40 asks whether to open ProductsPage, while
        /// BidPoints 50 asks to confirm the purchase. Cancel does nothing in either branch.
        /// </summary>
        async Task BuyTopicAsync(Topic topic)
        {
            if (topic.Price > BidPoints)
            {
                if (await _pageDialogService.DisplayAlertAsync(string.Format(LocalizationResourceManager.Instance["BuyTopicTitle"], topic.Title),
                    string.Format(LocalizationResourceManager.Instance["YourCurrentBalance"], BidPoints) + Environment.NewLine + string.Format(LocalizationResourceManager.Instance["TopicSelectedCost"], topic.Price) + Environment.NewLine + LocalizationResourceManager.Instance["BuyModeBidPointsQuestion"],
                    LocalizationResourceManager.Instance["Confirm"],
                    LocalizationResourceManager.Instance["Cancel"]))
                {
                   await BuyBidPointsAsync();
                }
            }
            else
            {
                if (await _pageDialogService.DisplayAlertAsync(string.Format(LocalizationResourceManager.Instance["BuyTopicTitle"], topic.Title),
                    string.Format(LocalizationResourceManager.Instance["YourCurrentBalance"], BidPoints)+ Environment.NewLine+ string.Format(LocalizationResourceManager.Instance["TopicSelectedCost"], topic.Price),
                    LocalizationResourceManager.Instance["Confirm"],
                    LocalizationResourceManager.Instance["Cancel"]))
                {
                    await ConfirmTopicPurchaseAsync(topic);
                }
            }
        }

        /// <summary>
        /// Only navigates; this method does not update BidPoints itself.
        /// </summary>
        private Task BuyBidPointsAsync() 
            => _navigationService.NavigateAsync("ProductsPage");

        async Task ConfirmTopicPurchaseAsync(Topic topic)
        {
            var purchaseResult = await _topicService.PurchaseTopicAsync(topic.Id);
            // A false Result ends the purchase with no dialog and no refresh.
            if (!purchaseResult.Result)
            {
                return;
            }

            // SetAsPurchased acts on the tapped topic object, which the reload below replaces with
            // new objects; the counter refresh here still counts the old tree.
            topic.SetAsPurchased();
            await RefreshBidPointsAsync();
            RefreshSelectedTopicsCounters();
            // The topics are reloaded before BuyTopicCommand clears IsBusy; the points are already
            // fresh.
            await LoadTopicsAsync();
        }

        /// <summary>
        /// For each topic found in purchasedTopics, marks it purchased and applies the stored
        /// IsEnabled value as its selection. Selected topics then open their level and bundle so
        /// they are visible after a load. Topics absent from purchasedTopics are left untouched.
        /// The lookup is a linear FirstOrDefault per topic.
        /// </summary>
        void MarkPurchasedTopics(ref List<Level> levels, PurchasedTopic[] purchasedTopics)
        {
            foreach (var level in levels)
            {
                if (level.Bundles != null)
                {
                    foreach (var bundle in level.Bundles)
                    {
                        foreach (var topic in bundle.Topics)
                        {
                            var purchasedTopic = purchasedTopics.FirstOrDefault(item => item.TopicId == topic.Id);
                            
                            if (purchasedTopic != null)
                            {
                                topic.SetAsPurchased();
                                topic.ApplySelectionState(purchasedTopic.IsEnabled);
                                if (topic.IsSelected)
                                {
                                    level.Expand();
                                    bundle.Expand();
                                }
                            }
                        }
                    }
                }

                if (level.Topics != null)
                {
                    foreach (var topic in level.Topics)
                    {
                        var purchasedTopic = purchasedTopics.FirstOrDefault(item => item.TopicId == topic.Id);
                        
                        if (purchasedTopic != null)
                        {
                            topic.SetAsPurchased();
                            topic.ApplySelectionState(purchasedTopic.IsEnabled);
                            if (topic.IsSelected)
                            {
                                level.Expand();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the purchased records, not bare ids. When the response or its list is null it
        /// returns an empty array, so MarkPurchasedTopics marks nothing.
        /// </summary>
        async Task<PurchasedTopic[]> GetPurchasedTopicIdsAsync()
        {
            var purchasedTopicsResponse = await this._topicService.GetPurchasedTopicsAsync();
            if (purchasedTopicsResponse?.PurchasedTopics == null)
            {
                return new PurchasedTopic[0];
            }

            return purchasedTopicsResponse.PurchasedTopics.ToArray();
        }

        /// <summary>
        /// A null response or topic list yields no levels, so Levels becomes an empty collection
        /// rather than null.
        /// </summary>
        async Task<List<Level>> GetTopicsAsync()
        {
            var topicsResponse = await this._topicService.GetTopicsAsync();
            if (topicsResponse?.Topics == null)
            {
                return new List<Level>();
            }

            return GroupByLevelsAndBundles(topicsResponse);
        }

        async Task RefreshBidPointsAsync()
        {
            // App.CurrentPlayer is overwritten here even when the call returns null.
            App.CurrentPlayer = await _bid72Service.GetPlayerInfo();
            // Without a player the balance keeps its last value, as in OnAppearing.
            if (App.CurrentPlayer == null)
            {
                return;
            }

            BidPoints = App.CurrentPlayer.BidPoints;
        }

        /// <summary>
        /// On a null player it clears IsBusy and returns before loading topics. Levels stays as it
        /// was, which is null before the first load.
        /// </summary>
        public async Task OnAppearing()
        {
            IsBusy = true;
            App.CurrentPlayer = await _bid72Service.GetPlayerInfo();
            if (App.CurrentPlayer == null)
            {
                IsBusy = false;
                return;
            }
            
            BidPoints = App.CurrentPlayer.BidPoints;
            await LoadTopicsAsync();

            IsBusy = false;
        }

        /// <summary>
        /// Returns a completed task because nothing here runs when the page disappears.
        /// </summary>
        public Task OnDisappearing()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// A row with TopicLevelId goes into that level's direct Topics, and a row with both
        /// BundleId and BundleLevelId goes into that bundle. A row can land in both places, and a
        /// row with neither is dropped. Levels are looked up by Id in one list for both keys, so a
        /// level created from a bundle row is reused by direct rows with the same id.
        /// </summary>
        List<Level> GroupByLevelsAndBundles(TopicResponse topicResponse)
        {
            var difficultyLevels = new List<Level>();
            var allBundles = new List<Bundle>();

            // The null-forgiving operator relies on GetTopicsAsync having already checked Topics
            // for null.
            foreach (var topic in topicResponse.Topics!)
            {
                if (topic.TopicLevelId != null)
                {
                    var relatedLevel = difficultyLevels.FirstOrDefault(l => l.Id == topic.TopicLevelId);
                    if (relatedLevel == null)
                    {
                        // The ?? -1 fallback cannot be taken because the id was checked above; a
                        // missing difficulty becomes the enum's default value.
                        relatedLevel = new Level
                        {
                            Id = topic.TopicLevelId ?? -1,
                            Difficulty = topic.TopicLevelDifficulty.GetValueOrDefault(),
                            Title = topic.TopicLevelTitle,
                            SortOrder = topic.TopicLevelSortOrder,
                            Topics = new ObservableCollection<Topic>(),
                            Bundles = new ObservableCollection<Bundle>(),
                        };
                        difficultyLevels.Add(relatedLevel);
                    }

                    relatedLevel.Topics.Add(new Topic
                    {
                        Id = topic.TopicId,
                        Price = topic.TopicPrice,
                        Title = topic.TopicTitle,
                        SortOrder = topic.TopicSortOrder
                    });
                }

                if (topic.BundleId != null && topic.BundleLevelId != null)
                {
                    var relatedLevel = difficultyLevels.FirstOrDefault(l => l.Id == topic.BundleLevelId);
                    if (relatedLevel == null)
                    {
                        relatedLevel = new Level
                        {
                            Id = topic.BundleLevelId ?? -1,
                            Difficulty = topic.BundleLevelDifficulty.GetValueOrDefault(),
                            Title = topic.BundleLevelTitle,
                            SortOrder = topic.BundleLevelSortOrder,
                            Topics = new ObservableCollection<Topic>(),
                            Bundles = new ObservableCollection<Bundle>(),
                        };
                        difficultyLevels.Add(relatedLevel);
                    }

                    // Bundles are looked up across all levels. A bundle therefore stays under the
                    // level of the first row that named it, even if a later row gives a different
                    // BundleLevelId.
                    var relatedBundle = allBundles.FirstOrDefault(l => l.Id == topic.BundleId);
                    if (relatedBundle == null)
                    {
                        relatedBundle = new Bundle
                        {
                            Id = topic.BundleId ?? -1,
                            Title = topic.BundleTitle,
                            SortOrder = topic.TopicBundleSortOrder,
                            Topics = new ObservableCollection<Topic>()
                        };
                        allBundles.Add(relatedBundle);
                        relatedLevel.Bundles.Add(relatedBundle);
                    }

                    // A bundle row builds its own Topic object, distinct from any object added to
                    // the level's direct Topics for the same row.
                    relatedBundle.Topics.Add(new Topic
                    {
                        Id = topic.TopicId,
                        Price = topic.TopicPrice,
                        Title = topic.TopicTitle,
                        SortOrder = topic.TopicSortOrder
                    });
                }
            }

            // Each collection is rebuilt in SortOrder; OrderBy is stable, so equal SortOrder keeps
            // the response order. Example: bundles with SortOrder 3, 1, 2 end up as 1, 2, 3.
            foreach (var difficultyLevel in difficultyLevels)
            {
                difficultyLevel.Bundles = new ObservableCollection<Bundle>(difficultyLevel.Bundles.OrderBy(b => b.SortOrder));
                difficultyLevel.Topics = new ObservableCollection<Topic>(difficultyLevel.Topics.OrderBy(t => t.SortOrder));
            }

            foreach (var bundle in allBundles)
            {
                bundle.Topics = new ObservableCollection<Topic>(bundle.Topics.OrderBy(t => t.SortOrder));
            }

            // Levels sort by SortOrder, and Difficulty only breaks ties between equal SortOrder
            // values.
            return difficultyLevels.OrderBy(level => level.SortOrder).ThenBy(level => level.Difficulty).ToList();
        }
        
        /// <summary>
        /// Clears AnyTopicsSelected first and sets it again on the first selected topic, so one
        /// pass can raise two changes. Each level's count sums its bundle and direct topics; for
        /// example, two selected in bundles plus one direct gives 3. Reads Levels, so it relies on
        /// a completed load.
        /// </summary>
        void RefreshSelectedTopicsCounters()
        {
            AnyTopicsSelected = false;
            foreach (var level in Levels)
            {
                var selectedTopics = 0;
                if (level.Bundles != null)
                {
                    foreach (var bundle in level.Bundles)
                    {
                        foreach (var topic in bundle.Topics)
                        {
                            if (topic.IsSelected)
                            {
                                selectedTopics++;
                                AnyTopicsSelected = true;
                            }
                        }
                    }
                }

                if (level.Topics != null)
                {
                    foreach (var topic in level.Topics)
                    {
                        if (topic.IsSelected)
                        {
                            selectedTopics++;
                            AnyTopicsSelected = true;
                        }
                    }
                }
                level.SetSelectedTopicsCount(selectedTopics);
            }
        }

        /// <summary>
        /// Both navigation callbacks are empty; loading happens in OnAppearing instead.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {   }

        public void OnNavigatedTo(INavigationParameters parameters)
        {   }
    }

    /// <summary>
    /// One difficulty level in the tree, holding direct Topics and Bundles; every setter notifies
    /// only when the value actually changes.
    /// </summary>
    public class Level : BindableBase
    {
        int id;
        string title;
        bool isExpanded;
        bool bundlesVisible;
        int topicsSelectedCount;
        DifficultyLevel difficulty;
        int sortOrder;
        ObservableCollection<Bundle> bundles;
        ObservableCollection<Topic> topics;

        public int Id
        {
            get => id;
            set
            {
                if (id == value)
                {
                    return;
                }

                id = value;
                RaisePropertyChanged();
            }
        }

        public string Title
        {
            get => title;
            set
            {
                // Titles compare ordinally, so a change in letter case alone still notifies.
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                RaisePropertyChanged();
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value)
                {
                    return;
                }

                isExpanded = value;
                RaisePropertyChanged();
            }
        }

        public bool BundlesVisible
        {
            get => bundlesVisible;
            set
            {
                if (bundlesVisible == value)
                {
                    return;
                }

                bundlesVisible = value;
                RaisePropertyChanged();
            }
        }

        public int TopicsSelectedCount
        {
            get => topicsSelectedCount;
            set
            {
                if (topicsSelectedCount == value)
                {
                    return;
                }

                topicsSelectedCount = value;
                RaisePropertyChanged();
            }
        }

        public DifficultyLevel Difficulty
        {
            get => difficulty;
            set
            {
                if (difficulty == value)
                {
                    return;
                }

                difficulty = value;
                RaisePropertyChanged();
            }
        }

        public int SortOrder
        {
            get => sortOrder;
            set
            {
                if (sortOrder == value)
                {
                    return;
                }

                sortOrder = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<Bundle> Bundles
        {
            get => bundles;
            set
            {
                if (Equals(bundles, value))
                {
                    return;
                }

                bundles = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<Topic> Topics
        {
            get => topics;
            set
            {
                if (Equals(topics, value))
                {
                    return;
                }

                topics = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Acts only when the bundles are hidden, then shows them and marks the level expanded. An
        /// already visible level is left alone, even if its IsExpanded is false.
        /// </summary>
        public void Expand()
        {
            if (!BundlesVisible)
            {
                BundlesVisible = true;
                IsExpanded = true;
            }
        }
        /// <summary>
        /// The count comes from RefreshSelectedTopicsCounters; the level does not compute it.
        /// </summary>
        public void SetSelectedTopicsCount(int count)
        {
            TopicsSelectedCount = count;
        }

    }

    /// <summary>
    /// A group of topics inside one level; BundlePressedCommand toggles TopicsVisible, and Expand
    /// forces it on.
    /// </summary>
    public class Bundle : BindableBase
    {
        int id;
        int levelId;
        string title;
        string levelTitle;
        bool selectTopicsInBundle;
        bool topicsVisible;
        bool isExpanded;
        int sortOrder;
        ObservableCollection<Topic> topics;

        public int Id
        {
            get => id;
            set
            {
                if (id == value)
                {
                    return;
                }

                id = value;
                RaisePropertyChanged();
            }
        }
        public int LevelId
        {
            get => levelId;
            set
            {
                if (levelId == value)
                {
                    return;
                }

                levelId = value;
                RaisePropertyChanged();
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                RaisePropertyChanged();
            }
        }

        public string LevelTitle
        {
            get => levelTitle;
            set
            {
                if (string.Equals(levelTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                levelTitle = value;
                RaisePropertyChanged();
            }
        }

        public bool SelectTopicsInBundle
        {
            get => selectTopicsInBundle;
            set
            {
                if (selectTopicsInBundle == value)
                {
                    return;
                }

                selectTopicsInBundle = value;
                RaisePropertyChanged();
            }
        }

        public bool TopicsVisible
        {
            get => topicsVisible;
            set
            {
                if (topicsVisible == value)
                {
                    return;
                }

                topicsVisible = value;
                RaisePropertyChanged();
            }
        }
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (isExpanded == value)
                {
                    return;
                }

                isExpanded = value;
                RaisePropertyChanged();
            }
        }
        public int SortOrder 
        {
            get => sortOrder;
            set
            {
                if (sortOrder == value)
                {
                    return;
                }

                sortOrder = value;
                RaisePropertyChanged();
            }
        }
        public ObservableCollection<Topic> Topics
        {
            get => topics;
            set
            {
                if (Equals(topics, value))
                {
                    return;
                }

                topics = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// Works like Level.Expand: only hidden topics are shown, and IsExpanded is set together
        /// with them.
        /// </summary>
        public void Expand()
        {
            if (!TopicsVisible)
            {
                TopicsVisible = true;
                IsExpanded = true;
            }
        }
    }
}
