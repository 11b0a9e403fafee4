/*
 * Builds a group box for editing a list of hexadecimal values and sending them, either once or
 * repeatedly, through the shared COM object. The constructor lays out a recent-files list, a
 * monospaced text box and four buttons. It also prepares a timer and a separate dialog for
 * choosing the loop period. SendSequence reads the first whitespace-separated token of each text
 * line, parses it as hex into a list of ulong, and hands the whole list to
 * comInterface.SendNbsAndRecordSPI. Looping works in three steps: the dialog's toggle starts the
 * timer at the chosen period, each tick calls SendSequence, and closing the dialog stops the
 * timer.
 */
using OpenTK;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Converter
{
    partial class GroupBoxSequence : GroupBox
    {
        internal TableLayoutPanel layoutPanel;
		internal RichTextBox textBox;
		internal Button buttonClear;
		internal Button buttonLoadSeq;
		internal Button buttonSendSequence;
		internal Button buttonSendInLoop;
		internal ListView listViewFiles;
		/// <summary>
		/// File paths behind listViewFiles. A selected item's index in the list view is used
		/// directly as the index into this list, so both must be kept in the same order.
		/// </summary>
		internal List<string> recentPaths;
		internal Form formChoosePeriod;
		internal TableLayoutPanel layoutPanelChoosePeriod;
		internal Label labelPeriod;
		internal ComboBox comboPeriod;
		internal CheckBox buttonPeriod;
		internal System.Timers.Timer timerRefresh;
		internal Label labelRecent;
		/// <summary>
		/// The constructor does not set this. It has to be assigned before SendSequence runs,
		/// because that method calls it unconditionally.
		/// </summary>
		internal COM comInterface;

		internal GroupBoxSequence(System.Drawing.Size formSize)
        {
			this.AutoSize = true;
			this.Dock = DockStyle.Fill;

			recentPaths = new List<string>();

            //variables declaration
            layoutPanel = new TableLayoutPanel();
			layoutPanel.AutoSize = true;
			// Four equal 25% columns and rows of 10%, 60% and 30%. The label and recent list take
			// column 0 of the first two rows, the sequence text spans columns 1 to 3 of those
			// rows, and the four buttons share the bottom row.
			layoutPanel.ColumnCount = 4;
			layoutPanel.RowCount = 3;
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 10));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 60));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 30));
			layoutPanel.Dock = DockStyle.Fill;

			buttonClear = new Button();
			buttonClear.Text = "Clear All";
			buttonClear.Click += new EventHandler(buttonClear_Click);
			buttonClear.Dock = DockStyle.Fill;

			buttonLoadSeq = new Button();
			buttonLoadSeq.Text = "Load Sequence";
			buttonLoadSeq.Click += new EventHandler(ButtonLoadSeq_Click);
			buttonLoadSeq.Dock = DockStyle.Fill;

			buttonSendSequence = new Button();
			buttonSendSequence.Text = "Send Sequence";
			buttonSendSequence.AutoSize = true;
			buttonSendSequence.Click += new EventHandler(buttonSendSequence_Click);
			buttonSendSequence.Dock = DockStyle.Fill;

			//Timer used in Button Send In Loop Click
			buttonSendInLoop = new Button();
			buttonSendInLoop.Text = "Send In Loop";
			buttonSendInLoop.AutoSize = true;
			buttonSendInLoop.Click += new EventHandler(ButtonSendInLoop_Click);
			buttonSendInLoop.Dock = DockStyle.Fill;

			// Starts disabled with a 100 ms interval, and ButtonPeriod_Click sets the real
			// interval before enabling it. No SynchronizingObject is set, so Elapsed is raised on
			// a thread-pool thread; this is why SendSequence checks InvokeRequired.
			timerRefresh = new System.Timers.Timer(100);
			timerRefresh.Enabled = false;
			timerRefresh.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);

			//Form choose period Send In Loop
			formChoosePeriod = new Form();
			// The same form is reused for every Send In Loop click. A form opened with ShowDialog
			// is hidden rather than disposed when it closes, so it can be shown again.
			formChoosePeriod.Size = new Size(300, 100);
			formChoosePeriod.Text = "Choose Period Of Loop";
			formChoosePeriod.FormClosed += new FormClosedEventHandler(FormChoosePeriod_FormClosed);
			
			layoutPanelChoosePeriod = new TableLayoutPanel();
			layoutPanelChoosePeriod.AutoSize = true;
			layoutPanelChoosePeriod.ColumnCount = 2;
			layoutPanelChoosePeriod.RowCount = 2;
			layoutPanelChoosePeriod.Dock = DockStyle.Fill;

			labelPeriod = new Label();
			labelPeriod.Text = "Choose refresh interval:";

			comboPeriod = new ComboBox();
			// Item i stands for (i + 1) * 100 ms. ButtonPeriod_Click computes the interval from
			// the index, not from the text, so the list must keep this order.
			comboPeriod.Items.AddRange(new object[]{"100 ms",
														"200 ms",
														"300 ms",
														"400 ms",
														"500 ms",
														"600 ms",
														"700 ms",
														"800 ms",
														"900 ms",
														"1000 ms",
														"1100 ms"});
			comboPeriod.SelectedIndex = 0;
			comboPeriod.Dock = DockStyle.Right;

			// A check box drawn as a button serves as the start/stop toggle, and its Checked state
			// decides which branch ButtonPeriod_Click takes.
			buttonPeriod = new CheckBox();
			buttonPeriod.Text = "Start Sending In Loop";
			buttonPeriod.Appearance = Appearance.Button;
			buttonPeriod.TextAlign = ContentAlignment.MiddleCenter;
			buttonPeriod.Dock = DockStyle.Fill;
			buttonPeriod.Click += new EventHandler(ButtonPeriod_Click);

			layoutPanelChoosePeriod.Controls.Add(labelPeriod, 0, 0);
			layoutPanelChoosePeriod.Controls.Add(comboPeriod, 1, 0);
			layoutPanelChoosePeriod.Controls.Add(buttonPeriod, 0, 1);
			layoutPanelChoosePeriod.SetColumnSpan(buttonPeriod, 2);

			formChoosePeriod.Controls.Add(layoutPanelChoosePeriod);

			//Text Box of sequence
			textBox = new RichTextBox();
			// Sets an initial size of a quarter of the form in each direction; Dock Fill then
			// resizes it to its table cell.
			textBox.Size = new Size(formSize.Width / 4, formSize.Height / 4);
			textBox.Multiline = true;
			textBox.ScrollBars = RichTextBoxScrollBars.Vertical;
			textBox.Dock = DockStyle.Fill;
			textBox.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, DefaultConfig.GUI_FONT_SIZE_TEXTBOX);
			textBox.TextChanged += new EventHandler(textBox_TextChanged);

			//List view of recent paths of sequence
			listViewFiles = new ListView();
			listViewFiles.Dock = DockStyle.Fill;
			listViewFiles.View = View.List;
			listViewFiles.DoubleClick += new EventHandler(listViewFiles_DoubleClick);
            
            labelRecent = new Label();
            labelRecent.Text = "Recent";

			//Add controls to TableLayoutPanel
			layoutPanel.Controls.Add(labelRecent, 0, 0);
			layoutPanel.Controls.Add(listViewFiles,0,1);
			layoutPanel.Controls.Add(textBox, 1, 0);
			layoutPanel.SetColumnSpan(textBox, 3);
			layoutPanel.SetRowSpan(textBox, 2);
			layoutPanel.Controls.Add(buttonClear, 0, 2);
			layoutPanel.Controls.Add(buttonSendInLoop, 1, 2);
			layoutPanel.Controls.Add(buttonLoadSeq,2, 2);
			layoutPanel.Controls.Add(buttonSendSequence, 3, 2);

			//Add controls to GroupBox
			this.Controls.Add(layoutPanel);
			
		}

        #region Events

        private void textBox_TextChanged(object sender, EventArgs e)
		{
			// Moving the caret to the end and scrolling to it keeps the last line in view whenever
			// the text changes.
			textBox.SelectionStart = textBox.Text.Length;
			textBox.ScrollToCaret();
		}

		private void buttonClear_Click(object sender, EventArgs e)
		{
			textBox.Text = "";
		}

        private void ButtonLoadSeq_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = "Excel Files|*.xls;*.xlsx;*.xlsm|Text Files (.txt)|*.txt|All Files (*.*)|*.*";
			openFileDialog1.FilterIndex = 0;
			// Only a confirmed dialog loads a file; cancelling leaves the current text untouched.
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
                LoadSequence(openFileDialog1.FileName);
			}
		}

		private void buttonSendSequence_Click(object sender, EventArgs e)
		{
			SendSequence();
		}

		internal void SendSequence()
		{
			string line = "";
            string hexString = "";
            List<ulong> nbsToSend = new List<ulong>();

            // The parsing loop is wrapped in a delegate so it can run on the UI thread when
            // SendSequence is called from the timer thread. Control.Invoke blocks until the
            // delegate finishes, so nbsToSend is filled before the send below.
            MethodInvoker methodInvoker = delegate {
                for (int i = 0; i < textBox.Lines.Count(); i++)
                {
                    line = textBox.Lines[i];
                    //We only take the hex number in the line
                    hexString = line.Split(null).ElementAt(0);
                    // Split(null) splits on any whitespace, so "1A3F 10 ms" gives "1A3F". A blank
                    // line, or one that starts with whitespace, yields an empty first token and is
                    // skipped.
                    if (hexString.Length > 0)
                    {
                        
                        try
                        {
                            // HexNumber accepts bare hex digits without a 0x prefix. "1A3F" parses
                            // to 6719, "0x1A" throws FormatException, and more than 16 digits
                            // throws OverflowException.
                            UInt64 nbDEC = UInt64.Parse(hexString, NumberStyles.HexNumber);
                            nbsToSend.Add(nbDEC);
                            
                        }
                        catch (FormatException)
                        {
                            // A bad line shows a message and is left out of the list. Parsing then
                            // continues, so the remaining valid values are still sent.
                            MessageBox.Show("Sequence format unsupported, please try to load the sequence again!");
                        }
                        catch (ArgumentNullException)
                        {
                            MessageBox.Show("Sequence format unsupported, please try to load the sequence again!");
                        }
                        catch (OverflowException)
                        {
                            MessageBox.Show("Sequence format unsupported, please try to load the sequence again!");
                        }

                    }
                }
            };

            if (textBox.InvokeRequired)
            {
                // Run the code above on the UI thread
                textBox.Invoke(methodInvoker);
            }
            else
            {
                // Runs the same parsing directly when the call is already on the UI thread.
                for (int i = 0; i < textBox.Lines.Count(); i++)
                {
                    line = textBox.Lines[i];
                    //We only take the hex number in the line
                    hexString = line.Split(null).ElementAt(0);
                    if (hexString.Length > 0)
                    {
                        try
                        {
                            UInt64 nbDEC = UInt64.Parse(hexString, NumberStyles.HexNumber);
                            nbsToSend.Add(nbDEC);

                        }
                        catch (FormatException)
                        {
                            MessageBox.Show("Sequence format unsupported, please try to load the sequence again!");
                        }
                        catch (ArgumentNullException)
                        {
                            MessageBox.Show("Sequence format unsupported, please try to load the sequence again!");
                        }
                        catch (OverflowException)
                        {
                            MessageBox.Show("Sequence format unsupported, please try to load the sequence again!");
                        }

                    }
                }
            }

            // Runs on the calling thread, which for timer ticks is a thread-pool thread. If no
            // line parsed, an empty list is passed.
            comInterface.SendNbsAndRecordSPI(nbsToSend, 2);
        }

		private void ButtonSendInLoop_Click(object sender, EventArgs e)
		{
			// The dialog is modal, so this call returns only when the period dialog closes, after
			// FormChoosePeriod_FormClosed has stopped any running loop.
			formChoosePeriod.ShowDialog();
			
		}

		private void ButtonPeriod_Click(object sender, EventArgs e)
		{
			// Index 0 gives 100 ms and index 10 gives 1100 ms; for example, index 4 gives (4 + 1)
			// * 100 = 500 ms, matching "500 ms".
			int refreshPeriod = (comboPeriod.SelectedIndex + 1) * 100;
			// Checked already holds the new state here, because a check box toggles before raising
			// Click.
			if (buttonPeriod.Checked)
			{
				buttonPeriod.Text = "Stop Sending in Loop";
				// The period list is locked while looping, so the shown value matches the running
				// interval.
				comboPeriod.Enabled = false;

				//Start timer
				timerRefresh.Interval = refreshPeriod;
				timerRefresh.Enabled = true;
				timerRefresh.Start();
			}
			else
			{
				buttonPeriod.Text = "Start Sending In Loop";
				comboPeriod.Enabled = true;

				//Stop timer
				timerRefresh.Enabled = false;
				timerRefresh.Stop();
				
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread once per interval while the timer is enabled.
		/// </summary>
		private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
		{
			SendSequence();
		}

		/// <summary>
		/// Closing the dialog resets the toggle and stops the timer, so looping only runs while the
		/// dialog is open. Setting Checked in code does not raise Click, so the text and combo box
		/// are reset here by hand.
		/// </summary>
		private void FormChoosePeriod_FormClosed(object sender, FormClosedEventArgs e)
		{
			//Unchecked the button send in loop
			buttonPeriod.Checked = false;
			buttonPeriod.Text = "Start Sending In Loop";
			comboPeriod.Enabled = true;

			//Stop timer
			timerRefresh.Enabled = false;
			timerRefresh.Stop();
		}

		private void listViewFiles_DoubleClick(object sender, EventArgs e)
		{
			if (listViewFiles.SelectedIndices.Count > 0)
			{
				// Only the first selected row is used, and its index picks the path from
				// recentPaths.
				int selectedPathIndex = listViewFiles.SelectedIndices[0];
				LoadSequence(recentPaths.ElementAt(selectedPathIndex));
			}
		}

		#endregion Events
	}
}
