namespace Xamarin_Support.Enums
{
    /// <summary>
    /// Message names for Xamarin.Forms MessagingCenter (sent as the member's name).
    /// </summary>
    public enum MessagingCenterEvents
    {
        /// <summary>
        /// A board left the lists; the argument is its board id.
        /// </summary>
        RemoveBoard,

        /// <summary>
        /// The new-board popup was confirmed; the argument is a CreateBoardsDto.
        /// </summary>
        OnCreateBoardsSendEvent
    }
}
