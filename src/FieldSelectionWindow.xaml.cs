/*
 * Lets the user choose which member columns to export, the member status, the sort field, and
 * which companies or branches to include, then passes these choices to an ExportController for an
 * Excel export. On construction the window sets itself as its own DataContext and loads company
 * names in the background. Each "Company - Branch" string becomes a CompanyGroup with BranchItem
 * children, and names that don't fit that form are gathered into one extra group.
 * GetSelectedCompanyFilters reads the bound groups' check states back into CompanyFilter records
 * when the export button is pressed.
 */
using Registry_Management.Controllers;
using Registry_Management.Models;
using Registry_Management.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Registry_Management
{
    /// <summary>
    /// Interaction logic for FieldSelectionWindow.xaml
    /// </summary>
    public partial class FieldSelectionWindow
    {
        List<Member> Members;
        ExportController controller;
        public FieldSelectionWindow()
        {
            InitializeComponent();
            this.DataContext = this; // so grouping binds cleanly
            controller = new ExportController(this, new ExportContext());

            LoadCompanies();
        }
        private void PrintToExcelButton_Click(object sender, RoutedEventArgs e)
        {
            // These six columns are always exported; checked optional ones are appended after them
            // in this fixed order.
            List<string> selectedFields = new List<string>{
                "MemberNumber", "FullName", "FathersName", "City", "Address", "IdentificationDocumentNumber"
            };

            if (chkPrintMobile.IsChecked == true) selectedFields.Add("Mobile");
            if (chkPrintTel.IsChecked == true) selectedFields.Add("Telephone");
            if (chkPrintCompany.IsChecked == true) selectedFields.Add("Company");
            if (chkPrintEmail.IsChecked == true) selectedFields.Add("Email");
            if (chkPrintIsActive.IsChecked == true) selectedFields.Add("Status");

            // Checked after the field list is built; a missing choice stops here without
            // exporting.
            if (cmbMemberStatus.SelectedItem == null)
            {
                MessageBox.Show("Παρακαλώ επιλέξτε την κατάσταση των μελών.");
                return;
            }

            if (cmbSortBy.SelectedItem == null)
            {
                MessageBox.Show("Παρακαλώ επιλέξτε πεδίο ταξινόμησης.");
                return;
            }
            // Status is the selected ComboBoxItem's content text; sortBy is null unless the sort
            // combo's SelectedValue is a string.
            string memberStatus = (cmbMemberStatus.SelectedItem as ComboBoxItem)?.Content.ToString();
            string sortBy = cmbSortBy.SelectedValue as string;
            var selectedCompanies = GetSelectedCompanyFilters();

            controller.ExportToExcel(selectedFields, memberStatus, sortBy, selectedCompanies);
        }
        public record CompanyFilter(string Company, string BranchOrNull);
        private async void LoadCompanies()
        {
            var all = await Repository.Instance.GetAllCompanies();
            // Cleared first, so a null or empty result leaves no groups.
            CompanyGroups.Clear();
            if (all == null || all.Count == 0) return;

            // Keys ignore case, so "Alpha - X" and "ALPHA - Y" merge under the first spelling
            // seen.
            var dict = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            var unmatched = new List<string>();
            // Splits at the first hyphen and trims both sides. For example, " Alpha -  North "
            // gives Alpha and North, "A - B - C" gives A and "B - C", and a name with no hyphen
            // goes to unmatched.
            var regex = new Regex(@"^\s*(?<comp>[^-]+?)\s*-\s*(?<branch>.+?)\s*$");

            foreach (var raw in all)
            {
                if (string.IsNullOrWhiteSpace(raw)) { unmatched.Add("(κενό)"); continue; }
                var m = regex.Match(raw);
                if (!m.Success) { unmatched.Add(raw.Trim()); continue; }

                var comp = m.Groups["comp"].Value.Trim();
                var branch = m.Groups["branch"].Value.Trim();
                if (!dict.TryGetValue(comp, out var list)) dict[comp] = list = new List<string>();
                list.Add(branch);
            }

            foreach (var kv in dict.OrderBy(k => k.Key, StringComparer.CurrentCultureIgnoreCase))
            {
                var g = new CompanyGroup { Company = kv.Key };
                // Duplicate branches are dropped ignoring case, then companies and branches are
                // each sorted by the current culture.
                foreach (var b in kv.Value.Distinct(StringComparer.OrdinalIgnoreCase)
                                           .OrderBy(b => b, StringComparer.CurrentCultureIgnoreCase))
                    g.Branches.Add(new BranchItem { Branch = b });
                CompanyGroups.Add(g);
            }
            // Unmatched and blank names form one catch-all group placed after all the sorted
            // companies; its checked entries export as that group's name with the raw name as
            // branch.
            if (unmatched.Count > 0)
            {
                var other = new CompanyGroup { Company = "Άλλα" };
                foreach (var name in unmatched.Distinct(StringComparer.OrdinalIgnoreCase)
                                              .OrderBy(b => b, StringComparer.CurrentCultureIgnoreCase))
                    other.Branches.Add(new BranchItem { Branch = name });
                CompanyGroups.Add(other);
            }
        }
        private List<CompanyFilter> GetSelectedCompanyFilters()
        {
            var selected = new List<CompanyFilter>();
            foreach (var g in CompanyGroups)
            {
                // A fully checked group yields one whole-company filter instead of its branches; a
                // null or false IsChecked falls through to the individually checked branches.
                if (g.IsChecked == true)
                    selected.Add(new CompanyFilter(g.Company, null)); // whole company
                else
                    foreach (var b in g.Branches.Where(b => b.IsChecked))
                        selected.Add(new CompanyFilter(g.Company, b.Branch)); // specific branch
            }
            return selected;
        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
                this.DragMove();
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
        /// <summary>
        /// An ObservableCollection, so bound views follow each Add; it is get-only and refilled in
        /// place rather than replaced.
        /// </summary>
        public ObservableCollection<CompanyGroup> CompanyGroups { get; } = new ObservableCollection<CompanyGroup>();

    }
}
