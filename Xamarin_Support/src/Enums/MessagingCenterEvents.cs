namespace Xamarin_Support.Enums
{
    /// <summary>
    /// Message names for Xamarin.Forms MessagingCenter (sent as the member's name).
    /// Members with the same value are one channel under two names: the sender and the receiver
    /// use different names for it, and ToString() of either gives the first one declared, so
    /// both arrive at the same message name.
    /// </summary>
    public enum MessagingCenterEvents
    {
        /// <summary>
        /// A board left the lists; the argument is its board id.
        /// </summary>
        RemoveBoard = 0,
        OnBoardArchived = RemoveBoard,

        /// <summary>
        /// The new-board popup was confirmed; the argument is a CreateBoardsDto.
        /// </summary>
        CreateNewBoardConfirmSuccess = 1,
        OnCreateBoardsSendEvent = CreateNewBoardConfirmSuccess
    }
}
