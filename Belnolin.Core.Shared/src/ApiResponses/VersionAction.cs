/*
 * Version check outcome; values start at 1, so a default 0 matches no member.
 */
namespace Belnolin.Core.Shared.ApiResponses
{
    public enum VersionAction
    {
        Ok = 1,
        UpdateWarning = 2,
        ForceUpdate = 3
    }
}
