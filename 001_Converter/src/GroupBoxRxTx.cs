/*
 * Builds a log panel: a monospaced RichTextBox that starts with a HEX/DEC/ASCII/BIN header line,
 * placed above a row of three buttons. The text box scrolls to its end whenever its text changes.
 * Clear All restores the header line, and Save Log writes the whole text to a file the user picks.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace Converter
{
    internal class GroupBoxRxTx : GroupBox
    {
        internal TableLayoutPanel layoutPanel;
        internal RichTextBox textBox;
        internal Button buttonClear, buttonSave, buttonSaveExcel;

        internal GroupBoxRxTx(Size formSize)
        {
            this.AutoSize = true;
            this.Dock = DockStyle.Fill;

            //Layout                        
            layoutPanel = new TableLayoutPanel();
            layoutPanel.AutoSize = true;
            layoutPanel.ColumnCount = 3;
            layoutPanel.RowCount = 2;
            
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33));
            // 33 + 33 + 34 makes the three button columns add up to 100%.
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34));
            
            // The log takes 70% of the height and the buttons 30%.
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 70));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 30));
            
            layoutPanel.Dock = DockStyle.Fill;
                        
            //Buttons
            buttonClear = new Button();
            buttonClear.Text = "Clear All";
            buttonClear.Click += new EventHandler(buttonClear_Click);
            buttonClear.Dock = DockStyle.Fill;

            buttonSave = new Button();
            buttonSave.Text = "Save Log";
            buttonSave.Click += new EventHandler(buttonSave_Click);
            buttonSave.Dock = DockStyle.Fill;

            buttonSaveExcel = new Button();
            buttonSaveExcel.Text = "Excel Log";
            buttonSaveExcel.AutoSize = true;
            buttonSaveExcel.Dock = DockStyle.Fill;

            textBox = new RichTextBox();
            // The initial size is a quarter of the form in each direction; Dock Fill then
            // stretches it to its table cells.
            textBox.Size = new Size(formSize.Width / 4, formSize.Height / 4);
            textBox.Text = "HEX" + "\t" + "DEC" + "\t" + "ASCII" + "\t" + "BIN" + "\t" + Environment.NewLine;
            textBox.Multiline = true;
            textBox.ScrollBars = RichTextBoxScrollBars.Vertical;
            textBox.Dock = DockStyle.Fill;
            // A monospaced font keeps hex and binary digits aligned from line to line.
            textBox.Font = new Font(FontFamily.GenericMonospace, textBox.Font.Size);
            textBox.TextChanged += new EventHandler(textBox_TextChanged);

            layoutPanel.Controls.Add(textBox, 0, 0);
            // Spans all three columns so the log sits above every button.
            layoutPanel.SetColumnSpan(textBox, 3);
            layoutPanel.Controls.Add(buttonClear, 0, 1);
            layoutPanel.Controls.Add(buttonSave, 1, 1);
            layoutPanel.Controls.Add(buttonSaveExcel, 2, 1);

            this.Controls.Add(layoutPanel);
        }

        private void textBox_TextChanged(object sender, System.EventArgs e)
        {
            // Moving the caret to the end and scrolling keeps the newest appended line in view
            // after every change to the text.
            textBox.SelectionStart = textBox.Text.Length;
            textBox.ScrollToCaret();            
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {            
            // Resets to the same header line the constructor writes, rather than to an empty box.
            textBox.Text = "HEX" + "\t" + "DEC" + "\t" + "ASCII" + "\t" + "BIN" + "\t" + Environment.NewLine;  
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog Save = new SaveFileDialog();
            // Cancelling the dialog writes nothing. OK creates or overwrites the chosen file with
            // the log text as shown.
            if (Save.ShowDialog() == DialogResult.OK)
            {
                TextWriter write = new StreamWriter(Save.FileName);
                write.Write(textBox.Text);
                write.Close();
            }
        }
    }
}
