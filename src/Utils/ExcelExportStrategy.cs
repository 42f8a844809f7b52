/*
 * Builds an A4 landscape workbook of members on one sheet, saves it to the Desktop under a
 * timestamped name and opens it with the shell's associated program. Two merged title rows fill
 * A1:H1 and A2:H2, headers go in row 3 and members start at row 4. Columns come from headerMap in
 * its declared order, kept only when printParameters holds the mapped key, so the caller's key
 * order never changes column order. The header loop and the data loop walk the same map with the
 * same test, which keeps each value under its header.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using Registry_Management.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;

namespace Registry_Management.Utils
{
    class ExcelExportStrategy : IExportStrategy
    {
        public void Export(List<Member> members, List<string> printParameters)
        {
            using (var package = new ExcelPackage())
            {
                var worksheet = package.Workbook.Worksheets.Add("Μέλη");
                // On-screen grid lines are hidden; the thin borders set below draw the cell lines
                // instead.
                worksheet.View.ShowGridLines = false;

                var topText = worksheet.Cells["A1:H1"];
                topText.Merge = true;
                topText.Style.Font.Bold = true;
                topText.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                topText.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                topText.Value = "ΑΝΤΙΓΡΑΦΟ ΜΗΤΡΩΟΥ ΜΕΛΩΝ";

                var bottomText = worksheet.Cells["A2:H2"];
                bottomText.Merge = true;
                bottomText.Style.Font.Bold = true;
                bottomText.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                bottomText.Style.VerticalAlignment = ExcelVerticalAlignment.Center;               
                bottomText.Value = "ΕΝΩΣΗΣ ΠΑΡΑΔΕΙΓΜΑΤΟΣ ΑΛΦΑ";

                worksheet.PrinterSettings.Orientation = eOrientation.Landscape;

                // Printer settings for landscape orientation
                worksheet.PrinterSettings.PaperSize = ePaperSize.A4;

                // Explicitly set the print area to fit the required columns
                worksheet.PrinterSettings.FitToPage = true;
                worksheet.PrinterSettings.FitToWidth = 1;
                // 0 leaves the height unbounded, so the sheet is scaled to one page wide and runs
                // onto as many pages as its rows need.
                worksheet.PrinterSettings.FitToHeight = 0; 

                // Enable gridlines and ensure they are visible when printed
                worksheet.PrinterSettings.ShowGridLines = true;

                // Set margins to ensure fit
                worksheet.PrinterSettings.TopMargin = 0.9451388888888889M;
                worksheet.PrinterSettings.BottomMargin = 0.9451388888888889M;
                worksheet.PrinterSettings.LeftMargin = 0.2361111111111111M;
                worksheet.PrinterSettings.RightMargin = 0.2361111111111111M;

                // Define the border style
                ExcelBorderStyle borderStyle = ExcelBorderStyle.Thin;
                Color borderColor = Color.Black;

                // Apply the border to the entire used range
                worksheet.Cells.Style.Border.Top.Style = borderStyle;
                worksheet.Cells.Style.Border.Top.Color.SetColor(borderColor);

                // worksheet.Cells addresses the whole sheet, so these borders are set on every
                // cell, title rows included; the title rows' top and bottom edges are cleared
                // again at the end.
                worksheet.Cells.Style.Border.Bottom.Style = borderStyle;
                worksheet.Cells.Style.Border.Bottom.Color.SetColor(borderColor);

                worksheet.Cells.Style.Border.Left.Style = borderStyle;
                worksheet.Cells.Style.Border.Left.Color.SetColor(borderColor);

                worksheet.Cells.Style.Border.Right.Style = borderStyle;
                worksheet.Cells.Style.Border.Right.Color.SetColor(borderColor);

                int colIndex = 1;
                // Row 3, because rows 1 and 2 hold the merged titles.
                int rowIndex = 3;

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
                    // List.Contains matches keys exactly and case-sensitively; keys not in the map
                    // are ignored. E.g. printParameters City then MemberNumber puts MemberNumber's
                    // header in column A and City's in B.
                    if (printParameters.Contains(header.Value))
                    {
                        worksheet.Cells[rowIndex, colIndex].Value = header.Key;
                        StyleHeaderCell(worksheet.Cells[rowIndex, colIndex]);
                        // Starting width from the header length, e.g. a 4-character header gives
                        // 4.8; AutoFitColumns runs over the used range afterwards.
                        worksheet.Column(colIndex).Width = header.Key.Length * 1.2; // Reduce width
                        colIndex++;
                    }
                }

                rowIndex++;

                // Add member data rows
                foreach (var member in members)
                {
                    // Column counter restarts for each member so every row lines up with the
                    // header row.
                    colIndex = 1;

                    foreach (var key in headerMap.Values)
                    {
                        if (printParameters.Contains(key))
                        {
                            var cell = worksheet.Cells[rowIndex, colIndex];
                            // The member number comes back as an int, so it is stored as a numeric
                            // cell; other keys give strings.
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

                // Set page to fit to width during print preview/printing
                worksheet.PrinterSettings.HorizontalCentered = true;
                worksheet.PrinterSettings.VerticalCentered = true;

                // Now hide borders in the first two rows
                worksheet.Cells["A1:H1"].Style.Border.Top.Style = ExcelBorderStyle.None;
                // Only top and bottom edges are cleared for A1:H2, so the left and right borders
                // set on the whole sheet remain on those cells.
                worksheet.Cells["A1:H1"].Style.Border.Bottom.Style = ExcelBorderStyle.None;
                worksheet.Cells["A2:H2"].Style.Border.Top.Style = ExcelBorderStyle.None;
                worksheet.Cells["A2:H2"].Style.Border.Bottom.Style = ExcelBorderStyle.None;

                // Save the Excel file
                string fileName = $"Members_{DateTime.Now:yyyyMMddHHmmss}.xlsx";

                // The name carries local time to the second in yyyyMMddHHmmss form, so exports in
                // different seconds get different names.
                string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);

                var fileInfo = new FileInfo(filePath);
                package.SaveAs(fileInfo);

                MessageBox.Show($"Το αρχείο Excel δημιουργήθηκε στην επιφάνεια εργασίας: {filePath}", "Επιτυχία", MessageBoxButton.OK, MessageBoxImage.Information);
                // UseShellExecute hands the .xlsx to the program Windows associates with it; this
                // runs only after the blocking message box is dismissed.
                Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
            }
        }

        /// <summary>
        /// Maps a headerMap key to a cell value. FullName here is LastName then FirstName, and
        /// string concatenation turns a null part into empty text, e.g. LastName null and FirstName
        /// "A" give " A". An unknown key gives null, leaving the cell empty.
        /// </summary>
        private static object GetValueForMember(Member member, string parameter)
        {
            return parameter switch
            {
                "MemberNumber" => member.MemberNumber,
                "FullName" => member.LastName+ " " +  member.FirstName,
                "FathersName" => member.FathersName,
                "City" => member.City,
                "Address" => member.Street +" "+ member.StreetNumber,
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
