/*
 * Reads members from a spreadsheet with ExcelReader and shows them in a modal
 * ImportedMembersWindow that also receives the main window. Any exception from reading the file or
 * from building the window ends in one generic Greek error message.
 */
using Registry_Management.Utils;
using Registry_Management.Views;
using System;
using System.Windows;

namespace Registry_Management.Controllers
{
    class ExcelImportController
    {
        private ExcelReader excelReader;

        public ExcelImportController()
        {
            excelReader = new ExcelReader();
        }

        public void ImportExcel(string filePath, MainWindow mainWindow)
        {
            try
            {
                var members = excelReader.ReadExcel(filePath);
                var window = new ImportedMembersWindow(members, mainWindow);
                window.membersDataGrid.ItemsSource = members;
                // ShowDialog blocks here until the import window is closed.
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Προέκυψε κάποιο σφάλμα κατά την ανάγνωση των μελών\n Βεβαιωθείτε για τη σωστή δομή του αρχείου", "Σφάλμα", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
