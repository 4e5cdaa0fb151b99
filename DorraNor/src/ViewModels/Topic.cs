using Prism.Mvvm;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// A topic in the topics tree, beside Level and Bundle: its price, whether the player owns it
    /// and whether it is switched on for new topic boards.
    /// </summary>
    public class Topic : BindableBase
    {
        int id;
        int price;
        string title;
        int sortOrder;
        bool isPurchased;
        bool isSelected;

        public int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public int Price
        {
            get => price;
            set => SetProperty(ref price, value);
        }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public int SortOrder
        {
            get => sortOrder;
            set => SetProperty(ref sortOrder, value);
        }

        public bool IsPurchased
        {
            get => isPurchased;
            private set => SetProperty(ref isPurchased, value);
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public void SetAsPurchased()
        {
            IsPurchased = true;
        }

        public void ApplySelectionState(bool isEnabled)
        {
            IsSelected = isEnabled;
        }
    }
}
