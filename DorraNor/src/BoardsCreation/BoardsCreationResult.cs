namespace DorraNor.BoardsCreation
{
    /// <summary>
    /// Outcome of a boards creation: the status, and the ids of the boards created (empty unless
    /// ResultStatus is BoardsCreated).
    /// </summary>
    public class BoardsCreationResult
    {
        public BoardsCreationResult(CreationResultStatus resultStatus, int[] boardIds = null)
        {
            ResultStatus = resultStatus;
            BoardIds = boardIds ?? new int[0];
        }

        public CreationResultStatus ResultStatus { get; }

        public int[] BoardIds { get; }
    }
}
