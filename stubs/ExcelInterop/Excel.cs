// Stand-in for Microsoft.Office.Interop.Excel, which no package registry serves. Excel itself is a
// host program and is not rebuilt: workbooks are kept with ClosedXML, and where the project makes
// the application visible, each open workbook is saved as an .xlsx file in the temp folder and its
// path is printed. Only the members the project calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Workbooks Workbooks = new Workbooks();

        public bool Visible
        {
            set
            {
                if (value)
                {
                    foreach (Workbook workBook in Workbooks.open)
                    {
                        string path = Path.Combine(Path.GetTempPath(), "Book_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".xlsx");
                        workBook.book.SaveAs(path);
                        Console.WriteLine("Excel stand-in: workbook saved as " + path);
                    }
                }
            }
        }

        public void Quit()
        {
            Workbooks.open.Clear();
        }
    }

    public class Workbooks
    {
        internal List<Workbook> open = new List<Workbook>();

        /// <summary>
        /// A new workbook holds one sheet, Sheet1, which is active.
        /// </summary>
        public Workbook Add(object template)
        {
            XLWorkbook book = new XLWorkbook();
            book.Worksheets.Add("Sheet1");
            return Opened(book);
        }

        public Workbook Open(string fileName)
        {
            return Opened(new XLWorkbook(fileName));
        }

        private Workbook Opened(XLWorkbook book)
        {
            Workbook workBook = new Workbook(book);
            open.Add(workBook);
            return workBook;
        }
    }

    public class Workbook
    {
        internal XLWorkbook book;
        public Sheets Sheets;

        internal Workbook(XLWorkbook book)
        {
            this.book = book;
            Sheets = new Sheets(book);
        }

        public void Close()
        {
            book.Dispose();
        }
    }

    public class Sheets
    {
        private XLWorkbook book;
        private IXLWorksheet active;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
            active = book.Worksheets.Count > 0 ? book.Worksheet(1) : null;
        }

        /// <summary>
        /// As in Excel, the new sheet goes before the active one and becomes active itself.
        /// </summary>
        public object Add(object before, object after, object count, object type)
        {
            int number = book.Worksheets.Count + 1;
            while (book.Worksheets.Contains("Sheet" + number))
            {
                number++;
            }
            active = book.Worksheets.Add("Sheet" + number, active.Position);
            return new Worksheet(active);
        }

        /// <summary>
        /// Sheets are numbered from 1 in workbook order.
        /// </summary>
        public object this[object index]
        {
            get { return new Worksheet(book.Worksheet(Convert.ToInt32(index))); }
        }
    }

    public class Worksheet
    {
        private IXLWorksheet sheet;
        public Range Cells;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
            Cells = new Range(sheet, null);
        }

        public string Name
        {
            get { return sheet.Name; }
            set { sheet.Name = value; }
        }
    }

    /// <summary>
    /// A sheet's cells, indexed by row number and column letters, or one of those cells.
    /// </summary>
    public class Range
    {
        private IXLWorksheet sheet;
        private IXLCell cell;

        internal Range(IXLWorksheet sheet, IXLCell cell)
        {
            this.sheet = sheet;
            this.cell = cell;
        }

        public dynamic this[object row, object column]
        {
            get { return new Range(sheet, sheet.Cell(Convert.ToInt32(row), Convert.ToString(column))); }
            set { new Range(sheet, sheet.Cell(Convert.ToInt32(row), Convert.ToString(column))).Value2 = value; }
        }

        public object NumberFormat
        {
            set { cell.Style.NumberFormat.Format = Convert.ToString(value); }
        }

        /// <summary>
        /// An empty cell reads as null; a text stays text when written.
        /// </summary>
        public object Value2
        {
            get { return cell.IsEmpty() ? null : cell.Value; }
            set { cell.SetValue(value); }
        }
    }
}
