/*
 * The two finished-board filtering controls: the date picker and the search input.
 */
namespace DorraNor.Enums
{
    public enum FinishedBoardsFilteringControls
    {
        DatePicker,
        SearchInput
    }
}
