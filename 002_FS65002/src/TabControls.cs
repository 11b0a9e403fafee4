using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Converter;

namespace FS6500_2
{
    /// <summary>
    /// A page of registers: one row per register, with the name, one column per bit and the
    /// register's check box. regIndexList holds the register indexes placed on it.
    /// </summary>
    public class TabPageRead : TabPage
    {
        public TableLayoutPanel tableLayoutPanel;
        public List<int> regIndexList;

        public TabPageRead(string title, int nbBits, int nbRegs)
        {
            this.Text = title;
            this.regIndexList = new List<int>();

            tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.ColumnCount = nbBits + 2;
            tableLayoutPanel.RowCount = nbRegs;
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
            for (int j = 0; j < nbBits; j++)
            {
                tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 72f / nbBits));
            }
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 8));
            for (int i = 0; i < nbRegs; i++)
            {
                tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / nbRegs));
            }

            this.Controls.Add(tableLayoutPanel);
        }
    }

    public class TabPageWrite : TabPageRead
    {
        public TabPageWrite(string title, int nbBits, int nbRegs) : base(title, nbBits, nbRegs)
        {
        }
    }

    /// <summary>
    /// Read register pages, nbRegsReadOnTabPage registers each, counted from the XML file.
    /// </summary>
    public class TabControlRead : TabControl
    {
        public int nbRegsReadOnTabPage;
        public List<TabPageRead> tabPagesRead = new List<TabPageRead>();

        public TabControlRead(string configPath, Size formSize)
        {
            nbRegsReadOnTabPage = AddPages(this, tabPagesRead, configPath, "Read", (title, nbBits, nbRegs) => new TabPageRead(title, nbBits, nbRegs));
        }

        /// <summary>
        /// Adds one page per nbRegs{rw}OnTabPage of the nbRegs{rw} registers, with nbBits{rw} bit
        /// columns, all read from the XML file, and returns the registers per page.
        /// </summary>
        internal static int AddPages<T>(TabControl tabControl, List<T> pages, string configPath, string rw, Func<string, int, int, T> newPage) where T : TabPage
        {
            XMLloader xmlFile = new XMLloader();
            int nbRegs = xmlFile.getValue(configPath, "nbRegs" + rw);
            int nbBits = xmlFile.getValue(configPath, "nbBits" + rw);
            int nbRegsOnTabPage = xmlFile.getValue(configPath, "nbRegs" + rw + "OnTabPage");

            tabControl.Dock = DockStyle.Fill;
            for (int first = 0; first < nbRegs; first += nbRegsOnTabPage)
            {
                T page = newPage(rw + " " + (pages.Count + 1), nbBits, Math.Min(nbRegsOnTabPage, nbRegs - first));
                pages.Add(page);
                tabControl.TabPages.Add(page);
            }
            return nbRegsOnTabPage;
        }

        /// <summary>
        /// Scales the pages' contents by the window's change in size.
        /// </summary>
        public void resize(double widthRatio, double heightRatio)
        {
            foreach (TabPageRead page in tabPagesRead)
            {
                page.tableLayoutPanel.Scale(new SizeF((float)widthRatio, (float)heightRatio));
            }
        }
    }

    /// <summary>
    /// Write register pages, nbRegsWriteOnTabPage registers each, counted from the XML file.
    /// </summary>
    public class TabControlWrite : TabControl
    {
        public int nbRegsWriteOnTabPage;
        public List<TabPageWrite> tabPagesWrite = new List<TabPageWrite>();

        public TabControlWrite(string configPath, Size formSize)
        {
            nbRegsWriteOnTabPage = TabControlRead.AddPages(this, tabPagesWrite, configPath, "Write", (title, nbBits, nbRegs) => new TabPageWrite(title, nbBits, nbRegs));
        }
    }
}
