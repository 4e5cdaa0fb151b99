/*
 * Code-behind for a XAML-compiled list cell derived from UICell; the constructor loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.CustomCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OutgoingViewCell : UICell
    {
        #region Construction and Destruction
        public OutgoingViewCell()
		{
			InitializeComponent();
		}
		#endregion
    }
}
