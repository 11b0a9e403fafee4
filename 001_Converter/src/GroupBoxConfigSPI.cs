/*
 * Builds a group box of drop-down lists for SPI settings and a buffer purge button, laid out in a
 * two-column table. Each list starts at the index held in config.defaultConfigSPI. When the user
 * changes a list, its handler copies the new index into config.currentConfigSPI and passes it to
 * comInterface.SendConfigMessage under a per-setting code. Settings are stored and sent as list
 * indexes, not as the values shown. The comInterface and groupBoxNb fields are not set here, so
 * the owner must assign them before any selection changes or the button is clicked.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Converter
{
	class GroupBoxConfigSPI: GroupBox
	{
		internal TableLayoutPanel layoutPanel;
		private Label labelCPOL;
		private Label labelCPHA;
		private Label labelLength;
		private Label labelStartBit;
		private Label labelSpeed;
		private RadioButton radioCountCLK;
		internal ComboBox comboCPOL;
		internal ComboBox comboCPHA;
		internal ComboBox comboLength;
		internal ComboBox comboStartBit;
		internal ComboBox comboSpeed;
		private Button buttonPurgeBuffers;
		private RadioButton radioCPHA;
		
		internal COM comInterface;
		
		internal DefaultConfig config;

        /// <summary>
        /// Kept in step with the word length, and only the length handler uses it.
        /// </summary>
        internal GroupBoxNumberX groupBoxNb;	
		
		internal GroupBoxConfigSPI(DefaultConfig config, Size formSize)
		{
			this.config = config;
			
			AutoSize = true;
			Dock = DockStyle.Fill;
			
			labelCPOL = new Label();
			labelCPOL.Text = "CPOL";
			labelCPHA = new Label();
			labelCPHA.Text = "CPHA";
			labelLength = new Label();
			labelLength.Text = "Length";
			labelStartBit = new Label();
			labelStartBit.Text = "StartBit";
			labelSpeed = new Label();
			labelSpeed.Text = "Baud Rate";
			
			comboCPOL = new ComboBox();
			comboCPOL.Items.AddRange(new object[] { "0", "1" });
			// Default indexes must lie within each list's items, since ComboBox.SelectedIndex
			// rejects out-of-range values. They are set here, before the handlers are attached
			// below, so construction sends no messages and does not touch the still-unset
			// comInterface.
			comboCPOL.SelectedIndex = config.defaultConfigSPI.CPOL;
			comboCPHA = new ComboBox();
			comboCPHA.Items.AddRange(new object[] { "0", "1" });
			comboCPHA.SelectedIndex = config.defaultConfigSPI.CPHA;
			comboLength = new ComboBox();
			comboLength.Items.AddRange(new object[] { "8", "16", "24", "32" });
			// Length is an index into the list, so 0 selects "8" and 3 selects "32".
			comboLength.SelectedIndex = config.defaultConfigSPI.length;
			comboStartBit = new ComboBox();
			comboStartBit.Items.AddRange(new object[] { "MSB", "LSB" });
			comboStartBit.SelectedIndex = config.defaultConfigSPI.startBit;
			comboSpeed = new ComboBox();
			comboSpeed.Items.AddRange(new object[] { "25 MHz", "12,5 MHz", "7,69 MHz", "4 MHz", "2 MHz", "1 MHz", "500 kHz", "250 kHz", "125 kHz", "62,5 kHz", "31,25 kHz", "15,625 kHz" });
			// Index 0 is the fastest rate, and each later index is slower, down to index 11 at the
			// slowest.
			comboSpeed.SelectedIndex = config.defaultConfigSPI.speed;
	
			buttonPurgeBuffers = new Button();
			buttonPurgeBuffers.Text = "Purge Buffers";
			buttonPurgeBuffers.AutoSize = true;
			buttonPurgeBuffers.Dock = DockStyle.Fill;

			buttonPurgeBuffers.Click += new EventHandler(ButtonPurgeBuffers_Click);

			comboCPOL.SelectedIndexChanged += new EventHandler(ComboCPOL_SelectedIndexChanged);
			comboCPHA.SelectedIndexChanged += new EventHandler(ComboCPHA_SelectedIndexChanged);
			comboLength.SelectedIndexChanged += new EventHandler(ComboLength_SelectedIndexChanged);
			comboStartBit.SelectedIndexChanged += new EventHandler(ComboStartBit_SelectedIndexChanged);
			comboSpeed.SelectedIndexChanged += new EventHandler(ComboSpeed_SelectedIndexChanged);
			
			
			layoutPanel = new TableLayoutPanel();
			layoutPanel.AutoSize = true;
			layoutPanel.ColumnCount = 2;
			layoutPanel.RowCount = 7;	
			
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			// Rows 0 to 4 hold the label and combo pairs, row 5 gets no control, and row 6 holds
			// the button. The seven percentages add to 100 (six rows of 14 plus one of 16).
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 16f));
			layoutPanel.Dock = DockStyle.Fill;
			layoutPanel.Controls.Add(labelCPOL, 0, 0);
			layoutPanel.Controls.Add(labelCPHA, 0, 1);
			layoutPanel.Controls.Add(labelLength, 0, 2);
			layoutPanel.Controls.Add(labelStartBit, 0, 3);
			layoutPanel.Controls.Add(labelSpeed, 0, 4);
			layoutPanel.Controls.Add(comboCPOL, 1, 0);
			layoutPanel.Controls.Add(comboCPHA, 1, 1);
			layoutPanel.Controls.Add(comboLength, 1, 2);
			layoutPanel.Controls.Add(comboStartBit, 1, 3);
			layoutPanel.Controls.Add(comboSpeed, 1, 4);
			// The span of two columns lets the button cover the full width of row 6.
			layoutPanel.SetColumnSpan(buttonPurgeBuffers, 2);
			layoutPanel.Controls.Add(buttonPurgeBuffers, 0, 6);
			
			Controls.Add(layoutPanel);
		}
		
		private void ComboCPOL_SelectedIndexChanged(object sender, EventArgs e)
		{
			config.currentConfigSPI.CPOL = comboCPOL.SelectedIndex;
			// The selected index goes as the first data byte and the other three bytes are zero.
			// Each setting handler follows this pattern with its own code, from 20 through 24.
			comInterface.SendConfigMessage(20, Convert.ToByte(comboCPOL.SelectedIndex), 0, 0, 0);
		}
		private void ComboCPHA_SelectedIndexChanged(object sender, EventArgs e)
		{
			config.currentConfigSPI.CPHA = comboCPHA.SelectedIndex;
			comInterface.SendConfigMessage(21, Convert.ToByte(comboCPHA.SelectedIndex), 0, 0, 0);
		}
		private void ComboLength_SelectedIndexChanged(object sender, EventArgs e)
		{
            // The index is passed, not the bit count, so choosing "24" gives 2 both here and in
            // the message below.
            groupBoxNb.SetLength(Convert.ToByte(comboLength.SelectedIndex));
			config.currentConfigSPI.length = comboLength.SelectedIndex;
			comInterface.SendConfigMessage(22, Convert.ToByte(comboLength.SelectedIndex), 0, 0, 0);
		}
		private void ComboStartBit_SelectedIndexChanged(object sender, EventArgs e)
		{
			config.currentConfigSPI.startBit = comboStartBit.SelectedIndex;
			comInterface.SendConfigMessage(23, Convert.ToByte(comboStartBit.SelectedIndex), 0, 0, 0);
		}
		private void ComboSpeed_SelectedIndexChanged(object sender, EventArgs e)
		{
			config.currentConfigSPI.speed = comboSpeed.SelectedIndex;
			comInterface.SendConfigMessage(24, Convert.ToByte(comboSpeed.SelectedIndex), 0, 0, 0);
		}
		
		private void ButtonPurgeBuffers_Click(object sender, EventArgs e)
		{
			// Sends code 10 with all four data bytes zero and changes no config field.
			comInterface.SendConfigMessage(10, 0, 0, 0, 0);
		}
	}
}
