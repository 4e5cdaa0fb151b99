/*
 * Backs a page that lists BidWithPro items: each time the page appears, OnAppearing awaits the
 * board service's list and swaps in a new observable collection for bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Belnolin.Core.Shared.Enums;
using Belnolin.Core.Shared.Models;
using DorraNor.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using PanCardView;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class BidWithProViewModel:BindableBase,INavigationAware,INavigatedAware,ILifeCycleAware
    {

        private IBoardService _boardService;
        private ObservableCollection<BidWithPro> _bidWithPros;
        public ObservableCollection<BidWithPro> BidWithPros
        {
            get { return _bidWithPros; }
            set
            {
                // ObservableCollection keeps reference equality, so only reassigning the same
                // instance skips the change notification.
                if (Equals(_bidWithPros, value))
                {
                    return;
                }

                _bidWithPros = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(BidWithPros)));
            }
        }
        public BidWithProViewModel(IBoardService boardService )
        {
            _boardService = boardService;
        }

        public async Task OnAppearing()
        {
            var bidWithPros = await LoadBidWithPros();
            // Replacing the collection raises one PropertyChanged instead of per-item events; if
            // the service call throws, the previous list stays.
            BidWithPros = new ObservableCollection<BidWithPro>(bidWithPros);
        }
        /// <summary>
        /// Returns the service task unawaited, so its exceptions surface where the caller awaits.
        /// </summary>
        public Task<List<BidWithPro>> LoadBidWithPros()
        {
            return _boardService.GetBidWithPros();
        }
        public Task OnDisappearing()
        {
            return Task.CompletedTask;
        }

        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Loading happens on appearance, not navigation, so these hooks stay empty.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
