/*
 * A bindable pair of a points reward and its contracts text, each notifying bindings when its
 * value changes.
 */
using Prism.Mvvm;

namespace DorraNor.Models
{
    public class PointModel : BindableBase
    {
        private int pointsReward;
        public int PointsReward { get => pointsReward; set => SetProperty(ref pointsReward, value); }

        private string contracts;
        public string Contracts { get => contracts; set => SetProperty(ref contracts, value); }
    }
}
