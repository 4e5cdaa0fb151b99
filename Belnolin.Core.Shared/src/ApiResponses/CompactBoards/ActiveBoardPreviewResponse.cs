/*
 * An active board preview that adds nothing to BoardPreviewResponseBase.
 */
using Belnolin.Core.Shared.ApiResponses.CompactBoards.Base;

namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class ActiveBoardPreviewResponse : BoardPreviewResponseBase
    {
        
    }
}
