/*
 * Writes the same member table as the print export but without title rows or page setup: headers
 * in row 1, members from row 2, saved to the Desktop under a timestamped name and opened with the
 * associated program. Columns follow headerMap order filtered by printParameters, and names are
 * written first name then last name. After autofit, a pass over the used columns hides each one
 * whose position has no selected key.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Registry_Management.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;

namespace Registry_Management.Utils
{
    class FileExportStrategy : IExportStrategy
    {
        public void Export(List<Member> members, List<string> printParameters)
        {
            using (var package = new ExcelPackage())
            {
                var worksheet = package.Workbook.Worksheets.Add("Μέλη");
                worksheet.View.ShowGridLines = false;

                // Define the border style
                ExcelBorderStyle borderStyle = ExcelBorderStyle.Thin;
                // Borders are set on worksheet.Cells, which is every cell of the sheet, not only
                // the filled ones.
                Color borderColor = Color.Black;

                // Apply the border to the entire used range
                worksheet.Cells.Style.Border.Top.Style = borderStyle;
                worksheet.Cells.Style.Border.Top.Color.SetColor(borderColor);

                worksheet.Cells.Style.Border.Bottom.Style = borderStyle;
                worksheet.Cells.Style.Border.Bottom.Color.SetColor(borderColor);

                worksheet.Cells.Style.Border.Left.Style = borderStyle;
                worksheet.Cells.Style.Border.Left.Color.SetColor(borderColor);

                worksheet.Cells.Style.Border.Right.Style = borderStyle;
                worksheet.Cells.Style.Border.Right.Color.SetColor(borderColor);

                int colIndex = 1;
                // Headers go in row 1 since this sheet has no title rows.
                int rowIndex = 1;

                // Define a dictionary to map the parameters to their headers
                var headerMap = new Dictionary<string, string>
                {
                    {"Α/Μ", "MemberNumber"},
                    { "ΟΝΟΜΑΤΕΠΩΝΥΜΟ", "FullName" },
                    {"Πατρώνυμο", "FathersName"},
                    {"Πόλη", "City"},
                    {"Διεύθυνση", "Address"},
                    {"Τηλέφωνο", "Telephone"},
                    { "Κινητό", "Mobile" },
                    {"Α.Δ.Τ./Άλλη Ταυτοποίηση", "IdentificationDocumentNumber"},
                    {"Εταιρεία", "Company"},
                    {"Email", "Email"},
                    {"Κατάσταση", "Status"}
                };

                // Add headers in the order of the map
                foreach (var header in headerMap)
                {
                    if (printParameters.Contains(header.Value))
                    {
                        worksheet.Cells[rowIndex, colIndex].Value = header.Key;
                        StyleHeaderCell(worksheet.Cells[rowIndex, colIndex]);
                        // Starting width from the header length, e.g. 4 characters give 4.8,
                        // before AutoFitColumns runs over the used range.
                        worksheet.Column(colIndex).Width = header.Key.Length * 1.2; // Reduce width
                        colIndex++;
                    }
                }

                rowIndex++;

                // Add member data rows
                foreach (var member in members)
                {
                    colIndex = 1;

                    foreach (var key in headerMap.Values)
                    {
                        if (printParameters.Contains(key))
                        {
                            var cell = worksheet.Cells[rowIndex, colIndex];
                            // Values are written in the same map order and filter as the headers,
                            // so each stays in its header's column.
                            cell.Value = GetValueForMember(member, key);
                            cell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left; // Align data cells
                            colIndex++;
                        }
                    }

                    rowIndex++;
                }

                // Autofit columns for better display
                worksheet.Cells[worksheet.Dimension.Address].AutoFitColumns();

                // Set a landscape page setup
                worksheet.PrinterSettings.Orientation = eOrientation.Landscape;

                // Hide columns that are not in printParameters
                var selectedKeys = headerMap.Values.Where(printParameters.Contains).ToList();
                // selectedKeys lists the chosen keys in column order, so column i shows key i-1.
                // ElementAtOrDefault returns null past the end and Contains(null) is false, so
                // only columns beyond the selected count are hidden; with 3 keys, columns 1 to 3
                // stay visible.
                for (int i = 1; i <= worksheet.Dimension.Columns; i++)
                {
                    if (!printParameters.Contains(selectedKeys.ElementAtOrDefault(i - 1)))
                    {
                        worksheet.Column(i).Hidden = true;
                    }
                }

                // Set page to fit to width during print preview/printing
                worksheet.PrinterSettings.HorizontalCentered = true;
                worksheet.PrinterSettings.VerticalCentered = true;

                // Save the Excel file
                string fileName = $"Members_{DateTime.Now:yyyyMMddHHmmss}.xlsx";

                string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);

                var fileInfo = new FileInfo(filePath);
                package.SaveAs(fileInfo);

                MessageBox.Show($"Το αρχείο Excel δημιουργήθηκε στην επιφάνεια εργασίας: {filePath}", "Επιτυχία", MessageBoxButton.OK, MessageBoxImage.Information);
                Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// FullName here is FirstName then LastName; a null part becomes empty text in the
        /// concatenation, and an unknown key returns null so the cell stays empty.
        /// </summary>
        private static object GetValueForMember(Member member, string parameter)
        {
            return parameter switch
            {
                "MemberNumber" => member.MemberNumber,
                "FullName" => member.FirstName + " " + member.LastName,
                "FathersName" => member.FathersName,
                "City" => member.City,
                "Address" => member.Street + " " + member.StreetNumber,
                "Telephone" => member.Telephone,
                "IdentificationDocumentNumber" => member.IdentificationDocumentNumber,
                "Company" => member.Company,
                "Email" => member.Email,
                "Status" => member.Status,
                "Mobile" => member.Mobile,
                _ => null
            };
        }

        private static void StyleHeaderCell(ExcelRange cell)
        {
            cell.Style.Font.Bold = true;
            cell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            cell.Style.Fill.PatternType = ExcelFillStyle.Solid;
            cell.Style.Fill.BackgroundColor.SetColor(ColorTranslator.FromHtml("#4D93D9"));
        }
    }
}
