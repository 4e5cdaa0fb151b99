/*
 * Groups magazine contests under a string key, with a flag for whether the group is expanded.
 */
using Belnolin.Core.Shared.Models;
using System.Collections.ObjectModel;

namespace DorraNor.Models.BoardModel
{
    public class GroupMagazineContest
    {
        public string Key { get; set; }
        public bool IsExpanded { get; set; }
        public ObservableCollection<MagazineContest> Value { get; set; }
    }
}
