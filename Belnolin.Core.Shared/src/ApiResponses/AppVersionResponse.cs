/*
 * Carries one settable VersionAction value and nothing else.
 */
namespace Belnolin.Core.Shared.ApiResponses
{
    public class AppVersionResponse
    {
        public VersionAction VersionAction { get; set; }
    }
}
