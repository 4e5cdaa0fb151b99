/*
 * A bindable points row with its formatted contracts, an optional statistics text, a statistics
 * overlay toggle and a reward flag. The statistics, overlay and reward values have private
 * setters, so they change only through the methods below.
 */
using Prism.Mvvm;
using Xamarin.Forms;

namespace DorraNor.Models
{
    public class PointContracts : BindableBase
    {
        private int points;
        public int Points
        {
            get => points;
            set => SetProperty(ref points, value);
        }

        private FormattedString formattedContracts;
        public FormattedString Contracts
        {
            get => formattedContracts;
            set => SetProperty(ref formattedContracts, value);
        }

        private bool showStatistics;
        public bool ShowStatistics
        {
            get => showStatistics;
            private set => SetProperty(ref showStatistics, value);
        }

        private string statistics;

        public string Statistics
        {
            get => statistics;
            private set => SetProperty(ref statistics, value);
        }

        private bool isBoardReward;
        public bool IsBoardReward
        {
            get => isBoardReward;
            private set => SetProperty(ref isBoardReward, value);
        }

        public void UpdateStatistics(double totalPartnerships, double playersScoredPoint)
        {
            // The zero check avoids dividing by zero and shows 0%. For example, 3 of 12
            // partnerships gives 25 and the text "3/12 (25%)". The "##0" format rounds to a whole
            // number, so 1 of 3 shows as 33%.
            var percentage = totalPartnerships == 0 ? 0 : playersScoredPoint / totalPartnerships * 100;
            Statistics = $"{playersScoredPoint}/{totalPartnerships} ({percentage:##0}%)";
        }

        public void SetAsBoardReward()
        {
            // This is a one-way flag: nothing in the class clears it.
            IsBoardReward = true;
        }

        public void ToggleStatisticsOverlay()
        {
            ShowStatistics = !ShowStatistics;
        }

        /// <summary>
        /// True once UpdateStatistics has run, because the text it builds is never empty.
        /// </summary>
        public bool IsStatisticsLoaded()
        {
            return !string.IsNullOrWhiteSpace(Statistics);
        }

    }
}
