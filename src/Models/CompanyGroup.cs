/*
 * Models a company with a tri-state checkbox over an observable list of BranchItem children.
 * Setting the company to true or false copies that value to every branch. Each branch change, and
 * each addition to the list, runs RecomputeChecked to derive the company state from the branches.
 * RecomputeChecked writes the backing field directly, so the derived state never loops back into
 * the branches.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Registry_Management.Models
{
    public class CompanyGroup : INotifyPropertyChanged
    {
        public string Company { get; set; }

        private bool? _isChecked = false;

        public ObservableCollection<BranchItem> Branches { get; set; }
            = new ObservableCollection<BranchItem>();

        public bool? IsChecked
        {
            get => _isChecked;
            set
            {
                // The early return stops a repeated value from being pushed to the branches again.
                if (_isChecked == value) return;
                _isChecked = value;
                OnPropertyChanged();

                // When user manually checks/unchecks the company → sync ALL branches
                if (value != null)
                {
                    // Each assignment triggers RecomputeChecked mid-loop. Checking a company with
                    // three unchecked branches goes true, then null after one branch, null after
                    // two, and true again after the third.
                    foreach (var b in Branches)
                        b.IsChecked = value.Value;
                }
            }
        }

        public CompanyGroup()
        {
            // Subscribes each newly added branch so that its later checkbox changes reach
            // RecomputeChecked.
            Branches.CollectionChanged += (s, e) =>
            {
                // Listen for branch checkbox changes
                if (e.NewItems != null)
                    foreach (BranchItem b in e.NewItems)
                        b.PropertyChanged += Branch_PropertyChanged;

                RecomputeChecked();
            };
        }

        private void Branch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BranchItem.IsChecked))
                RecomputeChecked();
        }

        /// <summary>
        /// Determines whether Company checkbox is:
        /// - false = no branches selected
        /// - true = all branches selected
        /// - null = partial (indeterminate)
        /// </summary>
        private void RecomputeChecked()
        {
            // An empty list goes through the setter, which then finds no branches to update.
            if (Branches.Count == 0)
            {
                IsChecked = false;
                return;
            }

            int selected = Branches.Count(b => b.IsChecked);

            if (selected == 0)
                _isChecked = false;
            else if (selected == Branches.Count)
                _isChecked = true;
            else
                _isChecked = null;   // INDETERMINATE

            OnPropertyChanged(nameof(IsChecked));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string n = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(n));
    }
}
