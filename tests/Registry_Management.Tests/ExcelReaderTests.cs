/*
 * Tests ExcelReader.ReadExcel against workbooks built on the fly with EPPlus. WriteSheet saves a
 * temporary .xlsx file with a header in row 1 and the given rows from row 2. Each test reads that
 * file back and deletes it in a finally block. The first test checks how the columns map to Member
 * fields and how the full name and the street text are split. The second checks that a member
 * number that is not numeric throws.
 */
using OfficeOpenXml;
using Registry_Management.Utils;
using System;
using System.IO;
using Xunit;

namespace Registry_Management.Tests
{
    public class ExcelReaderTests
    {
        // Writes a sheet in the column order that FileExportStrategy exports, headers in row 1.
        private static string WriteSheet(params object[][] rows)
        {
            // A GUID file name keeps tests that run at the same time from writing to the same
            // file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (var package = new ExcelPackage())
            {
                var worksheet = package.Workbook.Worksheets.Add("Μέλη");
                // Only the first header cell is filled. The reader must skip row 1, or "Α/Μ" would
                // be read as a member number and throw, as the second test shows.
                worksheet.Cells[1, 1].Value = "Α/Μ";
                for (int row = 0; row < rows.Length; row++)
                    for (int col = 0; col < rows[row].Length; col++)
                        worksheet.Cells[row + 2, col + 1].Value = rows[row][col];
                package.SaveAs(new FileInfo(path));
            }
            return path;
        }

        [Fact]
        public void ReadsExportedColumnsAndSplitsNameAndStreet()
        {
            string path = WriteSheet(
                new object[] { 7, "Anna Maria Smith", "John", "Athens", "Main Street 12", "210", "690", "AK1", "Acme - North", "a@b.example", "Ενεργός" },
                new object[] { 8, null, null, "Patras" });
            try
            {
                var members = new ExcelReader().ReadExcel(path);

                // Two data rows give two members, so the header row is not counted as a member.
                Assert.Equal(2, members.Count);
                var first = members[0];
                Assert.Equal(7, first.MemberNumber);
                Assert.Equal("Anna", first.FirstName);
                Assert.Equal("Maria Smith", first.LastName);
                Assert.Equal("John", first.FathersName);
                Assert.Equal("Athens", first.City);
                Assert.Equal("Main", first.Street);
                Assert.Equal("Street 12", first.StreetNumber);
                Assert.Equal("210", first.Telephone);
                Assert.Equal("690", first.Mobile);
                Assert.Equal("AK1", first.IdentificationDocumentNumber);
                Assert.Equal("Acme - North", first.Company);
                Assert.Equal("a@b.example", first.Email);
                Assert.Equal("Ενεργός", first.Status);

                var empty = members[1];
                Assert.Null(empty.FirstName);
                Assert.Null(empty.LastName);
                Assert.Null(empty.Street);
                Assert.Null(empty.StreetNumber);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MemberNumberThatIsNotANumberThrows()
        {
            string path = WriteSheet(new object[] { "abc", "Anna Smith" });
            try
            {
                // The member number cell holds text, and parsing it must surface as a
                // FormatException rather than be skipped or read as zero.
                Assert.Throws<FormatException>(() => new ExcelReader().ReadExcel(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
