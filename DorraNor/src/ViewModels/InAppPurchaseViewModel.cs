/*
 * Represents one purchasable product as a bindable item with a title, price text, product
 * identifier and a selection flag. Each setter raises PropertyChanged only when the value actually
 * changes, so bound views refresh only after real edits.
 */
using Prism.Mvvm;
namespace DorraNor.ViewModels
{
    public class InAppPurchaseViewModel : BindableBase
    {
        #region Properties
        string title;
        public string Title
        {
            get { return title; }
            set
            {
                if (string.Equals(title, value, System.StringComparison.Ordinal))
                    return;

                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
        string price;
        public string Price
        {
            get { return price; }
            set
            {
                // Price is kept as display text. Ordinal comparison means any character
                // difference, including letter case, counts as a change.
                if (string.Equals(price, value, System.StringComparison.Ordinal))
                    return;

                price = value;
                OnPropertyChanged(nameof(Price));
            }
        }
        string productId;
        public string ProductId
        {
            get { return productId; }
            set
            {
                if (string.Equals(productId, value, System.StringComparison.Ordinal))
                    return;

                productId = value;
                OnPropertyChanged(nameof(ProductId));
            }
        }

        bool selected;
        public bool Selected 
        {
            get => selected;
            set
            {
                // Selected is a separate flag with no link to the other properties here. Setting
                // it true on one item does not clear any other item.
                if (selected == value)
                    return;

                selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }



        #endregion

        #region Constructors
        public InAppPurchaseViewModel() { }
        #endregion
    }
}
