namespace Xamarin_Support.Helpers.General
{
    /// <summary>
    /// Kind of a chat message.
    /// </summary>
    public enum MessageType
    {
        Text = 0,
        Attachement = 1
    }
}
