/*
 * Shows one member's details in read-only fields, lets the user unlock them for editing, and saves
 * the edited values back through the shared Repository. The constructor fills every field from the
 * Member passed in and starts loading company suggestions without waiting for them. Edit unlocks
 * the inputs and reveals Save. Save builds a new Member from the fields, sends it to the
 * repository, then asks the MainController to reload the member list for the tab the parent
 * MainWindow has selected, passing the parent's OnMembersLoaded callback.
 */
using Registry_Management.Controllers;
using Registry_Management.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Registry_Management
{
    /// <summary>
    /// Interaction logic for MemberDetailsWindow.xaml
    /// </summary>
    public partial class MemberDetailsWindow : Window
    {
        private Repository repository;
        /// <summary>
        /// Company names already used by members; filled by LoadCompanies and bound as the combo
        /// box's items.
        /// </summary>
        private List<string> companies;
        /// <summary>
        /// Read only in Save, where its selectedTabButton decides which list is reloaded.
        /// </summary>
        private MainWindow parentWindow;
        private MainController mainController;

        public MemberDetailsWindow(Member selectedMember, MainWindow parent, MainController mainController)
        {
            InitializeComponent();

            repository = Repository.Instance;

            txtMemberNumber.Text = selectedMember.MemberNumber.ToString();
            txtFirstName.Text = selectedMember.FirstName;
            txtLastName.Text = selectedMember.LastName;
            txtFathersName.Text = selectedMember.FathersName;
            txtCity.Text = selectedMember.City;
            txtStreet.Text = selectedMember.Street;
            txtStreetNumber.Text = selectedMember.StreetNumber;
            txtTel.Text = selectedMember.Telephone;
            txtIdentificationDocumentNumber.Text = selectedMember.IdentificationDocumentNumber;
            cmbCompanyEdit.Text = selectedMember.Company;
            txtEmail.Text = selectedMember.Email;
            txtNotes.Text = selectedMember.Notes;
            // Ticked only when Status equals this exact string; any other value, including null,
            // leaves it unticked. Save maps the box back to one of two status strings.
            chkIsActive.IsChecked = selectedMember.Status == "Ενεργός";

            // Async void: the constructor returns before the suggestions arrive, and an exception
            // inside is not returned to this caller.
            LoadCompanies();

            parentWindow = parent;

            this.mainController = mainController;

        }

        private async void LoadCompanies()
        {
            companies = await Repository.Instance.GetCompanyAutoCompleteExistingInMembers();

            // On a null result the combo box is left without items.
            if (companies != null)
            {
                cmbCompanyEdit.ItemsSource = companies;
            }

        }

        /// <summary>
        /// Unlocks the inputs and shows Save; nothing is written until SaveButton_Click runs.
        /// txtMemberNumber's read-only state is not changed here, so the number sent on save stays
        /// as loaded.
        /// </summary>
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            txtFirstName.IsReadOnly = false;
            txtLastName.IsReadOnly = false;
            txtStreet.IsReadOnly = false;
            txtStreetNumber.IsReadOnly = false;
            txtTel.IsReadOnly = false;
            txtFathersName.IsReadOnly = false;
            txtCity.IsReadOnly = false;
            txtIdentificationDocumentNumber.IsReadOnly = false;
            txtEmail.IsReadOnly = false;
            txtNotes.IsReadOnly = false;
            cmbCompanyEdit.IsEnabled = true;
            chkIsActive.IsEnabled = true;
            btnSave.Visibility = Visibility.Visible;
        }

        private async void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Wait;

            // If the text is not a whole number, TryParse leaves memberNumber at 0 and the update
            // is sent with 0.
            int.TryParse(txtMemberNumber.Text, out int memberNumber);

            // A fresh Member built only from the visible fields; properties without an input here,
            // such as Mobile, keep their defaults.
            Member memberToBeUpdated = new Member
            {
                MemberNumber = memberNumber,
                FirstName = txtFirstName.Text,
                LastName = txtLastName.Text,
                FathersName = txtFathersName.Text,
                Street = txtStreet.Text,
                StreetNumber = txtStreetNumber.Text,
                City = txtCity.Text,
                IdentificationDocumentNumber = txtIdentificationDocumentNumber.Text,
                Telephone = txtTel.Text,
                Company = cmbCompanyEdit.Text,
                Email = txtEmail.Text,
                Notes = txtNotes.Text,
                Status = chkIsActive.IsChecked == true ? "Ενεργός" : "Ανένεργος"
            };

            // A failed update has shown its message; Save stays so the change can be sent again.
            if (await repository.UpdateMember(memberToBeUpdated))
                btnSave.Visibility = Visibility.Collapsed;

            // The selected tab is matched by reference to the parent's buttons; a null or other
            // selection falls back to the full list. This reload runs whether or not the update
            // succeeded.
            if (parentWindow.selectedTabButton == parentWindow.AllButton)
            {
                // Not awaited here, so the cursor below can be reset before the refreshed list
                // reaches OnMembersLoaded.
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

            this.Cursor = Cursors.Arrow;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, hence the check.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        /// <summary>
        /// Blocks typed text whose first character is not a digit; only typed composition is
        /// filtered, so pasted text is not checked here.
        /// </summary>
        private void HandleNumericInput(object sender, TextCompositionEventArgs e)
        {
            if (!Char.IsDigit(e.Text, 0))
                e.Handled = true;
        }

        private void HandleTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects digits and any character in the listed punctuation; Contains tests a
            // substring, so a multi-character composition is blocked only when it appears in that
            // string whole.
            if ("!@#$%^&*()_{}][|\\?><./,:;'΄΄¨".Contains(e.Text) || Char.IsDigit(e.Text, 0))
                e.Handled = true;
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
