/*
 * Shared constants: three board action labels, a point-rewarding release moment at UTC+1, and
 * navigation tab indexes 0 to 2 for the boards, new board and settings pages. It also holds a
 * negative active-board value, a default guru board cap of 5 and a limit of 3 open boards.
 */
using System;
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.Infrastructure
{
    public static class Constants
    {
        public static class BoardActions
        {
            public const string NewBoardAction = "New board";
            public const string TopicsAction = "Topics";
            public const string NotesAction = "Notes";
        }

        public static DateTimeOffset PointRewardingSystemReleaseDate = new DateTimeOffset(2019, 6, 10, 0, 0, 0, TimeSpan.FromHours(1.0));

        public static class NavigationTabIndexes
        {
            public const int BoardsPage = 0;
            public const int NewBoardPage = 1;
            public const int SettingsPage = 2;
        }

        public static readonly int ExpirationDateForActiveBoards = -72;
        public const int MaximumGuruBoardsDefault = 5;

        public const int MaxOpenBoardsAfterFinishedCount = 3;
    }
}
