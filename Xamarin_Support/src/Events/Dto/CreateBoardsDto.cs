namespace Xamarin_Support.Events.Dto
{
    /// <summary>
    /// The choice made in the new-board popup, sent through MessagingCenter to the board page.
    /// </summary>
    public class CreateBoardsDto
    {
        public CreateBoardsDto()
        {
        }

        public CreateBoardsDto(int countOfBoards, bool sameTopic, bool random)
        {
            CountOfBoards = countOfBoards;
            SameTopic = sameTopic;
            Random = random;
        }

        public int CountOfBoards { get; set; }

        /// <summary>
        /// New topic boards stay on the shown board's topic.
        /// </summary>
        public bool SameTopic { get; set; }

        /// <summary>
        /// Random deals instead of topic deals.
        /// </summary>
        public bool Random { get; set; }
    }
}
