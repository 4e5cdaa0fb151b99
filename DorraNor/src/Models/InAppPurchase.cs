namespace DorraNor.Models
{
    /// <summary>
    /// A product or subscription as the store describes it. Price is the store's display text, not
    /// a number. ProductId is the store's key for the product, separate from the shown Title.
    /// </summary>
    public class InAppPurchase
    {
        public string ProductId { get; set; }

        public string Title { get; set; }

        public string Price { get; set; }
    }
}
