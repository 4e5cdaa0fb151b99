/*
 * Internal navigation payload carrying chosen topic ids and three independent difficulty selection
 * flags.
 */
namespace DorraNor.Models.Navigation
{
    class SelectedTopicsModel
    {
        public int[] SelectedTopicIds { get; set; }
        public bool StarterDifficultySelected { get; set;  }
        public bool IntermediateDifficultySelected { get; set; }
        public bool ExpertDifficultySelected { get; set; }
    }
}
