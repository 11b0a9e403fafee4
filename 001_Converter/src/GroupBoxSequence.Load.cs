using System;
using System.Collections.Generic;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

namespace Converter
{
    partial class GroupBoxSequence
    {
        /// <summary>
        /// Replaces the sequence text with the lines of a file: for an Excel file, column A of its
        /// first sheet from row 1 down to the first empty cell; for any other file, its text lines.
        /// A path not yet known is added to recentPaths and listViewFiles in the same order, which
        /// the double click on the recent list relies on.
        /// </summary>
        internal void LoadSequence(string path)
        {
            List<string> lines = new List<string>();
            string extension = Path.GetExtension(path).ToLower();

            if (extension == ".xls" || extension == ".xlsx" || extension == ".xlsm")
            {
                Excel.Application excelApp = new Excel.Application();
                Excel.Workbook workBook = excelApp.Workbooks.Open(path);
                Excel.Worksheet sheet = workBook.Sheets[1] as Excel.Worksheet;
                for (int row = 1; sheet.Cells[row, "A"].Value2 != null; row++)
                {
                    lines.Add(Convert.ToString(sheet.Cells[row, "A"].Value2));
                }
                workBook.Close();
                excelApp.Quit();
            }
            else
            {
                lines.AddRange(File.ReadAllLines(path));
            }

            textBox.Lines = lines.ToArray();

            if (!recentPaths.Contains(path))
            {
                recentPaths.Add(path);
                listViewFiles.Items.Add(path);
            }
        }
    }
}
