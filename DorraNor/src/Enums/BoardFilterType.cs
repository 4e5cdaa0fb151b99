namespace DorraNor.Enums
{
    public enum BoardFilterType
    {
        /// <summary>
        /// Board is 0, so an unset filter searches by board.
        /// </summary>
        Board,

        /// <summary>
        /// Looks for boards, which involve a certain partner. 
        /// </summary>
        Partner,

        /// <summary>
        /// Looks for boards, with a certain chat in them. 
        /// </summary>
        ChatText,

        /// <summary>
        /// Looks for boards, with certain text in the notes. 
        /// </summary>
        Notes
    }
}
