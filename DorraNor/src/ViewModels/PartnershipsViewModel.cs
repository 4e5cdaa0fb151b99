/*
 * Holds the active partnerships shown by a bound page. The list is reloaded from the service each
 * time the page is navigated to. A command hides one partner through the service, then removes
 * that row.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Belnolin.Core.Shared.Models;
using DorraNor.Interfaces;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class PartnershipsViewModel : BindableBase, INavigationAware, INavigatedAware
    {

        private readonly IBid72Service _bid72Service;


        private ObservableCollection<PartnershipModel> _partners;
        public ObservableCollection<PartnershipModel> Partners
        {
            get { return _partners; }
            set
            {
                // The collection type's default equality compares references, so reassigning the
                // same instance raises no notification, but a new collection with equal items
                // does.
                if (object.Equals(_partners, value))
                    return;
                _partners = value;
                OnPropertyChanged("Partners");
            }
        }

        public PartnershipsViewModel(IBid72Service bid72Service)
        {
            _bid72Service = bid72Service;
            Console.WriteLine(" -- CONSTRUCTOR PARTNERSHIP -- ");
            
        }

        /// <summary>Hides the partnership with the row's partner and takes the row out of the list.</summary>
        public ICommand BlockCommand => new Command<PartnershipModel>(async (PartnershipModel partner) =>
        {
            // The row is removed only after this call completes, so a call that throws leaves it
            // listed.
            await _bid72Service.DisablePartnershipVisibilityAsync(partner.PlayerId);
            Partners.Remove(partner);
        });

        
        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            var result = await _bid72Service.GetActivePartnerships();
            // Wrapping the result in a new collection goes through the setter, so bindings receive
            // the new list.
            Partners = new ObservableCollection<PartnershipModel>(result);
         
           Console.WriteLine(" -- COUNT PARTNERSHIP -- " + JsonConvert.SerializeObject(Partners));
           
        }
    }
}
