/*
 * Shows members read from an import and, on Update, sends the whole list through an
 * ImportedMembersWindowController. Only when the controller reports true and the message box
 * returns OK does it ask the MainWindow to reload its members and close. On false the window stays
 * open with the same list, so Update can be pressed again.
 */
using Registry_Management.Controllers;
using Registry_Management.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Registry_Management.Views
{
    /// <summary>
    /// Interaction logic for ImportedMembersWindow.xaml
    /// </summary>
    public partial class ImportedMembersWindow : Window
    {
        private ImportedMembersWindowController controller;
        private List<Member> importedMembers;
        private MainWindow mainWindow;

        public ImportedMembersWindow(List<Member> importedMembers, MainWindow mainWindow)
        {
            InitializeComponent();

            controller = new ImportedMembersWindowController();

            this.importedMembers = importedMembers;

            this.mainWindow = mainWindow;
        }

        private async void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            // The stored list is sent as a whole, not member by member.
            bool result = await controller.UpdateMembers(importedMembers);

            if (result)
            {
                if (MessageBox.Show("Επιτυχής ενημέρωση!", "Επιτυχία", MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    // Not awaited here, so the window closes while the main list reloads.
                    mainWindow.LoadMembersAfterTaskAsync();
                    this.Close();
                }
            }
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held, hence the check.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
