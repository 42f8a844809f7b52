/*
 * Holds one registry member's contact, company and status fields as plain properties; IsSelected
 * is the only one that notifies bound views of changes.
 */
using System.ComponentModel;

namespace Registry_Management.Models
{
    public class Member : INotifyPropertyChanged
    {
        /// <summary>
        /// Repository sends this number as the member's id for deletes and for bulk status or
        /// country-code updates.
        /// </summary>
        public int MemberNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FathersName { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
        public string City { get; set; }
        public string IdentificationDocumentNumber { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Notes { get; set; }
        public string Status { get; set; }

        private bool isSelected;
        /// <summary>
        /// Because this is a public read/write property, JsonConvert serializes it along with the
        /// other fields whenever Repository sends a member.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Notifies only on an actual change, unlike BranchItem.IsChecked, which notifies
                // on every set.
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged; // Implement INotifyPropertyChanged event

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
