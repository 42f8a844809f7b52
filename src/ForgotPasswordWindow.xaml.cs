/*
 * Asks for an email address and calls the repository's SendEmailForNewPassword, confirming to the
 * user only when that call returns true. The other handlers let the window be dragged, minimized
 * and closed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Registry_Management.Models;

namespace Registry_Management
{
    /// <summary>
    /// Interaction logic for ForgotPasswordWindow.xaml
    /// </summary>
    public partial class ForgotPasswordWindow : Window
    {
        /// <summary>
        /// The shared repository instance, taken once when the window is built.
        /// </summary>
        private Repository _repository = Repository.Instance;
        public ForgotPasswordWindow()
        {
            InitializeComponent();
        }
        private async void ResetPasswordButton_Click(object sender, RoutedEventArgs e)
        {
            string email = EmailAddressTextBox.Text;
            // Whitespace-only input counts as empty; the address format is not checked.
            if (string.IsNullOrWhiteSpace(email))
            {
                MessageBox.Show("Παρακαλώ εισάγετε το email σας για την επαναφορά του κωδικού.");
                return;
            }
            // The repository shows its own message on failure, so this one is shown only on success.
            if (await _repository.SendEmailForNewPassword(email))
                MessageBox.Show($"Ένα email έχει αποσταλεί στη διεύθυνση {email} με οδηγίες για την επαναφορά του κωδικού.");
        }
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
