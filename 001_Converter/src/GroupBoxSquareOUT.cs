/*
 * Builds a group box holding an on/off toggle for a square signal and a list of four frequencies,
 * stacked in a one-column table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Converter
{
	class GroupBoxSquareOUT : GroupBox
	{
		internal TableLayoutPanel layoutPanel;
		internal CheckBox buttonONOFF;
		internal DefaultConfig config;
        internal ComboBox comboFrequency;

        internal GroupBoxSquareOUT(DefaultConfig config)
		{
			buttonONOFF = new CheckBox();
			buttonONOFF.Text = "Square signal ON/OFF";
			// Button appearance makes the check box stay pressed while it is checked, which gives
			// an on/off toggle.
			buttonONOFF.Appearance = Appearance.Button;
			buttonONOFF.Dock = DockStyle.Fill;
			buttonONOFF.TextAlign = ContentAlignment.MiddleCenter;

            comboFrequency = new ComboBox();
            comboFrequency.Items.AddRange(new object[] { "62,5 kHz",
                                                         "125 kHz",
                                                         "250 kHz",
                                                         "500 kHz"});
            comboFrequency.Dock = DockStyle.Fill;
            // Index 2 makes the list start at "250 kHz".
            comboFrequency.SelectedIndex = 2;

            layoutPanel = new TableLayoutPanel();
			// Creates four rows of 25% each; only rows 0 and 1 receive controls here.
			layoutPanel.RowCount = 4;
			layoutPanel.ColumnCount = 1;
			layoutPanel.AutoSize = true;
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            layoutPanel.Dock = DockStyle.Fill;

			layoutPanel.Controls.Add(buttonONOFF, 0, 0);
            layoutPanel.Controls.Add(comboFrequency, 0, 1);

			this.Controls.Add(layoutPanel);
		}
	}
	
}
