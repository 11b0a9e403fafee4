/*
 * Builds a group box where the user types text and sends it as bytes. On Send, every character is
 * first checked to fit in one byte. Each one is then written into a byte array and logged to the
 * shared textBoxSent as hex, decimal, character and binary. Finally the array is passed to
 * comInterface.SendBytes.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Converter
{
	class GroupBoxString : GroupBox
	{
		internal TextBox textBoxString;
		internal TableLayoutPanel layoutPanel;
		internal Button buttonSend;
		internal COM comInterface;
		/// <summary>
		/// Supplied by the caller; this class only appends rows to it.
		/// </summary>
		internal RichTextBox textBoxSent;

		internal GroupBoxString(System.Drawing.Size formSize, RichTextBox textBoxSent, RichTextBox textBoxReceived)
		{
			this.textBoxSent = textBoxSent;

			this.AutoSize = true;
			this.Dock = DockStyle.Fill;
			this.Text = "String To Send";

			layoutPanel = new TableLayoutPanel();
			layoutPanel.AutoSize = true;
			layoutPanel.Dock = DockStyle.Fill;
			// The text area takes 70% of the height and the Send button 30%.
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 70));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 30));

			buttonSend = new Button();
			buttonSend.Text = "Send";
			buttonSend.Location = new System.Drawing.Point(0, 0);
			buttonSend.AutoSize = true;
			buttonSend.TabIndex = 0;
			buttonSend.UseVisualStyleBackColor = true;
			buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
			buttonSend.Dock = DockStyle.Fill;

			textBoxString = new TextBox();
			textBoxString.AutoSize = true;
			textBoxString.Dock = DockStyle.Fill;
			textBoxString.Multiline = true;
			textBoxString.ScrollBars = ScrollBars.Vertical;

			layoutPanel.Controls.Add(textBoxString, 0, 0);
			layoutPanel.Controls.Add(buttonSend, 0, 1);
			this.Controls.Add(layoutPanel);
		}


		private void buttonSend_Click(object sender, EventArgs e)
		{
			// Allocates one byte per character. An empty text gives an empty array, which is still
			// passed to SendBytes.
			byte[] stringToSend = new byte[textBoxString.TextLength];

			// The check runs before any conversion, so nothing is logged or sent when a character
			// is above 255, where Convert.ToByte would throw.
			if (textBoxString.Text.Any(c => c > 255))
			{
				MessageBox.Show("Please use characters with codes 0 to 255!");
				return;
			}

			// display chars and their hex and bin representation in tab 'String to send' en stock it un byte array

			for (int i = 0; i < textBoxString.TextLength; i++)
			{
				// Every character fits a byte, as checked above.
				stringToSend[i] = Convert.ToByte(textBoxString.Text.ElementAt(i));

				// For 'A' the row is 41, 65, A and 1000001, tab separated; the binary form has no
				// leading zeros.
				string hex = stringToSend[i].ToString("X2");
				string dec = stringToSend[i].ToString();
				string chr = textBoxString.Text.ElementAt(i).ToString();
				string bin = string.Empty;
				bin = Convert.ToString(stringToSend[i], 2);
				textBoxSent.Text += hex + "\t" + dec + "\t" + chr + "\t" + bin + Environment.NewLine;
			}
			// comInterface must be assigned before this runs, because the constructor does not set
			// it.
			comInterface.SendBytes(stringToSend);
		}
	}
}
