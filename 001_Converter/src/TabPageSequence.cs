/*
 * Builds an "SPI Sequence" tab: a trigger setup box, a trigger indicator label and a Start/Stop
 * toggle in the top row, and three sequence boxes in the bottom row. The trigger combo boxes write
 * their selected indices into config.currentConfigSeq. CheckEvent later reads those indices.
 * CheckEvent takes the chosen GPIO's saved state and its current state from comInterface, and
 * decides whether the selected edge occurred. On an edge it flips the indicator. If the toggle is
 * checked, it also marks SPI as the active interface, sends a config message and the chosen
 * sequence, and brings the SPI tab forward. Last, it stores every GPIO state as the baseline for
 * the next call.
 */
using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;
using System.Diagnostics;

using System.Runtime.InteropServices;
using System.Net.NetworkInformation;


namespace Converter
{
    /// <summary>
    /// A TabPage subclass, so it can be added straight to the form's TabControl.
    /// </summary>
    class TabPageSequence : TabPage
    {
        internal const int refreshPeriod = 20000;    //20ms

        internal TableLayoutPanel layoutPanel;

        internal GroupBoxTrigger groupBoxTrigger;
        /// <summary>
        /// CheckEvent reads GPIO states from this field and sends messages through it, so it must
        /// be set before CheckEvent first runs.
        /// </summary>
        internal COM comInterface;

        internal GroupBoxSequence groupBoxSeq1;
        internal GroupBoxSequence groupBoxSeq2;
        internal GroupBoxSequence groupBoxSeq3;

        /// <summary>
        /// The same DefaultConfig object the caller passed in. Its currentConfigSeq is written by
        /// the combo handlers and read and updated by CheckEvent.
        /// </summary>
        internal DefaultConfig config;

        /// <summary>
        /// A CheckBox drawn as a button, so it stays pressed between clicks. Its Checked state
        /// decides whether a detected edge sends anything.
        /// </summary>
        internal CheckBox buttonActivate;

        /// <summary>
        /// Flipped on every detected edge, whether or not triggering is active. So its colour shows
        /// only whether the count of edges so far is odd or even.
        /// </summary>
        internal Label labelTrigger;

        internal Stopwatch stopwatch;

        /// <summary>
        /// CheckEvent switches this control to the SPI page after sending a sequence.
        /// </summary>
        internal TabControl tabControlRef;

        /// <summary>
        /// formSize is handed to each GroupBoxSequence for its own sizing.
        /// </summary>
        internal TabPageSequence(DefaultConfig config, Form formRef, TabControl tabControlRef, Size formSize)
        {

            this.config = config;
            this.tabControlRef = tabControlRef;
            stopwatch = new Stopwatch();

            Text = "SPI Sequence";

            AutoSize = true;

            //
            // labelTrigger
            //
            labelTrigger = new Label();
            labelTrigger.Text = "Trigger";
            labelTrigger.TextAlign = ContentAlignment.MiddleCenter;
            labelTrigger.Dock = DockStyle.Bottom;
            labelTrigger.BackColor = Color.Green;
            labelTrigger.ForeColor = Color.White;
            //
            // BUTTON activate
            //
            buttonActivate = new CheckBox();
            buttonActivate.Text = "Start/Stop Triggering";
            buttonActivate.Appearance = Appearance.Button;
            buttonActivate.TextAlign = ContentAlignment.MiddleCenter;
            buttonActivate.Dock = DockStyle.Fill;
            buttonActivate.Click += new EventHandler(this.ButtonActivate_Click);

            //
            // groupBoxSeq1
            //
            groupBoxSeq1 = new GroupBoxSequence(formSize);
            groupBoxSeq1.Text = "Sequence 1";
            // Manual sending is turned off on all three boxes. On this page a sequence goes out
            // only when CheckEvent calls SendSequence.
            groupBoxSeq1.buttonSendInLoop.Enabled = false;
            groupBoxSeq1.buttonSendSequence.Enabled = false;
            //
            // groupBoxSeq2
            //
            groupBoxSeq2 = new GroupBoxSequence(formSize);
            groupBoxSeq2.Text = "Sequence 2";
            groupBoxSeq2.buttonSendInLoop.Enabled = false;
            groupBoxSeq2.buttonSendSequence.Enabled = false;
            //
            // groupBoxSeq3
            //
            groupBoxSeq3 = new GroupBoxSequence(formSize);
            groupBoxSeq3.Text = "Sequence 3";
            groupBoxSeq3.buttonSendInLoop.Enabled = false;
            groupBoxSeq3.buttonSendSequence.Enabled = false;

            //
            // LayoutPanel
            //
            layoutPanel = new TableLayoutPanel();

            // The grid has 3 columns and 2 rows. Columns take 33/33/34 percent, which totals 100.
            // The top row takes 30 percent and the bottom row 70 percent.
            layoutPanel.RowCount = 2;
            layoutPanel.ColumnCount = 3;

            layoutPanel.AutoSize = true;

            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.0f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.0f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 34.0f));

            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 30.0f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 70.0f));

            layoutPanel.Dock = DockStyle.Fill;
            //
            // groupBoxTrigger
            //
            groupBoxTrigger = new GroupBoxTrigger(config);
            groupBoxTrigger.Text = "Trigger setup";
            groupBoxTrigger.AutoSize = true;
            groupBoxTrigger.Dock = DockStyle.Fill;
            //
            // add controls to layoutPanel
            //
            layoutPanel.Controls.Add(groupBoxTrigger, 0, 0);
            layoutPanel.Controls.Add(buttonActivate, 2, 0);
            layoutPanel.Controls.Add(labelTrigger, 1, 0); 
            layoutPanel.Controls.Add(groupBoxSeq1, 0, 1);
            layoutPanel.Controls.Add(groupBoxSeq2, 1, 1);
            layoutPanel.Controls.Add(groupBoxSeq3, 2, 1);

            //
            // combobox GPIO
            //
            groupBoxTrigger.comboGPIO.SelectedIndexChanged += new EventHandler(this.ComboGPIO_SelectedIndexChanged);
            //
            // combobox event
            //
            groupBoxTrigger.comboEvent.SelectedIndexChanged += new EventHandler(this.ComboEvent_SelectedIndexChanged);
            //
            // combobox sequence
            //
            groupBoxTrigger.comboSequence.SelectedIndexChanged += new EventHandler(this.ComboSequence_SelectedIndexChanged);


            // The combo handlers are attached before the panel is added. Only later selection
            // changes reach config; values already set in the combos are not copied here.
            Controls.Add(layoutPanel);
        }

        private void ButtonGPIO_Click(object sender, EventArgs e)
        {

        }

        private void ComboGPIO_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. CheckEvent's switch then matches no
            // pin, and no edge can be seen.
            config.currentConfigSeq.triggGPIO = groupBoxTrigger.comboGPIO.SelectedIndex;
        }

        private void ComboEvent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // CheckEvent treats 0 as falling edge. Any other value, -1 included, is treated as
            // rising edge.
            config.currentConfigSeq.triggEvent = groupBoxTrigger.comboEvent.SelectedIndex;
        }

        private void ComboSequence_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indices 0 to 2 pick sequence boxes 1 to 3. Any other value still sends the config
            // message but no sequence.
            config.currentConfigSeq.sequence = groupBoxTrigger.comboSequence.SelectedIndex;
        }

        private void ButtonActivate_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Flips the trigger light between green and red, on the UI thread like the tab switch in
        /// CheckEvent, which may run on the port's thread.
        /// </summary>
        private void ToggleLabelTrigger()
        {
            // Invoke blocks until the UI thread runs the call. The re-entered call finds
            // InvokeRequired false and does the colour flip there.
            if (labelTrigger.InvokeRequired)
            {
                labelTrigger.Invoke((MethodInvoker)ToggleLabelTrigger);
                return;
            }
            // The colour itself is the only state, so two calls in a row bring it back to green.
            if (labelTrigger.BackColor == Color.Green)
            {
                labelTrigger.BackColor = Color.Red;
            }
            else
            {
                labelTrigger.BackColor = Color.Green;
            }
        }

        /// <summary>
        /// Detects one edge per call by comparing against the states saved at the end of the
        /// previous call. The first call compares against whatever OLD values currentConfigSeq
        /// already holds.
        /// </summary>
        internal void CheckEvent()
        {
            // Both start at 0, so a triggGPIO outside 0 to 8 leaves them equal and no branch
            // fires.
            int GPIOstateOld = 0;
            int GPIOstate = 0;

            switch (config.currentConfigSeq.triggGPIO)
            {
                case 0:
                    GPIOstateOld = config.currentConfigSeq.GPIO_0_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_0_STATE;
                    break;
                case 1:
                    GPIOstateOld = config.currentConfigSeq.GPIO_1_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_1_STATE;
                    break;
                case 2:
                    GPIOstateOld = config.currentConfigSeq.GPIO_2_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_2_STATE;
                    break;
                case 3:
                    GPIOstateOld = config.currentConfigSeq.GPIO_3_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_3_STATE;
                    break;
                case 4:
                    GPIOstateOld = config.currentConfigSeq.GPIO_4_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_4_STATE;
                    break;
                case 5:
                    GPIOstateOld = config.currentConfigSeq.GPIO_5_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_5_STATE;
                    break;
                case 6:
                    GPIOstateOld = config.currentConfigSeq.GPIO_6_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_6_STATE;
                    break;
                case 7:
                    GPIOstateOld = config.currentConfigSeq.GPIO_7_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_7_STATE;
                    break;
                case 8:
                    GPIOstateOld = config.currentConfigSeq.GPIO_8_STATE_OLD;
                    GPIOstate = comInterface.GPIOconfigMCU.GPIO_8_STATE;

                    // Only pin 8 restarts the stopwatch, and it does so on every call while pin 8
                    // is selected, whether or not an edge follows.
                    this.stopwatch.Reset();
                    this.stopwatch.Start();

                    break;
            }

            //Falling edge
            if (config.currentConfigSeq.triggEvent == 0)
            {
                // This fires when the value changed and is now exactly 0. Old 1, new 0 fires. Old
                // 0, new 0 does not. Any other old value that drops to 0 also fires.
                if (GPIOstateOld != GPIOstate && GPIOstate == 0)
                {
                    //visualization
                    ToggleLabelTrigger();

                    if (buttonActivate.Checked)
                    {
                        // The active interface is switched to SPI before any message goes out, on
                        // every triggered edge.
                        config.activeInterface = (int)DefaultConfig.InterfaceType.SPI;

                        // A fixed config message is sent ahead of the chosen sequence each time,
                        // whichever sequence is selected.
                        comInterface.SendConfigMessageFast(1, 1, 2, 3, 4);

                        switch (config.currentConfigSeq.sequence)
                        {
                            case 0:
                                groupBoxSeq1.SendSequence();
                                break;
                            case 1:
                                groupBoxSeq2.SendSequence();
                                break;
                            case 2:
                                groupBoxSeq3.SendSequence();
                                break;
                        }

                        // CheckEvent may run off the UI thread. The tab change is therefore
                        // marshalled with a blocking Invoke, just as ToggleLabelTrigger is.
                        if (tabControlRef.InvokeRequired)
                        {
                            tabControlRef.Invoke((MethodInvoker)delegate {
                                // Running on the UI thread
                                tabControlRef.SelectedIndex = DefaultConfig.TABPAGE_INDEX_SPI;
                            });
                        }
                        else
                        {
                            tabControlRef.SelectedIndex = DefaultConfig.TABPAGE_INDEX_SPI;
                        }
                    }
                }
            }
            //Rising edge
            else if (GPIOstateOld != GPIOstate && GPIOstate == 1)
            {
                //visualization; this branch runs for any triggEvent other than 0, and only on a
                // change to exactly 1.
                ToggleLabelTrigger();

                //Rising edge
                if (buttonActivate.Checked)
                {
                    // Same send path as the falling-edge branch. A change to the send steps has to
                    // be made in both branches.
                    config.activeInterface = (int)DefaultConfig.InterfaceType.SPI;

                    comInterface.SendConfigMessageFast(1, 1, 2, 3, 4);

                    switch (config.currentConfigSeq.sequence)
                    {
                        case 0:
                            groupBoxSeq1.SendSequence();
                            break;
                        case 1:
                            groupBoxSeq2.SendSequence();
                            break;
                        case 2:
                            groupBoxSeq3.SendSequence();
                            break;
                    }

                    if (tabControlRef.InvokeRequired)
                    {
                        tabControlRef.Invoke((MethodInvoker)delegate {
                            // Running on the UI thread
                            tabControlRef.SelectedIndex = DefaultConfig.TABPAGE_INDEX_SPI;
                        });
                    }
                    else
                    {
                        tabControlRef.SelectedIndex = DefaultConfig.TABPAGE_INDEX_SPI;
                    }
                }
            }

            //save states
            config.currentConfigSeq.GPIO_0_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_0_STATE;
            // All nine pins are saved, not just the selected one. If triggGPIO changes between
            // calls, the comparison then uses that pin's last sample. For example, switching to
            // pin 3 while it stays 0 does not fire a false edge.
            config.currentConfigSeq.GPIO_1_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_1_STATE;
            config.currentConfigSeq.GPIO_2_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_2_STATE;
            config.currentConfigSeq.GPIO_3_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_3_STATE;
            config.currentConfigSeq.GPIO_4_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_4_STATE;
            config.currentConfigSeq.GPIO_5_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_5_STATE;
            config.currentConfigSeq.GPIO_6_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_6_STATE;
            config.currentConfigSeq.GPIO_7_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_7_STATE;
            config.currentConfigSeq.GPIO_8_STATE_OLD = comInterface.GPIOconfigMCU.GPIO_8_STATE;
        }
    }
}
