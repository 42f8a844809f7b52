/*
 * Handles the main window's commands. It opens the add and details dialogs, loads, searches and
 * deletes members through the Repository singleton, and starts the Excel import and the
 * selected-member export. Each load method hands its list back through a callback instead of a
 * return value. One ExportContext is created here and shared with ExportController. Each export
 * path must put its own strategy into that context before exporting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Registry_Management.Models;
using Registry_Management.Utils;
using Microsoft.Win32;
using System.Diagnostics;

namespace Registry_Management.Controllers
{
    public class MainController
    {
        private Repository repository;
        /// <summary>
        /// Built with a null strategy, so nothing can be exported until a strategy is set on it.
        /// </summary>
        private ExportContext exportContext;  // Declare it without initializing
        private ExportController exportController;
        private ExcelImportController excelImportController;

        private MainWindow view;

        public MainController(MainWindow view)
        {
            this.view = view;

            //Initialize model
            repository = Repository.Instance;

            //Initialize export context 
            exportContext = new ExportContext(null);
            // Giving ExportController this same instance means a strategy set here is the one its
            // exports use, and the reverse.
            exportController = new ExportController(view, exportContext);

            excelImportController = new ExcelImportController();
        }

        public void btnAddMember_Click()
        {

            AddMemberWindow addMemberWindow = new AddMemberWindow(this, view);
            addMemberWindow.ShowDialog();
        }

        public void GridEditButton_OnClick()
        {
            // The "as" cast yields null for a row that is not a Member, so both checks must pass
            // before the details dialog opens.
            if (view.membersDataGrid.SelectedItem != null)
            {
                var selectedMember = view.membersDataGrid.SelectedItem as Member;

                if (selectedMember != null)
                {
                    MemberDetailsWindow memberDetailsWindow = new MemberDetailsWindow(selectedMember, view, this);
                    memberDetailsWindow.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Calls the repository directly, so unlike SearchMembersAsync an exception reaches the
        /// caller instead of becoming a message box.
        /// </summary>
        public async Task<List<Member>> MemberSearch_OnClick(string searchText)
        {
            return await Repository.Instance.SearchMembersAsync(searchText);
        }

        /// <summary>
        /// The dialog filters for .xlsx files; any error in reading is shown as one message.
        /// </summary>
        public void AddFromExcelButton_OnClick()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();

                
                // Offers .xlsx and all files, so a file of another type can still be picked and
                // passed to the importer.
                openFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*";
     

                // ShowDialog returns bool?, and comparing with true treats both false and null as
                // no file chosen.
                if (openFileDialog.ShowDialog() == true)
                {
                    string filePath = openFileDialog.FileName;
                    
                    // The call is not awaited, so the catch below only sees exceptions thrown
                    // while the call is running.
                    excelImportController.ImportExcel(filePath, view);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ύπήρξε κάποιο σφάλμα κατά την ανάγνωση του αρχείου", "Σφάλμα", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// The strategy must be set first, because ExportSelectedToExcel exports through whatever
        /// strategy the shared context holds. The next print export replaces it with its own.
        /// </summary>
        public void ExportExcelForSelectedMembers_Click(List<Member> selectedMembers)
        {
            // Export the selected members to Excel using the export controller
            exportContext.SetStrategy(
                new FileExportStrategy());

            exportController.ExportSelectedToExcel(selectedMembers);
        }



        public async Task GridDeleteButton_OnClick()
        {
            if (view.membersDataGrid.SelectedItem != null)
            {
                var selectedMember = view.membersDataGrid.SelectedItem as Member;

                if (selectedMember != null)
                {
                    // Only a Yes answer deletes; any other result leaves the member and the grid
                    // unchanged.
                    var result = MessageBox.Show("Είστε σίγουροι ότι θέλετε να διαγράψετε το μέλος;", "Διαγραφή Μέλους", MessageBoxButton.YesNo, MessageBoxImage.Warning);

                    if (result == MessageBoxResult.Yes)
                    {
                        //Delete the member from the database
                        var isDeleted = await Repository.Instance.DeleteMember(selectedMember);
                        // The grid is reloaded only when the repository reports success.
                        if (isDeleted)
                        {
                            
                            // Reloads the list that matches the selected tab button, so the grid
                            // keeps its current filter. A tab that matches none of the three falls
                            // back to all members.
                            if (view.selectedTabButton == view.AllButton)
                            {
                                // The reload is started without awaiting it, so this method can
                                // finish before the grid is updated.
                                LoadAllMembersAsync(view.OnMembersLoaded); // Reload all members from the database
                            }
                            else if (view.selectedTabButton == view.ActiveButton)
                            {
                                LoadActiveMembersAsync(view.OnMembersLoaded); // Reload active members from the database
                            }
                            else if (view.selectedTabButton == view.InactiveButton)
                            {
                                LoadInactiveMembersAsync(view.OnMembersLoaded); // Reload inactive members from the database
                            }
                            else
                            {
                                LoadAllMembersAsync(view.OnMembersLoaded); 
                            }
                        }
                    }
                }
            }

           



        }

        /// <summary>
        /// Passing null as the sort column leaves the ordering to the repository. On an error no
        /// callback runs and a generic message is shown.
        /// </summary>
        public async Task LoadAllMembersAsync(Action<List<Member>> callback)
        {
            try
            {
                List<Member> members = await repository.GetAllMembers(null);
                // The null-conditional call skips a null callback, in which case the loaded list
                // is simply dropped.
                callback?.Invoke(members);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.");
            }
        }

        /// <summary>
        /// Same pattern as LoadAllMembersAsync, but it uses the repository's active-member query.
        /// </summary>
        public async Task LoadActiveMembersAsync(Action<List<Member>> callback)
        {
            try
            {
                List<Member> members = await repository.GetAllActiveMembers();
                callback?.Invoke(members);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.");
            }
        }

        /// <summary>
        /// Same pattern as LoadAllMembersAsync, but it uses the repository's inactive-member query.
        /// </summary>
        public async Task LoadInactiveMembersAsync(Action<List<Member>> callback)
        {
            try
            {
                List<Member> members = await repository.GetAllInactiveMembers();
                callback?.Invoke(members);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.");
            }
        }

        /// <summary>
        /// Returns false both when the repository reports failure and when it throws, so callers
        /// cannot tell the two apart.
        /// </summary>
        public async Task<bool> DeleteMemberAsync(Member member)
        {
            try
            {
                return await repository.DeleteMember(member);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.");
                return false;
            }
        }

        /// <summary>
        /// Returns null after showing a message on error, so callers must check for null as well as
        /// for an empty list.
        /// </summary>
        public async Task<List<Member>> SearchMembersAsync(string searchText)
        {
            try
            {
                return await repository.SearchMembersAsync(searchText);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Υπήρξε κάποιο σφάλμα.");
                return null;
            }
        }

        public void PrintButton_OnClick()
        {
            // Shown modally; this method does not read anything back from the window.
            FieldSelectionWindow fieldSelectionWindow = new FieldSelectionWindow();
            fieldSelectionWindow.ShowDialog();

        }

        public void UserManual_OnClick()
        {
            // UseShellExecute passes the address to the system's default handler. Any failure is
            // shown together with its exception message.
            try
            {
                // Open the URL
                Process.Start(new ProcessStartInfo("https://manual.example/") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show("Σφάλμα κατά το άνοιγμα της σελίδας: " + ex.Message);
            }
        }


    }
}
