/*
 * Three auction categories: Mine, Partner and Finished, valued 0 to 2.
 */
namespace DorraNor.Enums
{
    public enum AuctionType
    {
        Mine,
        Partner,
        Finished
    }
}
