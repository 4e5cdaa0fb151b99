/*
 * Outcomes of board creation: success, generic failure, three topic refusals, or insufficient bid
 * points.
 */
namespace DorraNor.BoardsCreation
{
    public enum CreationResultStatus
    {
        BoardsCreated,
        BoardCreationFailed,
        TopicPurchaseDeclined,
        TopicPurchaseFailed,
        TopicRejectedByUser,
        InsufficientBidPoints,
    }
}
