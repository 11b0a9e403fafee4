using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// Group box for board-wide settings: the analog and digital refresh periods, a
    /// single-measurement trigger and a buffer purge. Each one sends a config message over
    /// comInterface.
    /// </summary>
    class GroupBoxConfigIOs : GroupBox
    {
        internal TableLayoutPanel layoutPanel; //this group box's layout panel

        Label labelRefreshPeriodAnalog; //the refresh period analog combo box's label
        Label labelRefreshPeriodDigital; //the refresh period digital combo box's label

        internal ComboBox comboRefreshPeriodAnalog; //the refresh period analog combo box
        internal ComboBox comboRefreshPeriodDigital; //the refresh period digital combo box

        Button buttonSingleMeasurement; //the single measurement button
        Button buttonPurgeBuffers; //the purge buffers button

        /// <summary>
        /// comInterface is not assigned in this class. It must be set before any combo change or
        /// button click, or the handlers throw NullReferenceException.
        /// </summary>
        internal COM comInterface; //this forwards the functions used by the comInterface class

        internal DefaultConfig config; //this is the keyword used in order to have a link between all the requiring classes in the application

        internal GroupBoxNumberX groupBoxNb; //the group box containing the numbers of digital inputs which are 'ON'

        internal GroupBoxConfigIOs(DefaultConfig config, Size formSize)
        {
            this.config = config; //this links directly to the default config which the application uses

            this.AutoSize = true;
            this.Dock = DockStyle.Fill;
            this.Text = "Config"; //set the group box's header title

            //initialize all the labels (of group box, combo boxes, buttons)
            labelRefreshPeriodAnalog = new Label();
            labelRefreshPeriodAnalog.Text = "Refresh Period Analog IOs";
            labelRefreshPeriodAnalog.AutoSize = true;

            labelRefreshPeriodDigital = new Label();
            labelRefreshPeriodDigital.Text = "Refresh Period Digital IOs";
            labelRefreshPeriodDigital.AutoSize = true;

            comboRefreshPeriodAnalog = new ComboBox();
            //the content of the combo box is the same for both the analog and digital refresh periods of the GPIOs
            //add the datas to the combo box, with the 'DISABLED' first line
            comboRefreshPeriodAnalog.Items.AddRange(new object[] { "DISABLED", "1", "2", "3", "4", "5",
                                                                                    "6", "7", "8", "9" });
            //set the default value for this combo box
            comboRefreshPeriodAnalog.SelectedIndex = config.defaultConfigGPIOs.refreshPeriodAnalog;

            comboRefreshPeriodDigital = new ComboBox();
            //add the datas to the combo box, with the 'DISABLED' first line
            comboRefreshPeriodDigital.Items.AddRange(new object[] { "DISABLED", "1", "2", "3", "4", "5",
                                                                                    "6", "7", "8", "9" });
            //set the default value for this combo box
            comboRefreshPeriodDigital.SelectedIndex = config.defaultConfigGPIOs.refreshPeriodDigital;

            buttonSingleMeasurement = new Button();
            buttonSingleMeasurement.Text = "Single Measurement";
            buttonSingleMeasurement.AutoSize = true;
            buttonSingleMeasurement.Dock = DockStyle.Fill;
            buttonSingleMeasurement.Click += new EventHandler(ButtonSingleMeasurement_Click);

            buttonPurgeBuffers = new Button();
            buttonPurgeBuffers.Text = "Purge Buffers";
            buttonPurgeBuffers.AutoSize = true;
            buttonPurgeBuffers.Dock = DockStyle.Fill;
            buttonPurgeBuffers.Click += new EventHandler(ButtonPurgeBuffers_Click);

            //add event handlers for the combo boxes
            comboRefreshPeriodAnalog.SelectedIndexChanged += new EventHandler(ComboRefreshPeriodAnalog_SelectedIndexChanged);
            comboRefreshPeriodDigital.SelectedIndexChanged += new EventHandler(ComboRefreshPeriodDigital_SelectedIndexChanged);

            //initialize this group box's layout panel
            layoutPanel = new TableLayoutPanel();
            layoutPanel.AutoSize = true;
            layoutPanel.ColumnCount = 2;
            // Five rows are declared, but only rows 0 to 3 are filled. The buttons in rows 2 and 3
            // span both columns.
            layoutPanel.RowCount = 5;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            layoutPanel.Dock = DockStyle.Fill;

            //add all the components to the panel layout
            layoutPanel.Controls.Add(labelRefreshPeriodAnalog, 0, 0);
            layoutPanel.Controls.Add(labelRefreshPeriodDigital, 0, 1);
            layoutPanel.Controls.Add(comboRefreshPeriodAnalog, 1, 0);
            layoutPanel.Controls.Add(comboRefreshPeriodDigital, 1, 1);
            layoutPanel.Controls.Add(buttonSingleMeasurement, 0, 2);
            layoutPanel.Controls.Add(buttonPurgeBuffers, 0, 3);

            //set the buttons to the full length of both columns
            layoutPanel.SetColumnSpan(buttonSingleMeasurement, 2);
            layoutPanel.SetColumnSpan(buttonPurgeBuffers, 2);

            //check if any of the IOs not disabled in ConverterConfig.xml
            //if so enable this group box; otherwise disable it
            if (config.defaultConfigIOs.AN_INs_ENABLE == 0 && config.defaultConfigIOs.GPIOs_ENABLE == 0)
            {
                this.Enabled = false;
            }
            else
            {
                this.Enabled = true;
            }

            this.Controls.Add(layoutPanel); //add the layout panel to the group box content
        }

        //event handler for the comboRefreshPeriodAnalog
        //when value in this combo box is changed, it sends it to the IC, in a config message
        private void ComboRefreshPeriodAnalog_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Message 80 carries the analog refresh index, where 0 means disabled. The index is at
            // most 9, so Convert.ToByte cannot overflow. If SelectedIndex is ever -1 (nothing
            // selected), Convert.ToByte throws OverflowException.
            comInterface.SendConfigMessage(80, Convert.ToByte(comboRefreshPeriodAnalog.SelectedIndex), 0, 0, 0);
        }

        //event handler for the comboRefreshPeriodDigital
        //when value in this combo box is changed, it sends it to the IC, in a config message
        private void ComboRefreshPeriodDigital_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Message 81 is the digital counterpart of 80 and uses the same index encoding.
            comInterface.SendConfigMessage(81, Convert.ToByte(comboRefreshPeriodDigital.SelectedIndex), 0, 0, 0);
        }

        //event handler for the buttonSingleMeasurement
        //when button is clicked, it sends to the IC a message 
        //to activate a single measurement on the analog/digital I/Os
        private void ButtonSingleMeasurement_Click(object sender, EventArgs e)
        {
            // Message 82 takes no arguments, so all four parameter bytes are zero.
            comInterface.SendConfigMessage(82, 0, 0, 0, 0);
        }

        //event handler for the buttonPurgeBuffers
        //when button is clicked, it sends to the IC a message 
        //to purge all the buffers currently used on the IC
        private void ButtonPurgeBuffers_Click(object sender, EventArgs e)
        {
            // Message 10 takes no arguments, so all four parameter bytes are zero.
            comInterface.SendConfigMessage(10, 0, 0, 0, 0);
        }
    }
}
