using System;
using System.Drawing;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// One byte of the "To Send" row: typed in decimal, shown in hex, binary and ASCII. The ASCII
    /// box is White only for a printable character, and only then does GroupBoxNumberX log it.
    /// </summary>
    internal class GroupBoxNumbers : GroupBox
    {
        internal TableLayoutPanel layoutPanel;
        internal TextBox textBoxDEC;
        internal TextBox textBoxHEX;
        internal TextBox textBoxBIN;
        internal ComboBox comboBoxASCII;

        internal GroupBoxNumbers(Size formSize, RichTextBox textBoxSent)
        {
            this.AutoSize = true;
            this.Dock = DockStyle.Fill;

            layoutPanel = new TableLayoutPanel();
            layoutPanel.AutoSize = true;
            layoutPanel.ColumnCount = 2;
            layoutPanel.RowCount = 4;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            layoutPanel.Dock = DockStyle.Fill;

            textBoxDEC = new TextBox();
            textBoxDEC.Dock = DockStyle.Fill;
            textBoxDEC.TextChanged += new EventHandler(textBoxDEC_TextChanged);

            textBoxHEX = new TextBox();
            textBoxHEX.ReadOnly = true;
            textBoxHEX.Dock = DockStyle.Fill;

            textBoxBIN = new TextBox();
            textBoxBIN.ReadOnly = true;
            textBoxBIN.Dock = DockStyle.Fill;

            // Item index equals the byte value, which SetComboASCII relies on.
            comboBoxASCII = new ComboBox();
            comboBoxASCII.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxASCII.Dock = DockStyle.Fill;
            for (int i = 0; i < 256; i++)
            {
                comboBoxASCII.Items.Add(Convert.ToChar(i).ToString());
            }

            string[] names = { "DEC", "HEX", "BIN", "ASCII" };
            Control[] boxes = { textBoxDEC, textBoxHEX, textBoxBIN, comboBoxASCII };
            for (int i = 0; i < 4; i++)
            {
                Label label = new Label();
                label.Text = names[i];
                layoutPanel.Controls.Add(label, 0, i);
                layoutPanel.Controls.Add(boxes[i], 1, i);
            }

            textBoxDEC.Text = "0";

            this.Controls.Add(layoutPanel);
        }

        /// <summary>
        /// Keeps HEX, BIN and ASCII in step with a typed value that fits in a byte.
        /// </summary>
        private void textBoxDEC_TextChanged(object sender, EventArgs e)
        {
            byte value;
            if (Byte.TryParse(textBoxDEC.Text, out value))
            {
                textBoxHEX.Text = value.ToString("X2");
                textBoxBIN.Text = Convert.ToString(value, 2);
                SetComboASCII(value);
            }
        }

        internal void SetComboASCII(byte value)
        {
            comboBoxASCII.SelectedIndex = value;
            comboBoxASCII.BackColor = Char.IsControl(Convert.ToChar(value)) ? Color.LightGray : Color.White;
        }
    }
}
