/*
 * Builds the "To Send" group box: a row of nbGroupBoxesMax GroupBoxNumbers editors, each standing
 * for one byte, with a Send button below them. SetLength decides how many editors are active
 * (length + 1). The Send handler reads that same length to walk the active editors twice. The
 * first pass refreshes each editor's hex, ASCII and binary views from its decimal text. The second
 * pass collects the bytes, writes a log line to textBoxSent and passes the bytes to
 * comInterface.SendBytes. The constructor does not set comInterface, so it has to be assigned
 * before Send is clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Ports;
using System.Globalization;

namespace Converter
{
    internal class GroupBoxNumberX : GroupBox
    {
        /// <summary>
        /// nbGroupBoxes is the initial number of active editors, and nbGroupBoxesMax is the number
        /// actually created.
        /// </summary>
        internal int nbGroupBoxes, nbGroupBoxesMax;
        internal TableLayoutPanel layoutPanel;
        internal List<GroupBoxNumbers> groupBoxesNumbers;
        internal Size formSize;
        internal RichTextBox textBoxSent;
        internal RichTextBox textBoxReceived;
        /// <summary>
        /// Index of the last active editor, so length + 1 editors take part in a send. SetLength
        /// keeps it in step with the enabled editors.
        /// </summary>
        internal byte length;
        internal Button buttonSend;

        internal COM comInterface;

        internal GroupBoxNumberX(Form formRef, Size formSize, RichTextBox textBoxSent, RichTextBox textBoxReceived, int nbGroupBoxes, int nbGroupBoxesMax)
        {
            this.nbGroupBoxes = nbGroupBoxes;
            this.nbGroupBoxesMax = nbGroupBoxesMax;           
            // Rows needed at four editors per row, rounded up: 4 editors give 1 row, 5 give 2.
            int nbrows = Convert.ToInt16(Math.Ceiling(Convert.ToDouble(nbGroupBoxes) / 4));
            int nbcolumns = nbGroupBoxesMax;

            // Integer division happens before the float conversion, so with 3 editors each column
            // gets 33, not 33.3. rowsSize is likewise 70 for one row and 35 for two, and the
            // remaining 30% goes to the button row.
            float columnsSize = 100 / nbGroupBoxesMax;
            float rowsSize = 70 / nbrows;

            // Convert.ToByte throws OverflowException when nbGroupBoxes is 0 (giving -1) or above
            // 256.
            length = Convert.ToByte(nbGroupBoxes-1);

            this.textBoxReceived = textBoxReceived;
            this.textBoxSent = textBoxSent;
            
            //GroupBox
            this.AutoSize = true;
            this.Dock = DockStyle.Fill;
            this.Text = "To Send";
                        
            //Layout                        
            layoutPanel = new TableLayoutPanel();
            layoutPanel.AutoSize = true;
            layoutPanel.RowCount = nbrows + 2;
            layoutPanel.ColumnCount = nbcolumns;

            //Layout styles
            for (int i = 0; i < nbrows; i++)
            {
                layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, rowsSize));
                for (int j = 0; j < nbcolumns; j++)
                {
                    layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, columnsSize));
                }
            }
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 30));
            
            layoutPanel.Dock = DockStyle.Fill;
                        
            //Create GroupBoxesNumbers, put them on the layout
            groupBoxesNumbers = new List<GroupBoxNumbers>();
            // All nbGroupBoxesMax editors are created and placed side by side in row 0. SetLength
            // only disables the inactive ones; it never removes them.
            for (int i = 0; i < nbGroupBoxesMax; i++)
            {
                groupBoxesNumbers.Add(new GroupBoxNumbers(formSize, textBoxSent));
                layoutPanel.Controls.Add(groupBoxesNumbers.ElementAt(i), i, 0);
            }
            
            SetLength(length);

            //Send Button
            buttonSend = new Button();
            buttonSend.Text = "Send";
            buttonSend.Location = new System.Drawing.Point(0, 0);
            buttonSend.AutoSize = true;
            buttonSend.TabIndex = 0;
            buttonSend.UseVisualStyleBackColor = true;
            buttonSend.Click += new EventHandler(buttonSend_Click);
            buttonSend.Dock = DockStyle.Fill;

            // Spans every editor column so the button runs under the whole row.
            layoutPanel.SetColumnSpan(buttonSend, nbGroupBoxesMax);
            layoutPanel.Controls.Add(buttonSend, 0,1);

            this.Controls.Add(layoutPanel);
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            int decValue = 0;
            int cpt = 0;
            string DEC = "", HEX = "", BIN = "", ASCII = "";

            foreach (GroupBoxNumbers b in groupBoxesNumbers)
            {
                // cpt runs from 0 to length, so exactly length + 1 editors are refreshed, matching
                // the ones SetLength enabled.
                if (cpt > length) break;
                cpt++;

                // An empty box only shows a message, and the loop carries on with the next editor.
                // The second pass below decides whether anything is sent.
                if (b.textBoxDEC.Text.Length == 0)
                {
                    MessageBox.Show("Please use correct DECimal value!");
                }
                else
                {  
                    // Each box holds one byte, 0-255.
                    if (Int32.TryParse(b.textBoxDEC.Text, out decValue) && decValue >= 0 && decValue < 1 << 8)
                    {
                        // For example, 65 gives HEX "41" and BIN "1000001". X2 always yields two
                        // uppercase digits, while BIN has no leading zeros.
                        b.textBoxHEX.Text = decValue.ToString("X2");
                        b.SetComboASCII(Convert.ToByte(decValue));
                        b.textBoxBIN.Text = Convert.ToString(decValue, 2);
                    }
                    else
                    {
                        MessageBox.Show("Please use correct DECimal value!");
                    }
                }
            }

            {
                // Sized from the current length, so it holds one byte per active editor.
                byte[] send = new byte[length + 1];

                cpt = 0;

                foreach (GroupBoxNumbers b in groupBoxesNumbers)
                {
                    // Convert.ToByte(string) rejects "-1" or "256" with OverflowException, and
                    // empty or non-numeric text with FormatException. For example, "-1" already
                    // drew a message in the first pass and draws a second one here before
                    // returning.
                    try
                    {
                        // A failed conversion shows a message and nothing is sent.
                        send[cpt] = Convert.ToByte(b.textBoxDEC.Text);
                    }
                    catch (OverflowException)
                    {
                        MessageBox.Show("Incorrect number format!");
                        return;
                    }
                    catch (FormatException)
                    {
                        MessageBox.Show("Incorrect number format!");
                        return;
                    }
                    catch (ArgumentNullException)
                    {
                        MessageBox.Show("Incorrect number format!");
                        return;
                    }

                    // HEX is built from the text each editor's hex box holds after the first pass,
                    // in editor order, so editor 0 supplies the most significant digits.
                    HEX += b.textBoxHEX.Text;

                    // Only editors whose ASCII combo has a white background contribute a
                    // character.
                    if(b.comboBoxASCII.BackColor == Color.White) 
                    ASCII += b.comboBoxASCII.SelectedItem;  
                    
                    // Stops after the editor at index length, so no more than send.Length bytes
                    // are written.
                    if (cpt == length) break;
                    cpt++;
                }

                {
                    // Up to four boxes give at most 8 hex digits, which Int64 reads as a positive value.
                    long sentValue = Int64.Parse(HEX, NumberStyles.HexNumber);
                    // For example, editors 65 and 66 give HEX "4142", which reads as 16706 decimal
                    // and 100000101000010 binary.
                    DEC = sentValue.ToString();
                    BIN = System.Convert.ToString(sentValue, 2);
                    
                    // The odd-length padding runs after DEC and BIN are computed, so it changes
                    // only the hex text written to the log.
                    if (HEX.Count() % 2 == 1)
                        HEX += "0";

                    // Characters were gathered in editor order and are reversed for the log, so
                    // "AB" is logged as "BA".
                    char[] charArray = ASCII.ToCharArray();
                    Array.Reverse(charArray);
                    string newString = new string(charArray);

                    // The log line is HEX, DEC, reversed ASCII and BIN separated by tabs, appended
                    // to the shared textBoxSent before the bytes go out.
                    textBoxSent.Text += HEX + "\t" + DEC + "\t" + newString + "\t" + BIN + Environment.NewLine;      
                    
                    {
                        // Reached only when every active editor converted, because any failure in
                        // the loop above returned first.
                        comInterface.SendBytes(send);
                    }
                } 
            }
        }

        /// <summary>
        /// Enables editors with index 0 to length and disables the rest. For example, length 2 with
        /// 4 editors enables 0, 1 and 2 and disables 3. The stored length also sets how many
        /// editors the Send handler reads and the size of the byte array it sends.
        /// </summary>
        internal void SetLength(byte length)
        {
            this.length = length;
            for (int i = 0; i < nbGroupBoxesMax; i++)
            {
                if (i < length + 1)
                {
                    groupBoxesNumbers.ElementAt(i).Enabled = true;
                }
                else
                {
                    groupBoxesNumbers.ElementAt(i).Enabled = false;
                }
            }
        }
    }
}
