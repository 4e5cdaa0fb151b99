/*
 * Bindable model of a club with id, name, city and a selection flag, plus static conversions to
 * and from ClubDto. Each setter raises PropertyChanged only when its value really changes, using
 * ordinal comparison for the strings. The conversions copy only Id, Name and City, so Selected is
 * lost on a round trip through the DTO.
 */
using Belnolin.Core.Shared.ApiResponses.Dto;
using Prism.Mvvm;

namespace DorraNor.Models
{
	public class Club : BindableBase
    {   
        #region Property Id
        private int _id;
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
        #endregion

        #region Property Name
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                // Ordinal comparison counts a change of letter case as a change; a second null
                // assignment returns early.
                if (string.Equals(_name, value, System.StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        #endregion

        #region Property City
        private string _city;
        public string City
        {
            get { return _city; }
            set
            {
                if (string.Equals(_city, value, System.StringComparison.Ordinal)) return;
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }
        #endregion

        #region Property Selected
        /// <summary>
        /// Selected exists only on the model; neither conversion reads or writes it, so a Club
        /// built by FromDto always starts unselected.
        /// </summary>
        private bool _selected;

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value) return;
                _selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }
        #endregion

        // Conversion Dto --> Model
        public static Club FromDto(ClubDto dto)
        {
            // A null dto yields null rather than throwing. The object initializer runs each
            // setter, so change notices fire on an object that has no subscribers yet.
            return dto == null
                ? null
                : new Club
                {
                    Id = dto.Id,
                    Name = dto.Name,
                    City = dto.City
                };
        }

        // Conversion Model --> Dto
        public static ClubDto ToDto(Club club)
        {
            // Returns null for a null club; otherwise a new ClubDto carrying the same three
            // values.
            return club == null
                ? null
                : new ClubDto
                {
                    Id = club.Id,
                    Name = club.Name,
                    City = club.City
                };
        }

    }
}
