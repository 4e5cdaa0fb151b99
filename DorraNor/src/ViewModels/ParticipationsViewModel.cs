/*
 * Empty view model whose parameterless constructor sets up no state or behaviour.
 */
namespace DorraNor.ViewModels
{
    public class ParticipationsViewModel
    {
        public ParticipationsViewModel()
        {
        }
    }
}
