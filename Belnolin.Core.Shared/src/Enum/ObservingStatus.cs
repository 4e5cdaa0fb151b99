/*
 * Two states: UnOpened as the default 0, then Opened as 1.
 */
namespace Belnolin.Core.Shared.Enum
{
    public enum ObservingStatus
    {
        UnOpened = 0,
        Opened
    }
}
