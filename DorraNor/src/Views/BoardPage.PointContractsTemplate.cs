/*
 * Builds the board page's item template, which stacks each item's Points text, its Contracts as
 * formatted text, and a Statistics panel that is shown only when ShowStatistics is true.
 */
using Xamarin.Forms;

using DorraNor.Models;

namespace DorraNor.Views {
	public partial class BoardPage : NoTabBarPage {

		private DataTemplate CreatePointContractsTemplate() {
			// The factory runs once per item, so each item gets its own labels, bound by property
			// name to that item's binding context.
			return new DataTemplate(() => {
				var pointsLabel = new Label();
				pointsLabel.SetBinding(Label.TextProperty, nameof(PointContracts.Points));

				var contractsLabel = new Label();
				contractsLabel.SetBinding(Label.FormattedTextProperty, nameof(PointContracts.Contracts));

				var statisticsLabel = new Label();
				statisticsLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(PointContracts.ShowStatistics));
				statisticsLabel.SetBinding(Label.TextProperty, nameof(PointContracts.Statistics));

				var statisticsPanel = new StackLayout {
					Children = { statisticsLabel }
				};
				// ShowStatistics is bound on both the label and this panel, so hiding statistics
				// hides the whole panel and not just its text.
				statisticsPanel.SetBinding(VisualElement.IsVisibleProperty, nameof(PointContracts.ShowStatistics));

				return new StackLayout {
					Children = { pointsLabel, contractsLabel, statisticsPanel }
				};
			});
		}
	}
}
