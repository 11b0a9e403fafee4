/*
 * Builds a group box for choosing a trigger: which of nine GPIOs, which edge, and which of three
 * sequences. Each combo box starts at an index read from config.defaultConfigSeq. The GPIO entries
 * come from config.defaultTabPageIOsText, so both parts of the config must be set before
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Converter
{
	class GroupBoxTrigger : GroupBox
	{
		internal TableLayoutPanel layoutPanel;
		internal Label labelGPIO;
		internal Label labelEvent;
		internal Label labelSequence;

		internal DefaultConfig config;
		internal ComboBox comboGPIO;
		internal ComboBox comboEvent;
		internal ComboBox comboSequence;
		
		internal GroupBoxTrigger(DefaultConfig config)
		{
			this.config = config;

			labelGPIO = new Label();
			labelGPIO.Text = "GPIO to trigger on:";


			labelEvent = new Label();
			labelEvent.Text = "Event:";

			labelSequence = new Label();
			labelSequence.Text = "Choose sequence:";

			comboGPIO = new ComboBox();
			// There are nine entries, so triggGPIO must be 0 to 8; setting SelectedIndex outside
			// the item range throws ArgumentOutOfRangeException.
			comboGPIO.Items.AddRange(new object[] { config.defaultTabPageIOsText.GPIO_0, config.defaultTabPageIOsText.GPIO_1, config.defaultTabPageIOsText.GPIO_2, config.defaultTabPageIOsText.GPIO_3, config.defaultTabPageIOsText.GPIO_4, config.defaultTabPageIOsText.GPIO_5, config.defaultTabPageIOsText.GPIO_6, config.defaultTabPageIOsText.GPIO_7, config.defaultTabPageIOsText.GPIO_8});
			comboGPIO.AutoSize = true;
			comboGPIO.Dock = DockStyle.Fill;
			comboGPIO.SelectedIndex = config.defaultConfigSeq.triggGPIO;

			comboEvent = new ComboBox();
			// Index 0 is falling edge and 1 is rising edge, so triggEvent must be 0 or 1.
			comboEvent.Items.AddRange(new object[] { "Falling edge", "Rising edge"});
			comboEvent.AutoSize = true;
			comboEvent.Dock = DockStyle.Fill;
			comboEvent.SelectedIndex = config.defaultConfigSeq.triggEvent;

			comboSequence = new ComboBox();
			// sequence must be 0, 1 or 2, selecting Seq. 1 to Seq. 3.
			comboSequence.Items.AddRange(new object[] { "Seq. 1", "Seq. 2", "Seq. 3"});
			comboSequence.AutoSize = true;
			comboSequence.Dock = DockStyle.Fill;
			comboSequence.SelectedIndex = config.defaultConfigSeq.sequence;

			
			layoutPanel = new TableLayoutPanel();
			// Only two columns and three rows get styles and controls. The labels go in column 0,
			// and each combo box sits beside its label in column 1.
			layoutPanel.RowCount = 9;
			layoutPanel.ColumnCount = 8;
			layoutPanel.AutoSize = true;
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33));
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 34));
			layoutPanel.Dock = DockStyle.Fill;

			layoutPanel.Controls.Add(labelGPIO,0, 0);
			layoutPanel.Controls.Add(labelEvent, 0, 1);
			layoutPanel.Controls.Add(labelSequence, 0, 2);
			layoutPanel.Controls.Add(comboGPIO, 1, 0);
			layoutPanel.Controls.Add(comboEvent, 1, 1); 
			layoutPanel.Controls.Add(comboSequence, 1, 2);

			this.Controls.Add(layoutPanel);

		}
	}
}
