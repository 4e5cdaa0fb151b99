/*
 * Bindable document record holding an id, a title, a creation time, three Azure location strings,
 * and protected and read flags. It derives from Xamarin.Forms BindableObject. Its parameterless
 * OnPropertyChanged() picks up the calling property's name through CallerMemberName, so each
 * setter notifies under its own name without a string literal. Every setter returns early when the
 * new value equals the old one, so notices fire only on a real change.
 */
using System;
using Xamarin.Forms;

namespace DorraNor.Models
{
    public class Document : BindableObject
    {
        #region Property Id
        /// <summary>
        /// Starts at 0 until assigned; setting 0 on a new instance raises no change notice.
        /// </summary>
        private int _id;
        
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Property Title
        private string _title;
        
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Property Created
        /// <summary>
        /// Holds the default DateTimeOffset until assigned.
        /// </summary>
        private DateTimeOffset _created;
        
        public DateTimeOffset Created
        {
            get { return _created; }
            set
            {
                // DateTimeOffset.Equals compares the instant, not the offset: 10:00+02:00 and
                // 08:00+00:00 are equal, so assigning one over the other returns early and the
                // stored offset stays as it was.
                if (DateTimeOffset.Equals(_created, value)) return;
                _created = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Property AzureShare
        /// <summary>
        /// Like the other string properties, the ordinal check treats null and empty as different,
        /// so switching between them stores the new value and notifies.
        /// </summary>
        private string _azureShare;

        public string AzureShare
        {
            get { return _azureShare; }
            set
            {
                if (string.Equals(_azureShare, value, StringComparison.Ordinal)) return;
                _azureShare = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Property AzureFolder
        private string _azureFolder;
        
        public string AzureFolder
        {
            get { return _azureFolder; }
            set
            {
                if (string.Equals(_azureFolder, value, StringComparison.Ordinal)) return;
                _azureFolder = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Property AzureFilename
        private string _azureFilename;
        
        public string AzureFilename
        {
            get { return _azureFilename; }
            set
            {
                if (string.Equals(_azureFilename, value, StringComparison.Ordinal)) return;
                _azureFilename = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Property Protected
        /// <summary>
        /// Plain flag; setting it to its current value raises nothing, which keeps bound views from
        /// refreshing on repeated assignments.
        /// </summary>
        private bool _protected;
        
        public bool Protected
        {
            get { return _protected; }
            set
            {
                if (_protected == value) return;
                _protected = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region Property Read
        /// <summary>
        /// Like Protected, this flag raises a notice only when its value flips; any meaning beyond
        /// that is left to the callers that set it.
        /// </summary>
        private bool _read;
        
        public bool Read
        {
            get { return _read; }
            set
            {
                if (_read == value) return;
                _read = value;
                OnPropertyChanged();
            }
        }
        #endregion
    }
}
