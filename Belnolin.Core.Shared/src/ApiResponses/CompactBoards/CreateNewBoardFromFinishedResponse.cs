/*
 * An immutable wrapper that exposes the compact board passed to the constructor as an untyped
 * object.
 */
namespace Belnolin.Core.Shared.ApiResponses.CompactBoards
{
    public class CreateNewBoardFromFinishedResponse
    {
        public CreateNewBoardFromFinishedResponse(object compactBoard)
        {
            NewBoard = compactBoard;
        }

        public object NewBoard { get; }
    }
}
