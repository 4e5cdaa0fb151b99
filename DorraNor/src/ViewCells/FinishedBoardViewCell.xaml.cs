/*
 * Rebuilds the cell's context menu each time its binding context or parent changes, offering the
 * show item only when hidden boards are included or no boards view model is found.
 */
using DorraNor.Models;
using DorraNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishedBoardViewCell : ViewCell
    {
        public FinishedBoardViewCell ()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            UpdateContextActions();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            UpdateContextActions();
        }

        private void UpdateContextActions()
        {
            // Clearing first stops the two overrides from stacking duplicate items.
            ContextActions.Clear();
            if (Parent?.BindingContext is BoardsPageViewModel vm)
            {
                if (vm.ActiveBoardsFilter.IncludeHidden)
                {
                    ContextActions.Add(showMenuItem);
                }
            }
            else
            {
                // A null parent or another binding context type ends up here.
                ContextActions.Add(showMenuItem);
            }
            // The hide item is always added, after any show item.
            ContextActions.Add(hideMenuItem);
        }
    }
}
