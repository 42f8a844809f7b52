/*
 * Holds one branch name with a checkbox flag that notifies bound views; CompanyGroup listens to
 * this flag to keep its own tri-state box in step.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Registry_Management.Models
{
    public class BranchItem : INotifyPropertyChanged
    {
        public string Branch { get; set; }

        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            // Raises PropertyChanged on every assignment, even when the value is the same.
            set
            {
                _isChecked = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string n = null) 
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(n));
    }
}
