/*
 * A bindable settings row: each setter stores a new value and raises PropertyChanged only when the
 * value really changes, with strings compared ordinally. IsLoading has no field of its own and is
 * true while SubTitle is null or empty, so the SubTitle setter also announces IsLoading.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DorraNor.Annotations;

namespace DorraNor.Models
{
    public class SettingsItem : INotifyPropertyChanged
    {
        private MenuType _id;
        public MenuType Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                if (String.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Starts true, so a new item shows the chevron until it is set false.
        /// </summary>
        private bool _chevronVisible = true;

        public bool ChevronVisible
        {
            get => _chevronVisible;
            set
            {
                if (_chevronVisible == value) return;
                _chevronVisible = value;
                OnPropertyChanged(nameof(ChevronVisible));
            }
        }

        private string _subTitle;

        public string SubTitle
        {
            get => _subTitle;
            set
            {
                if (String.Equals(_subTitle, value, StringComparison.Ordinal)) return;
                _subTitle = value;
                OnPropertyChanged(nameof(IsLoading));
                OnPropertyChanged(nameof(SubTitle));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLoading => String.IsNullOrEmpty(SubTitle);

        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is given, though the
        /// setters here pass it with nameof.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
