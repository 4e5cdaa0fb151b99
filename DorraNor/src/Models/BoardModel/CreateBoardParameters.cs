/*
 * Immutable board creation settings, set through one of two constructors.
 */
namespace DorraNor.Models.BoardModel
{
    public class CreateBoardParameters
    {
        public bool IsTheSameTopic { get; }
        public int CountOfBoards { get; }
        public int PartnerId { get; }

        /// <summary>
        /// PartnerId stays at its default of zero with this overload.
        /// </summary>
        public CreateBoardParameters(int countOfBoards, bool isTheSameTopic)
        {
            CountOfBoards = countOfBoards;
            IsTheSameTopic = isTheSameTopic;
        }
        /// <summary>
        /// IsTheSameTopic stays false; the argument types (int, int) select this overload over the
        /// first.
        /// </summary>
        public CreateBoardParameters(int partnerId, int countOfBoards)
        {
            PartnerId = partnerId;
            CountOfBoards = countOfBoards;
        }
    }
}
