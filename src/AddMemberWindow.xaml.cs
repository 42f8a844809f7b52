/*
 * Collects a new member's details and submits them through Repository.Instance.AddMember. The
 * constructor stores the controller and the parent window, then starts loading company names in
 * the background. Those names feed the editable company combo box and its as-you-type filter. On
 * submit the form builds a Member and awaits the JSON reply. On success it clears the fields and
 * asks the controller to reload the parent window's list for the selected tab. Text-input handlers
 * reject typed digits or listed punctuation, depending on the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using Registry_Management.Controllers;
using Registry_Management.Models;


namespace Registry_Management
{
    /// <summary>
    /// Interaction logic for AddMemberWindow.xaml
    /// </summary>
    public partial class AddMemberWindow : Window
    {
        /// <summary>
        /// Full unfiltered list from the repository; it stays null until LoadCompanies finishes,
        /// and the filter always works from it rather than from the current ItemsSource.
        /// </summary>
        private List<string> companies;
        private MainController mainController;
        /// <summary>
        /// Read after a successful insert to find the selected tab and to receive reloaded members
        /// through OnMembersLoaded.
        /// </summary>
        private MainWindow parentWindow;
        public AddMemberWindow( MainController mainController,MainWindow parentWindow)
        {
            InitializeComponent();
            this.mainController = mainController;
            this.parentWindow = parentWindow;
            // Started without awaiting, so the window opens before the companies arrive.
            LoadCompanies();
        }
        private async void LoadCompanies()
        {
         companies = await Repository.Instance.GetAllCompanies();
            if (companies != null)
            {
                cmbCompany.ItemsSource = companies;
            }
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is only valid while the left button is down, hence the check.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
        /// <summary>
        /// Rebuilds ItemsSource from the full list on each change; until companies is loaded it
        /// does nothing.
        /// </summary>
        private void cmbCompany_TextChanged(object sender, EventArgs e)
        {
            if (companies == null) return;
            // Both sides are lower-cased for a case-insensitive substring match: typing "al" keeps
            // an entry "ALPHA - North".
            var searchText = cmbCompany.Text.ToLower();
            var filteredItems = companies.Where(item => item.ToLower().Contains(searchText)).ToList();
            cmbCompany.ItemsSource = filteredItems;
        }
        private async void SubmitButton_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;
            // Fields are copied as typed, with no trimming or validation. The company comes from
            // the combo box text, so a name not in the list can be submitted. The check box picks
            // one of two fixed status strings.
            Member newMember = new Member
            {
                FirstName = txtFirstName.Text,
                LastName = txtLastName.Text,
                FathersName = txtFathersName.Text,
                Street = txtStreet.Text,
                StreetNumber = txtStreetNumber.Text,
                City = txtCity.Text,

                IdentificationDocumentNumber = txtIdentificationNumber.Text,
                Telephone = txtTel.Text,
                Mobile = txtMobile.Text,
                Company = cmbCompany.Text,
                Email = txtEmail.Text,
                Status = chkIsActive.IsChecked == true ? "Ενεργός" : "Ανένεργος",
                Notes = txtNotes.Text
            };
            // Awaited, so the wait cursor lasts until the server answers; the fields are cleared
            // only after a successful insert.
            await apiCall(newMember);
            // apiCall handles failures inside its own try block, so the cursor is normally
            // restored whatever the server replies.
            this.Cursor = Cursors.Arrow;

        }


        /// <summary>
        /// Any failure, including a reply that is not JSON or has no "status", is caught and shown as
        /// an error; a status other than "success" or "error" gives no message.
        /// </summary>
        private async Task apiCall(Member newMember) { 
         
            Repository repo = Repository.Instance;
            try
            {
                var addMemberResponseJson = await repo.AddMember(newMember);
                var response = JObject.Parse(addMemberResponseJson);
                var responseStatus = response["status"].ToString();
                if (responseStatus.Equals("success"))
                {
                    MessageBox.Show("Επιτυχημένη εισαγωγή μέλους", "Success");
                    ClearInputFields();
                

                    // Reloads the list for the parent's selected tab so the new member appears,
                    // falling back to all members for any other tab. The load calls are not
                    // awaited here; results arrive through the OnMembersLoaded callback.
                    if (parentWindow.selectedTabButton == parentWindow.AllButton)
                    {
                        mainController.LoadAllMembersAsync(parentWindow.OnMembersLoaded);
                    }
                    else if (parentWindow.selectedTabButton == parentWindow.ActiveButton)
                    {
                        mainController.LoadActiveMembersAsync(parentWindow.OnMembersLoaded);
                    }
                    else if (parentWindow.selectedTabButton == parentWindow.InactiveButton)
                    {
                        mainController.LoadInactiveMembersAsync(parentWindow.OnMembersLoaded);
                    }
                    else
                    {
                        mainController.LoadAllMembersAsync(parentWindow.OnMembersLoaded);
                    }
                }
                else if (responseStatus.Equals("error"))
                {
                    // The server's own message text is shown as the body.
                    MessageBox.Show(response["message"].ToString(), "Υπήρξε πρόβλημα κατά την εισαγωγή.");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.", "Υπήρξε πρόβλημα κατά την εισαγωγή.");
            }
          

        }
        private void ClearInputFields()
        {
            txtFirstName.Text = "";
            txtLastName.Text = "";
            txtFathersName.Text = "";

            txtStreet.Text = "";
            txtStreetNumber.Text = "";
            txtCity.Text = "";
            txtIdentificationNumber.Text = "";
            txtTel.Text = "";
            txtMobile.Text = "";
            cmbCompany.Text = "";
            txtEmail.Text = "";
            txtNotes.Text = "";
        }
        private void HandleNumericInput(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of the composed text is tested.
            if (!char.IsDigit(e.Text, 0)) // Check if the entered character is not a digit
            {
                e.Handled = true; // Prevent non-numeric characters from being entered
            }
        }
        private void HandleTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks a character found in this list or any digit: "@" and "7" are both rejected,
            // while letters, spaces and '-' pass. The test is a substring check, so
            // multi-character input is blocked only if it appears in the list as a contiguous run.
            string prohibitedCharacters = "!@#$%^&*()_{}][|\\?><./,:;'΄΄¨`~";
            string data = e.Text;
            if (prohibitedCharacters.Contains(data) || char.IsDigit(e.Text, 0))
            {
                e.Handled = true;
            }
    
        }
        private void HandleIdInput(object sender, TextCompositionEventArgs e)
        {
            // Same list as HandleTextInput, but digits are allowed so document numbers can mix
            // letters and digits.
            string prohibitedCharacters = "!@#$%^&*()_{}][|\\?><./,:;'΄΄¨`~";
            string data = e.Text;
            if (prohibitedCharacters.Contains(data))
            {
                e.Handled = true;
            }

        }
        private void HandleCompanyInput(object sender, TextCompositionEventArgs e)
        {
            // Like HandleIdInput, but '.' is missing from the list, so names with dots can be
            // typed. '-' is also allowed, which keeps the "Company - Branch" form that
            // FieldSelectionWindow splits.
            string prohibitedCharacters = "!@#$%^&*()_{}][|\\?></,:;'΄΄¨`~";
            string data = e.Text;
            if ( prohibitedCharacters.Contains(data) )
            {
                e.Handled = true;
            }

        }
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = (this.WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

 





    }



}
