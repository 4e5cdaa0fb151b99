/*
 * A bindable language choice: an ISO code, a display name and a selected flag, each notifying
 * bindings when its value changes.
 */
using Prism.Mvvm;

namespace DorraNor.Models
{
    public class Language : BindableBase
    {
        public Language()
        {

        }

        private string iso;
        public string Iso { get => iso; set => SetProperty(ref iso, value); }

        private string name;
        public string Name { get => name; set => SetProperty(ref name, value); }

        private bool selected;
        public bool Selected { get => selected; set => SetProperty(ref selected, value); }
    }
}
