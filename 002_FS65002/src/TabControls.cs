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
        public List<TabPageRead> tabPagesRead;

        public TabControlRead(string configPath, Size formSize)
        {
            XMLloader xmlFile = new XMLloader();
            int nbRegsRead = xmlFile.getValue(configPath, "nbRegsRead");
            int nbBitsRead = xmlFile.getValue(configPath, "nbBitsRead");
            nbRegsReadOnTabPage = xmlFile.getValue(configPath, "nbRegsReadOnTabPage");

            this.Dock = DockStyle.Fill;
            tabPagesRead = new List<TabPageRead>();
            for (int first = 0; first < nbRegsRead; first += nbRegsReadOnTabPage)
            {
                TabPageRead page = new TabPageRead("Read " + (tabPagesRead.Count + 1), nbBitsRead, Math.Min(nbRegsReadOnTabPage, nbRegsRead - first));
                tabPagesRead.Add(page);
                this.TabPages.Add(page);
            }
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
        public List<TabPageWrite> tabPagesWrite;

        public TabControlWrite(string configPath, Size formSize)
        {
            XMLloader xmlFile = new XMLloader();
            int nbRegsWrite = xmlFile.getValue(configPath, "nbRegsWrite");
            int nbBitsWrite = xmlFile.getValue(configPath, "nbBitsWrite");
            nbRegsWriteOnTabPage = xmlFile.getValue(configPath, "nbRegsWriteOnTabPage");

            this.Dock = DockStyle.Fill;
            tabPagesWrite = new List<TabPageWrite>();
            for (int first = 0; first < nbRegsWrite; first += nbRegsWriteOnTabPage)
            {
                TabPageWrite page = new TabPageWrite("Write " + (tabPagesWrite.Count + 1), nbBitsWrite, Math.Min(nbRegsWriteOnTabPage, nbRegsWrite - first));
                tabPagesWrite.Add(page);
                this.TabPages.Add(page);
            }
        }
    }
}
