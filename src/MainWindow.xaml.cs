/*
 * Shows the member list and runs the bulk actions on it. Data is loaded through `MainController`'s
 * load methods, and each of them passes the resulting list to `OnMembersLoaded`, which refills the
 * grid, the count text and `selectedMembers`. The member checkboxes keep `selectedMembers` up to
 * date, and the bulk status, country-code and export actions work on that list. The quick-filter
 * buttons set `selectedTabButton`, and after a bulk update this field decides which list (all,
 * active or inactive) is reloaded. Cursor resets after a load run in `ContinueWith` continuations
 * off the UI thread, which is why they go through `Dispatcher.Invoke`.
 */
using System;
using Registry_Management.Models;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using Registry_Management.Controllers;
using MessageBox = System.Windows.MessageBox;
using Cursors = System.Windows.Input.Cursors;

namespace Registry_Management;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// Members ticked with the row checkboxes. It is the input for the bulk status, country-code
    /// and Excel-export actions, and `OnMembersLoaded` rebuilds it on each load.
    /// </summary>
    private List<Member> selectedMembers = new List<Member>();
    Repository repository;
    private MainController mainController;
    private List<Member> allMembers;
    /// <summary>
    /// The last quick-filter button clicked. It stays null until one is clicked, and in that case
    /// every reload branch falls back to loading all members.
    /// </summary>
    public Button selectedTabButton = null;
    private bool isMaximized;

    public MainWindow()
    {
        InitializeComponent();
        // The wait cursor stays on until the continuation below resets it after the first load.
        Cursor = Cursors.Wait;
        allMembers = new List<Member>();
        repository = Repository.Instance;
        mainController = new MainController(this);
        // The load is started but not awaited, so the constructor returns before the grid is
        // filled. The continuation runs even if the load fails, so the cursor is always reset.
        mainController.LoadAllMembersAsync(OnMembersLoaded).ContinueWith(task =>
        {
            // Wait for the async operation to complete before changing the cursor back to default
            Dispatcher.Invoke(() =>
            {
                Cursor = Cursors.Arrow;
            });
        });
        // Caps the height at the primary screen's maximized-window height, so a maximized window
        // does not grow past the working area.
        this.MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
    }

    /// <summary>
    /// Replaces the grid source, count and checked members together; all reflect only the list
    /// passed in.
    /// </summary>
    public void OnMembersLoaded(List<Member> allMembers)
    {
        // The parameter hides the field of the same name, so the `allMembers` field is not changed
        // here.
        membersDataGrid.ItemsSource = allMembers;
        CountTB.Text = $"{allMembers.Count} Μέλη";
        // Selection is rebuilt from each member's `IsSelected` flag. A member stays selected after
        // a reload only if the new list carries the flag set. For example, a list of 10 with 3
        // flagged gives "10" in the count and 3 selected members.
        selectedMembers = allMembers.Where(m => m.IsSelected).ToList();
    }

    private void btnAddMember_Click(object sender, RoutedEventArgs e)
    {
        mainController.btnAddMember_Click();
    }
    private async void MassEditButton_Click(object sender, RoutedEventArgs e)
    {
        // This action uses the grid's highlighted rows, not the checkbox list in
        // `selectedMembers`.
        if (membersDataGrid.SelectedItems.Count > 0)
        {
            try
            {
                string newStatus = "Μη ενεργός";

                if (string.IsNullOrEmpty(newStatus))
                {
                    MessageBox.Show("Παρακαλώ επιλέξι κατάσταση.", "Error", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return;
                }
                List<int> memberNumbers = new List<int>();
                // The foreach casts each highlighted item to `Member`; an item of any other type
                // throws and lands in the catch below.
                foreach (Member member in membersDataGrid.SelectedItems)
                {
                    memberNumbers.Add(member.MemberNumber);
                }
                // Every highlighted member gets the same fixed status set above.
                var result = await Repository.Instance.UpdateMultipleMembersStatusAsync(memberNumbers, newStatus);
                if (result)
                {
                    MessageBox.Show("Η κατάσταση μελών ενημερώθηκε.", "Επιτυχία", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Υπήρξε σφάλμα κατά την ενημέρωση.", "Σφάλμα", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.", "Σφάλμα", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        else
        {
            MessageBox.Show("Δεν έχουν επιλεχτεί μέλη", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.LeftButton == MouseButtonState.Pressed)
            this.DragMove();
    }

    private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
    }

    private void Logout_OnClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private void GridDeleteButton_OnClick(object sender, RoutedEventArgs e)
    {
        mainController.GridDeleteButton_OnClick();
    }

    private void MinimizeButton_Click(object sender, RoutedEventArgs e)
    {
        WindowState = WindowState.Minimized;
    }

    private void MaximizeButton_Click(object sender, RoutedEventArgs e)
    {
        if (this.WindowState == WindowState.Maximized)
        {
            this.WindowState = WindowState.Normal;
            this.Width = 1800.0;
            this.Height = 720.0;
            isMaximized = false;
            this.membersDataGrid.MaxHeight = 450.0;
        }
        else
        {
            this.WindowState = WindowState.Maximized;
            isMaximized = true;
            this.membersDataGrid.MaxHeight = this.ActualHeight - 100.0;
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private void GridEditButton_OnClick(object sender, RoutedEventArgs e)
    {
        mainController.GridEditButton_OnClick();
    }

    private async Task LoadMembersBySearchAsync(string searchText)
    {
        var members = await mainController.MemberSearch_OnClick(searchText);
        OnMembersLoaded(members);
    }

    private void SelectAllCheckBox_Click(object sender, RoutedEventArgs e)
    {
        bool isChecked = (sender as CheckBox).IsChecked == true;
        // Uses the grid's current items, so after a search only the rows found are ticked or
        // cleared.
        foreach (var item in membersDataGrid.Items)
        {
            var member = item as Member;
            if (member != null)
            {
                member.IsSelected = isChecked;
                // The member is removed before being added again, so ticking "select all" twice
                // leaves no duplicates in the list.
                selectedMembers.Remove(member);
                if (isChecked)
                    selectedMembers.Add(member);
            }
        }
        // The header box holds no member, so this only shows the bulk buttons.
        MemberCheckBox_Click(sender, e);
    }

    private void MemberCheckBox_Click(object sender, RoutedEventArgs e)
    {
        var item = sender as CheckBox;
        var member = item.DataContext as Member;
        if (member != null)
        {
            if (item.IsChecked == true)
            {    // Add member to the selected items list
                // `Contains` stops a member from being added twice if the same box raises more
                // than one checked click.
                if (!selectedMembers.Contains(member))
                {
                    selectedMembers.Add(member);
                }
            }
            else
            {
                // Remove member from the selected items list
                selectedMembers.Remove(member);
            }
        }

        // The bulk-action controls are shown only once at least two members are checked; a single
        // checked member does not show them.
        if (selectedMembers.Count >= 2)
        {
            newStatusComboBox.Visibility = Visibility.Visible;
            UpdateMultipleMembers.Visibility = Visibility.Visible;
            UpdateSelectedMembersTelephoneCountryCode.Visibility = Visibility.Visible;
            ExportSelectedMemberToExcelButton.Visibility = Visibility.Visible;
        }
    }


    /// <summary>
    /// Runs on every text change. Non-empty text runs a server search through the controller; empty
    /// text reloads all members. Either result goes through `OnMembersLoaded`.
    /// </summary>
    private async void txtFilter_TextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            string searchText = txtFilter.Text;
            if (!string.IsNullOrEmpty(searchText))
            {
                await LoadMembersBySearchAsync(searchText);
            }
            else
            {
                // The continuation runs whether the load succeeds or fails, so awaiting it waits
                // for the cursor reset. A failure inside the load completes the continuation
                // normally and so does not reach the catch below.
                await mainController.LoadAllMembersAsync(OnMembersLoaded).ContinueWith(task =>
                {
                    // Wait for the async operation to complete before changing the cursor back to default
                    Dispatcher.Invoke(() =>
                    {
                        Cursor = Cursors.Arrow;
                    });
                });
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show($"Error: {ex.Message}");
        }
    }

    private void PrintButton_OnClick(object sender, RoutedEventArgs e)
    {
        mainController.PrintButton_OnClick();
    }

    private void GridSelectButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Works on the single highlighted row. The details window is modal and gets this window
        // and the controller, so it can work on the same list; this handler waits until that
        // window is closed.
        if (membersDataGrid.SelectedItem != null)
        {
            var member = membersDataGrid.SelectedItem as Member;
            if (member != null)
            {
                var memberDetailsWindow = new MemberDetailsWindow(member, this, mainController);
                memberDetailsWindow.ShowDialog();
            }
        }
    }

    private async void UpdateMultipleMembers_OnClick(object sender, RoutedEventArgs e)
    {
        try
        {
            // A combo selection that is not a `ComboBoxItem` throws on this cast and goes to the
            // generic error message.
            var comboBoxItem = (ComboBoxItem)newStatusComboBox.SelectedItem;
            if (comboBoxItem == null)
            {
                MessageBox.Show("Δεν έχετε επιλέξει κατάσταση", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The status sent to the repository is the combo item's displayed content, so the item
            // text must match the values the server expects.
            var newStatus = comboBoxItem.Content.ToString();
            List<int> memberNumbers = new List<int>();
            // Member numbers come from the checkbox selection, not from the grid's highlighted
            // rows.
            foreach (var member in selectedMembers)
            {
                memberNumbers.Add(member.MemberNumber);
            }

            var confirmation = MessageBox.Show(
                "Είστε βέβαιος ότι θέλετε να ενημερώσετε την κατάσταση των μελών;",
                "Confirmation",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            if (confirmation == MessageBoxResult.Yes)
            {
                var result =
                    await Repository.Instance.UpdateMultipleMembersStatusAsync(memberNumbers, newStatus);
                if (result)
                {
                    MessageBox.Show("Τα μέλη ενημερώθηκαν", "Success", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    // Reloads the list that matches the current quick-filter tab, so the grid
                    // keeps the same filter after the update. These loads are started without
                    // awaiting, and each continuation resets the cursor.
                    if (selectedTabButton == AllButton)
                    {
                        mainController.LoadAllMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                    else if (selectedTabButton == ActiveButton)
                    {
                        mainController.LoadActiveMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                    else if (selectedTabButton == InactiveButton)
                    {
                        mainController.LoadInactiveMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                    else
                    {
                        mainController.LoadAllMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                }
                else
                {
                    MessageBox.Show("Αποτυχία ενημέρωσης μελών.", "Error", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }
        catch (Exception)
        {
            MessageBox.Show("Υπήρξε κάποιο σφάλμα.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Takes the highlight off the previous tab button and records the new one. The reload branches
    /// in the bulk actions and in `LoadMembersAfterTaskAsync` compare against this field.
    /// </summary>
    private void UpdateButtonAppearance(Button clickedButton)
    {
        if (selectedTabButton != null)
        {
            selectedTabButton.Background = Brushes.Transparent;
            selectedTabButton.Foreground = Brushes.Black;
        }

        selectedTabButton = clickedButton;
    }

    private async void AllMembersQuickFilterButton_OnClick(object sender, RoutedEventArgs e)
    {
        // The tab button is recorded only after the load finishes. A reload started during the
        // load still uses the previous tab.
        await mainController.LoadAllMembersAsync(OnMembersLoaded).ContinueWith(task =>
        {
            // Wait for the async operation to complete before changing the cursor back to default
            Dispatcher.Invoke(() =>
            {
                Cursor = Cursors.Arrow;
            });
        });
        UpdateButtonAppearance(AllButton);
    }

    private async void ActiveMembersQuickFilterButton_OnClick(object sender, RoutedEventArgs e)
    {
        await mainController.LoadActiveMembersAsync(OnMembersLoaded).ContinueWith(task =>
        {
            // Wait for the async operation to complete before changing the cursor back to default
            Dispatcher.Invoke(() =>
            {
                Cursor = Cursors.Arrow;
            });
        });
        UpdateButtonAppearance(ActiveButton);
    }

    private async void InactiveMembersQuickFilterButton_OnClick(object sender, RoutedEventArgs e)
    {
        await mainController.LoadInactiveMembersAsync(OnMembersLoaded).ContinueWith(task =>
        {
            // Wait for the async operation to complete before changing the cursor back to default
            Dispatcher.Invoke(() =>
            {
                Cursor = Cursors.Arrow;
            });
        });
        UpdateButtonAppearance(InactiveButton);
    }

    private void AddFromExcelButton_OnClick(object sender, RoutedEventArgs e)
    {
        mainController.AddFromExcelButton_OnClick();
    }

    private async void UpdateCountryCodeForMembers_OnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        CountryCodeInputDialog inputDialog = new CountryCodeInputDialog();
        // Nothing happens if the dialog is cancelled or returns an empty code. A failed update
        // shows no message.
        if (inputDialog.ShowDialog() == true)
        {
            string countryCode = inputDialog.CountryCode;
            if (!string.IsNullOrEmpty(countryCode))
            {
                List<int> memberNumbers = new List<int>();
                foreach (var member in selectedMembers)
                {
                    memberNumbers.Add(member.MemberNumber);
                }

                // One request applies the same country code to every checked member, using the
                // repository instance taken in the constructor.
                var result =
                    await repository.AddMultipleCountryCodesAsync(countryCode, memberNumbers);
                if (result)
                {
                    MessageBox.Show("Τα μέλη ενημερώθηκαν", "Success", MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    if (selectedTabButton == AllButton)
                    {
                        mainController.LoadAllMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                    else if (selectedTabButton == ActiveButton)
                    {
                        mainController.LoadActiveMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                    else if (selectedTabButton == InactiveButton)
                    {
                        mainController.LoadInactiveMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                    else
                    {
                        mainController.LoadAllMembersAsync(OnMembersLoaded).ContinueWith(task =>
                        {
                            // Wait for the async operation to complete before changing the cursor back to default
                            Dispatcher.Invoke(() =>
                            {
                                Cursor = Cursors.Arrow;
                            });
                        });
                    }
                }
            }
        }
    }

    private void ExportExcelForSelectedMembers_Click(object sender, RoutedEventArgs e)
    {
        // Passes the live selection list itself, not a copy taken at click time.
        mainController.ExportExcelForSelectedMembers_Click(selectedMembers);
    }

    /// <summary>
    /// Public, so other windows can refresh the grid after they change members. The list loaded
    /// follows the current quick-filter tab, or all members when no tab has been picked.
    /// </summary>
    public async Task LoadMembersAfterTaskAsync()
    {
        Cursor = Cursors.Wait; // Set cursor to wait cursor indicating the process

        if (selectedTabButton == AllButton)
        {
            ReloadAllMembers();
        }
        else if (selectedTabButton == ActiveButton)
        {
            ReloadActiveMembers();
        }
        else if (selectedTabButton == InactiveButton)
        {
            ReloadInactiveMembers();
        }
        else
        {
            ReloadAllMembers();
        }

        Cursor = Cursors.Arrow;
    }

    /// <summary>
    /// The three reload helpers differ only in which controller load they call, and each sends its
    /// result to `OnMembersLoaded`.
    /// </summary>
    private async void ReloadAllMembers()
    {
        await mainController.LoadAllMembersAsync(OnMembersLoaded);
    }

    private async void ReloadActiveMembers()
    {
        await mainController.LoadActiveMembersAsync(OnMembersLoaded);
    }

    private async void ReloadInactiveMembers()
    {
        await mainController.LoadInactiveMembersAsync(OnMembersLoaded);
    }

    private void UserManual_OnClick(object sender, RoutedEventArgs e)
    {
        mainController.UserManual_OnClick();
    }
}
