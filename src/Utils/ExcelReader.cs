/*
 * Turns the first worksheet of an .xlsx file into Member objects, one per row from row 2 to the
 * used-range row count, with row 1 taken as headers. Cells are read by fixed position in columns 1
 * to 11, the same order as the exporters' headerMap when every key is exported. The name and
 * address cells are each split into two properties at their spaces.
 */
using OfficeOpenXml;
using Registry_Management.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace Registry_Management.Utils
{
    class ExcelReader
    {
        public List<Member> ReadExcel(string filePath)
        {
            List<Member> members = [];


            using (var package = new ExcelPackage(new FileInfo(filePath)))
            {
                var worksheet = package.Workbook.Worksheets[0];

                int rowCount = worksheet.Dimension.Rows;

                // Starts at 2 to skip the header row.
                for (int row = 2; row <= rowCount; row++)
                {
                    Member member = new();

                    // Convert.ToInt32 gives 0 for an empty cell, rounds numeric values to the
                    // nearest integer and throws for text that is not a number.
                    member.MemberNumber = Convert.ToInt32(worksheet.Cells[row, 1].Value);

                    string nameSurnameString = Convert.ToString(worksheet.Cells[row, 2].Value);

                    if (!string.IsNullOrWhiteSpace(nameSurnameString))
                    {
                        // The first word becomes FirstName and the rest LastName, e.g. "A B C"
                        // gives "A" and "B C"; a single word leaves LastName null. Splitting on
                        // single spaces keeps empty pieces, so a double space puts a leading space
                        // into LastName.
                        var parts = nameSurnameString.Split(' ');
                        member.FirstName = parts[0]; // Will be the first part before the space
                        member.LastName = parts.Length > 1 ? string.Join(" ", parts[1..]) : null;
                    }
                    else
                    {
                        member.FirstName = null;
                        member.LastName = null;
                    }

                    member.FathersName = Convert.ToString(worksheet.Cells[row, 3].Value);

                    member.City = Convert.ToString(worksheet.Cells[row, 4].Value);

                    string streetString = Convert.ToString(worksheet.Cells[row, 5].Value);

                    if (!string.IsNullOrWhiteSpace(streetString))
                    {
                        // Same split as the name: only the first word becomes Street, e.g. "X Y 5"
                        // gives Street "X" and StreetNumber "Y 5".
                        var parts = streetString.Split(' ');
                        member.Street = parts[0]; // Will be the first part before the space
                        member.StreetNumber = parts.Length > 1 ? string.Join(" ", parts[1..]) : null;
                    }
                    else
                    {
                        member.Street = null;
                        member.StreetNumber = null;
                    }

                    // Convert.ToString gives an empty string for an empty cell and text for
                    // numeric cells, so these fields are never null.
                    member.Telephone = Convert.ToString(worksheet.Cells[row, 6].Value);

                    member.Mobile = Convert.ToString(worksheet.Cells[row, 7].Value);

                    member.IdentificationDocumentNumber = Convert.ToString(worksheet.Cells[row, 8].Value);

                    member.Company = Convert.ToString(worksheet.Cells[row, 9].Value);

                    member.Email = Convert.ToString(worksheet.Cells[row, 10].Value);

                    member.Status = Convert.ToString(worksheet.Cells[row, 11].Value);

                    members.Add(member);
                }
            }

            return members;
        }
    }
}
