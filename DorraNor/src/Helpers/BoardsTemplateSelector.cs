/*
 * Picks a list cell layout for each item: board preview view models marked active get the
 * active-board cell, other previews get the finished-board cell, and other items get no template.
 */
using DorraNor.Models;
using DorraNor.ViewCells;
using Xamarin.Forms;

namespace DorraNor.Helpers
{
    public class BoardsTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate activeBoardTemplate;
        private readonly DataTemplate finishedBoardTemplate;

        /// <summary>
        /// Both templates are built once here and reused for every item.
        /// </summary>
        public BoardsTemplateSelector()
        {
            //Instantiate the Templates
            activeBoardTemplate = new DataTemplate(typeof(ActiveBoardViewCell));
            finishedBoardTemplate = new DataTemplate(typeof(FinishedBoardViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var boardPreviewViewModel = item as BoardPreviewViewModel;
            if (boardPreviewViewModel == null)
            {
                // Any item that is not a BoardPreviewViewModel, null included, ends up here.
                return null;
            }
            //Return the Correct DataTemplate
            return boardPreviewViewModel.IsActiveBoard ? activeBoardTemplate : finishedBoardTemplate;
        }
    }
}
