/*
 * Renders a text value as a horizontal row of views. Draw splits the text around parenthesized
 * groups, turning each recognized direction group into one or two DealerIndicator views and every
 * other piece into a styled Label. Setting ContractsSource fires the change callback, which calls
 * Draw again. Plain pieces need the CardLabelStyle entry in the application resources.
 */
using DorraNor.Helpers;
using System;
using Xamarin.Forms;

namespace DorraNor.Controls
{
    public class ContractView : StackLayout
    {
        #region BindableProperties

        public static BindableProperty ContractsSourceProperty =
            BindableProperty.Create("ContractsSource", typeof(FormattedString), typeof(ContractView), null, BindingMode.TwoWay, null, ContractsSourcePropertyChanged);

        /// <summary>
        /// Runs on each change of the bound value, so every new value rebuilds the row.
        /// </summary>
        private static void ContractsSourcePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as ContractView).Draw();
        }

        public FormattedString ContractsSource
        {
            get { return (FormattedString)GetValue(ContractsSourceProperty); }
            set
            {
                // An equal value returns before SetValue, so no redraw happens; while the current
                // value is null, any value goes through.
                if (ContractsSource != null && ContractsSource.Equals(value))
                    return;

                SetValue(ContractsSourceProperty, value);
                OnPropertyChanged(nameof(ContractsSource));
            }
        }

        #endregion BindableProperties

        #region Globals

        /// <summary>
        /// Suit symbols that Draw looks for inside plain pieces.
        /// </summary>
        readonly string _heart = "♥";
        readonly string _diamond = "♦";

        #endregion Globals

        public ContractView()
        {
            Orientation = StackOrientation.Horizontal;
            VerticalOptions = LayoutOptions.Center;
        }

        public void Draw()
        {
            // Null or empty text returns before Children.Clear, so the views from the last draw
            // stay on screen.
            if (string.IsNullOrEmpty(ContractsSource?.ToString()))
                return;

            Children.Clear();
            // Example: "3♥(ns)x" becomes "3♥|(ns)|x", which splits into "3♥", "(ns)" and "x".
            // Adjacent groups such as "(e)(w)" give empty pieces between them, which the next
            // check skips.
            var contracts = ContractsSource.ToString().Replace("(", "|(").Replace(")", ")|").Split('|');
            foreach (var contract in contracts)
            {
                if (string.IsNullOrWhiteSpace(contract))
                    continue;

                string firstModifier = string.Empty;
                string secondModifier = string.Empty;

                // Matching ignores case. Only these six exact groups become indicators; an unknown
                // group like "(x)" falls to default and is shown as text.
                switch (contract.ToLower())
                {
                    case "(e)":
                        firstModifier = LocalizationResourceManager.Instance["E"];
                        break;
                    case "(w)":
                        firstModifier = LocalizationResourceManager.Instance["W"];
                        break;
                    case "(s)":
                        firstModifier = LocalizationResourceManager.Instance["S"];
                        break;
                    case "(n)":
                        firstModifier = LocalizationResourceManager.Instance["N"];
                        break;
                    case "(ns)":
                        firstModifier = LocalizationResourceManager.Instance["N"];
                        secondModifier = LocalizationResourceManager.Instance["S"];
                        break;
                    case "(ew)":
                        firstModifier = LocalizationResourceManager.Instance["E"];
                        secondModifier = LocalizationResourceManager.Instance["W"];
                        break;
                    default:
                        var label = new Label
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            FormattedText = contract,
                            VerticalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                            Style = (Style)App.Current.Resources["CardLabelStyle"],
                        };
                        // Pieces holding a heart or diamond take their formatted text from
                        // StringHelper.ChangeHeartOrDiamondColor in place of the plain string.
                        if (contract.Contains(_heart) || contract.Contains(_diamond))
                            label.FormattedText = StringHelper.ChangeHeartOrDiamondColor(contract);
                        Children.Add(label);
                        break;
                }

                // Text pieces leave both modifiers empty and add nothing here; "(ns)" adds N then
                // S, and "(ew)" adds E then W.
                if (!string.IsNullOrEmpty(firstModifier))
                {
                    var dealerIndicator = new DealerIndicator { Text = firstModifier };
                    Children.Add(dealerIndicator);
                }

                if (!string.IsNullOrEmpty(secondModifier))
                {
                    var dealerIndicator = new DealerIndicator { Text = secondModifier };
                    Children.Add(dealerIndicator);
                }
            }
        }
    }
}
