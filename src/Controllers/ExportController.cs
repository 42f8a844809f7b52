using System;
using System.Collections.Generic;
using System.Windows;
using Registry_Management.Utils;

using Microsoft.Win32;
using Registry_Management.Models;
using Registry_Management.Properties;
using System.Threading.Tasks;
using System.Linq;
using System.Text.RegularExpressions;


namespace Registry_Management.Controllers
{
    /// <summary>
    /// Drives the print and selected-member exports through a shared ExportContext whose strategy
    /// is set by the caller before each export.
    /// </summary>
    class ExportController
    {
        private Window view;
        private List<Member> members; 
        private ExportContext exportContext;

        public ExportController(Window view, ExportContext exportContext)
        {
            this.view = view;
            this.exportContext = exportContext;
        }

        /// <summary>
        /// Loads every member, keeps those matching the chosen status, then those matching any
        /// company filter, and exports the rest with the chosen columns. A null or empty filter
        /// list exports all members of that status.
        /// </summary>
        public async Task ExportToExcel(List<string> printParameters, string selectedStatus, string sortColumn, List<FieldSelectionWindow.CompanyFilter> companyFilters)
        {
            members = await LoadMembersAsync(sortColumn);

            // LoadMembersAsync returns null after it has already shown an error, so the export
            // stops quietly here.
            if (members == null)
            {
                return;
            }

            var filteredMembers = new List<Member>();
            // The cases must match the status option labels exactly; any other value shows an
            // error and nothing is exported.
            switch (selectedStatus)
            {
                case "Ενεργά":
                    filteredMembers = members.Where(m => m.Status == "Ενεργός").ToList();
                    break;
                case "Μη ενεργά":
                    filteredMembers = members.Where(m => m.Status == "Μη ενεργός").ToList();
                    break;
                case "Όλα":
                    filteredMembers = members.ToList();
                    break;
                default:
                    MessageBox.Show("Μη έγκυρη επιλογή κατάστασης.");
                    return;
            }


            // Company filters
            if (companyFilters != null && companyFilters.Count > 0)
            {
                // Separate company-all vs company+branch selections
                var companiesAll = new HashSet<string>(
                    companyFilters.Where(f => f.BranchOrNull == null).Select(f => f.Company),
                    StringComparer.OrdinalIgnoreCase);

                // Company keys compare case-insensitively, so filters on "ACME" and "Acme" fall
                // into one group of branches.
                var branchesByCompany = companyFilters
                    .Where(f => f.BranchOrNull != null)
                    .GroupBy(f => f.Company, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(
                        g => g.Key,
                        g => new HashSet<string>(g.Select(x => x.BranchOrNull), StringComparer.OrdinalIgnoreCase),
                        StringComparer.OrdinalIgnoreCase);

                // Company part is before the first "-", branch part after it
                var rx = new Regex("^\\s*(?<comp>[^-]+?)\\s*-\\s*(?<branch>.+?)\\s*$");

                // A member passes if its company is selected as a whole, or if its company and
                // branch pair is selected. For example, "Acme - North" gives company "Acme" and
                // branch "North".
                bool MatchesCompanyFilter(Member m)
                {
                    var companyField = m.Company;

                    // IsNullOrWhiteSpace = no company at all -> "(κενό)" under "Άλλα"
                    if (string.IsNullOrWhiteSpace(companyField))
                    {
                        // Members with no company appear under the "Άλλα" group as the "(κενό)"
                        // branch, so they pass only when that group or that branch is selected.
                        const string otherGroup = "Άλλα";
                        const string nullBranch = "(κενό)";

                        if (companiesAll.Contains(otherGroup)) return true;
                        return branchesByCompany.TryGetValue(otherGroup, out var otherBranches) && otherBranches.Contains(nullBranch);
                    }

                    var mr = rx.Match(companyField);

                    // Without a "-" the whole field is a branch under "Άλλα"
                    string compPart, branchPart;

                    // Without a "-" the regex fails; also a field that starts with "-" fails,
                    // because the company part needs at least one character before the dash.
                    if (!mr.Success)
                    {
                        compPart = "Άλλα";
                        branchPart = companyField.Trim();
                    }
                    else
                    {
                        // The company part is lazy and holds no "-", so it splits at the first
                        // dash: "A - B - C" gives company "A" and branch "B - C".
                        compPart = mr.Groups["comp"].Value.Trim();
                        branchPart = mr.Groups["branch"].Value.Trim();
                    }

                 

                    // match company-all
                    if (companiesAll.Contains(compPart)) return true;

                    // match company + specific branch
                    return branchesByCompany.TryGetValue(compPart, out var set) && set.Contains(branchPart);
                }

                filteredMembers = filteredMembers
                    .Where(m => MatchesCompanyFilter(m))
                    .ToList();
            }


            // Export the members 
            exportContext.SetStrategy(
                    new ExcelExportStrategy()
            );
            // The strategy is replaced on every Excel export, because the selected-member export
            // puts a different strategy into the same context.
            exportContext.Export(filteredMembers, printParameters);
        }



        /// <summary>
        /// Writes through whatever strategy is already set on the context; the caller must set it
        /// first, as ExportExcelForSelectedMembers_Click does.
        /// </summary>
        public void ExportSelectedToExcel(List<Member> selectedMembers)
        {
            // Define printParameters for the selected-member export
            List<string> printParameters = new List<string>
            {

                "MemberNumber", "FullName", "FathersName", "City", "Address", "IdentificationDocumentNumber",
                "Telephone", "Mobile", "Company", "Email", "Status"

            };

            exportContext.Export(selectedMembers, printParameters);
        }

        //Loads members from the repository in an async way.
        private async Task<List<Member>> LoadMembersAsync(string sortColumn)
        {
            // Any repository failure becomes a null result and a message, so callers must check
            // for null.
            try
            {
                return await Repository.Instance.GetAllMembers(sortColumn);
            }
            catch (Exception)
            {
                MessageBox.Show("Προέκυψε κάποιο σφάλμα.");
                return null;
            }
        }
    }
}
