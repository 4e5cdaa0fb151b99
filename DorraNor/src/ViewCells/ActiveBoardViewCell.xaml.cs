/*
 * Code-behind for a class whose XAML layout is compiled at build time.
 */
using DorraNor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.ViewCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActiveBoardViewCell
	{
		public ActiveBoardViewCell()
		{
			// Builds the controls declared in the paired XAML before the cell is used.
			InitializeComponent();
		}
	}
}
