/*
 * Modal prompt for a country code. OK copies the text box into CountryCode and returns true.
 * Cancel returns false, leaving CountryCode null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Registry_Management
{
    /// <summary>
    /// Interaction logic for CountryCodeInputDialog.xaml
    /// </summary>
    public partial class CountryCodeInputDialog : Window
    {
        public string CountryCode { get; private set; }

        public CountryCodeInputDialog()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Copied before DialogResult is set, since setting it closes a window opened with
            // ShowDialog.
            CountryCode = CountryCodeTextBox.Text;
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }


}
