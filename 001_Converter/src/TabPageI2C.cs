/*
 * Builds the I2C tab: a 2×3 table layout with config, number-entry, sequence, sent and received
 * group boxes, and turns received words into log lines. SetReceivedText appends one tab-separated
 * line of hex, decimal, ASCII and binary to the Received box. The GroupBoxNumberX is given
 * references to both the Sent and Received text boxes. Both Save-to-Excel buttons share one
 * handler. That handler reads the Sent and Received boxes line by line and splits each line on
 * tabs into worksheet cells, so it depends on that tab-separated layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace Converter{
    class TabPageI2C : TabPage{
        internal TableLayoutPanel layoutPanel;
        internal GroupBoxConfigSPI groupBoxConfig;
        internal GroupBoxRxTx groupBoxReceived;
        internal GroupBoxRxTx groupBoxSent;
        internal GroupBoxSequence groupBoxSeq;
        internal RichTextBox textBoxSent;
        internal GroupBoxNumberX groupBoxNb;
        private int length = 8;
        /// <summary>
        /// config supplies the defaults for the Config box and the length passed to the number box;
        /// formSize is forwarded to every group box for sizing.
        /// </summary>
        internal TabPageI2C(DefaultConfig config, Form formRef, Size formSize){
            this.Text = "I2C Converter";
            this.AutoSize = true;

            layoutPanel = new TableLayoutPanel();
            layoutPanel.RowCount = 2;
            layoutPanel.ColumnCount = 3;
            layoutPanel.AutoSize = true;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            layoutPanel.Dock = DockStyle.Fill;

            groupBoxReceived = new GroupBoxRxTx(formSize);
            groupBoxReceived.Text = "Received";
            // Both Save buttons use the same handler, so pressing either one exports the Sent and
            // the Received logs together.
            groupBoxReceived.buttonSaveExcel.Click += new EventHandler(buttonSaveExcel_Click);

            groupBoxSent = new GroupBoxRxTx(formSize);
            groupBoxSent.Text = "Sent";
            groupBoxSent.buttonSaveExcel.Click += new EventHandler(buttonSaveExcel_Click);

            groupBoxSeq = new GroupBoxSequence(formSize);
            groupBoxSeq.Text = "Load Sequence";

            groupBoxConfig = new GroupBoxConfigSPI(config, formSize);
            groupBoxConfig.AutoSize = true;
            groupBoxConfig.Text = "Config";

            // The length argument is one more than the configured default, so a default length of
            // 7 gives 8.
            groupBoxNb = new GroupBoxNumberX(formRef, formSize, groupBoxSent.textBox, groupBoxReceived.textBox, config.defaultConfigSPI.length + 1, 4);
            groupBoxNb.AutoSize = true;
            groupBoxNb.Text = "To Send";

            layoutPanel.Controls.Add(groupBoxConfig, 0, 0);
            this.Controls.Add(layoutPanel);

            layoutPanel.Controls.Add(groupBoxConfig, 0, 0);
            layoutPanel.Controls.Add(groupBoxNb, 1, 0);
            // Spanning two columns lets the number box fill the top row beside Config. The bottom
            // row holds Received on the left, Sequence in the middle and Sent on the right.
            layoutPanel.SetColumnSpan(groupBoxNb, 2);
            layoutPanel.Controls.Add(groupBoxReceived, 0, 1);
            layoutPanel.Controls.Add(groupBoxSent, 2, 1);
            layoutPanel.Controls.Add(groupBoxSeq, 1, 1);

            // Set after construction because the Config box is created before the number box
            // exists.
            groupBoxConfig.groupBoxNb = groupBoxNb;
        }

        private void comboLength_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Formats one received word as a single tab-separated line. Hex is padded to the smallest
        /// even width that holds the value (2, 4, 6 or 8 digits), followed by decimal, four
        /// characters from the low 32 bits, and unpadded binary. For 300 (0x12C) the line is 012C,
        /// 300, a comma followed by three spaces, and 100101100.
        /// </summary>
        internal void SetReceivedText(Int64 rxWord)
        {
            Byte octet1 = 0;
            Byte octet2 = 0;
            Byte octet3 = 0;
            Byte octet4 = 0;
            // Bytes are taken least significant first, so the ASCII field shows the word in
            // reverse byte order. Bits above 32 are dropped here but still appear in the hex,
            // decimal and binary fields.
            octet1 = Convert.ToByte(rxWord & 0xFF);
            octet2 = Convert.ToByte((rxWord & 0xFF00) >> 8);
            octet3 = Convert.ToByte((rxWord & 0xFF0000) >> 16);
            octet4 = Convert.ToByte((rxWord & 0xFF000000) >> 24);

            List<char> bytes = new List<char>();
            bytes.Add(Convert.ToChar(octet1));
            bytes.Add(Convert.ToChar(octet2));
            bytes.Add(Convert.ToChar(octet3));
            bytes.Add(Convert.ToChar(octet4));

            string strHex = "";
            if (rxWord < 256)
            {
                strHex = rxWord.ToString("X2");
            }
            else if (rxWord < 65536)
            {
                strHex = rxWord.ToString("X4");
            }
            else if (rxWord < 16777216)
            {
                strHex = rxWord.ToString("X6");
            }
            else
            {
                strHex = rxWord.ToString("X8");
            }
            string strDec = rxWord.ToString();
            string strAscii = "";
            foreach (char c in bytes)
            {
                // Control characters, including the zero bytes of small values, become spaces. The
                // field keeps four positions, and no tab or newline inside it can break the tab
                // split used by the Excel export.
                if (Char.IsControl(c))
                {
                    strAscii += " ";
                }
                else
                {
                    strAscii += c;
                }
            }

            string strBin = Convert.ToString(rxWord, 2);
            RichTextBox box = groupBoxReceived.textBox;
            // Appending to Text rewrites the whole box each time; the trailing newline keeps each
            // word on its own line.
            box.Text += strHex + '\t' + strDec + '\t' + strAscii +'\t' + strBin + Environment.NewLine;
        }

        void TextBoxSent_TextChanged(object sender, EventArgs e)
        {
            // Moves the caret to the end and scrolls to it so the latest sent text stays in view.
            textBoxSent.SelectionStart = textBoxSent.Text.Length;
            textBoxSent.ScrollToCaret();
        }

        /// <summary>
        /// Opens a new workbook and writes two label/value pairs to a Log_data sheet. Then copies
        /// the Sent and Received logs to a Converter_log sheet and leaves Excel visible for the
        /// user to save.
        /// </summary>
        private void buttonSaveExcel_Click(object sender, EventArgs e)
        {
            Excel.Application excelApp = new Excel.Application();
            Excel.Workbook workBook = excelApp.Workbooks.Add(System.Reflection.Missing.Value);

            Excel.Worksheet dataSheet = workBook.Sheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value) as Excel.Worksheet;

            Excel.Worksheet logSheet = workBook.Sheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value) as Excel.Worksheet;
            logSheet.Name = "Converter_log";
            dataSheet.Name = "Log_data";

            // Row 1 holds the first parameter label with the firmware version, row 2 the second
            // label with the current time in month/day/year 12-hour form.
            dataSheet.Cells[1, "A"] = DefaultConfig.EXCEL_PARAMETER1;
            dataSheet.Cells[2, "A"] = DefaultConfig.EXCEL_PARAMETER2;
            dataSheet.Cells[1, "B"] = DefaultConfig.firmwareVs;
            dataSheet.Cells[2, "B"] = System.DateTime.Now.ToString(@"MM\/dd\/yyyy h\:mm tt");

            int i = 0;
            int j = 0;
            int rangeASCII = 0;
            // Text-box line n goes to sheet row n. The first line's content is not copied; row 1
            // gets the column labels instead.
            foreach (string s in groupBoxSent.textBox.Lines)
            {
                i++;
                j = 0;
                string[] words = s.Split('\t');
                if (i == 1)
                {
                    //write labels in first line
                    logSheet.Cells[1, "A"] = "HEX - TX";
                    logSheet.Cells[1, "B"] = "DEC - TX";
                    logSheet.Cells[1, "C"] = "ASCII - TX";
                    logSheet.Cells[1, "D"] = "BIN - TX";
                }
                else
                {
                    foreach (string word in words)
                    {
                        // Field j goes to the column whose letter is character j + 65, so fields 0
                        // to 3 land in A to D.
                        rangeASCII = j + 65;
                        string col = Convert.ToString(Convert.ToChar(rangeASCII));
                        logSheet.Cells[i, col].NumberFormat = "@";
                        logSheet.Cells[i, col].Value2 = word;           //mandatory to be able to save "0000000" 
                        j++;
                    }
                }
            }

            i = 0;
            foreach (string s in groupBoxReceived.textBox.Lines)
            {
                i++;
                // Received fields start at j = 6, so they fill columns G to J, leaving E and F
                // empty between the TX and RX blocks.
                j = 6;
                string[] words = s.Split('\t');
                if (i == 1)
                {
                    //write labels in first line
                    logSheet.Cells[1, "G"] = "HEX - RX";
                    logSheet.Cells[1, "H"] = "DEC - RX";
                    logSheet.Cells[1, "I"] = "ASCII - RX";
                    logSheet.Cells[1, "J"] = "BIN - RX";
                }
                else
                {
                    foreach (string word in words)
                    {
                        rangeASCII = j + 65;
                        string col = Convert.ToString(Convert.ToChar(rangeASCII));
                        logSheet.Cells[i, col].NumberFormat = "@";
                        logSheet.Cells[i, col].Value2 = word;
                        j++;
                    }
                }
            }

            // After handing the workbook to the user, the references are dropped and two
            // collect/finalize passes run so the runtime wrappers for the sheets, workbook and
            // application are released.
            excelApp.Visible = true;
            logSheet = null;
            dataSheet = null;
            workBook = null;
            excelApp = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

    }
}
