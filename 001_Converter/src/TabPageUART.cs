using System;
using System.Drawing;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// UART tab: the string to send on top, the sent and received logs below. These logs have no
    /// Excel export, so their Excel Log buttons are hidden.
    /// </summary>
    class TabPageUART : TabPage
    {
        internal TableLayoutPanel layoutPanel;
        internal GroupBoxString groupBoxString;
        internal GroupBoxRxTx groupBoxSent;
        internal GroupBoxRxTx groupBoxReceived;

        internal TabPageUART(Size formSize)
        {
            this.Text = "UART Converter";
            this.AutoSize = true;

            layoutPanel = new TableLayoutPanel();
            layoutPanel.RowCount = 2;
            layoutPanel.ColumnCount = 2;
            layoutPanel.AutoSize = true;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 60F));
            layoutPanel.Dock = DockStyle.Fill;

            groupBoxSent = new GroupBoxRxTx(formSize);
            groupBoxSent.Text = "Sent";
            groupBoxSent.buttonSaveExcel.Visible = false;

            groupBoxReceived = new GroupBoxRxTx(formSize);
            groupBoxReceived.Text = "Received";
            groupBoxReceived.buttonSaveExcel.Visible = false;

            groupBoxString = new GroupBoxString(formSize, groupBoxSent.textBox, groupBoxReceived.textBox);

            layoutPanel.Controls.Add(groupBoxString, 0, 0);
            layoutPanel.SetColumnSpan(groupBoxString, 2);
            layoutPanel.Controls.Add(groupBoxSent, 0, 1);
            layoutPanel.Controls.Add(groupBoxReceived, 1, 1);

            this.Controls.Add(layoutPanel);
        }

        /// <summary>
        /// Logs one received character, given by its code, in the HEX/DEC/ASCII/BIN columns of the
        /// sent lines; a control character shows as a space so the line keeps four fields.
        /// </summary>
        internal void SetReceivedText(long rxWord)
        {
            byte rxByte = Convert.ToByte(rxWord & 0xFF);
            char rxChar = Convert.ToChar(rxByte);
            string chr = Char.IsControl(rxChar) ? " " : rxChar.ToString();
            groupBoxReceived.textBox.Text += rxByte.ToString("X2") + "\t" + rxByte.ToString() + "\t" + chr + "\t" + Convert.ToString(rxByte, 2) + Environment.NewLine;
        }
    }
}
