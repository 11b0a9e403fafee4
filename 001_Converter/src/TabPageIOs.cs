/*
 * Builds the IOs tab, laying out digital IO, analog in, analog out, square-wave and config group
 * boxes, and maps user actions to messages on a COM interface. Each control carries its index in
 * Tag, so one handler per control kind serves every pin or output. That handler forwards the index
 * with the chosen value through SendConfigMessage or SendInt. comInterface is not set by the
 * constructor and has to be assigned before any handler or RefreshIOs runs. RefreshIOs works the
 * other way, copying the GPIO states and analog readings cached in comInterface into the display
 * text boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;

namespace Converter{
    class TabPageIOs : TabPage{
        internal const int refreshPeriod = 20000;
        internal TableLayoutPanel layoutPanel;
        internal GroupBoxGPIOs groupBoxGPIOs;
        internal GroupBoxAnIN groupBoxAnIN;
        internal GroupBoxAnOUT groupBoxAnOUT;
        internal GroupBoxSquareOUT groupBoxSquareOUT;
        /// <summary>
        /// Link to the device interface; it is read for cached pin states and readings and used to
        /// send every message from this tab.
        /// </summary>
        internal COM comInterface;
        internal GroupBoxConfigIOs groupBoxConfig;

        internal TabPageIOs(DefaultConfig config, Form formRef, Size formSize){
            this.Text = "IOs";
            this.AutoSize = true;

            groupBoxConfig = new GroupBoxConfigIOs(config, formSize);

            layoutPanel = new TableLayoutPanel();
            layoutPanel.RowCount = 2;
            layoutPanel.ColumnCount = 3;
            layoutPanel.AutoSize = true;
            // The two 40% columns hold the digital IOs, spanning both, above analog in and out.
            // The 20% column holds Config above the square generator.
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            layoutPanel.Dock = DockStyle.Fill;

            //Create and prepare the groupboxes
            groupBoxGPIOs = new GroupBoxGPIOs(config);
            groupBoxGPIOs.Text = "Digital IOs";
            groupBoxGPIOs.AutoSize = true;
            groupBoxGPIOs.Dock = DockStyle.Fill;

            groupBoxAnIN = new GroupBoxAnIN(config);
            groupBoxAnIN.Text = "Analog IN";
            groupBoxAnIN.AutoSize = true;
            groupBoxAnIN.Dock = DockStyle.Fill;

            groupBoxAnOUT = new GroupBoxAnOUT(config);
            groupBoxAnOUT.Text = "Analog OUT";
            groupBoxAnOUT.AutoSize = true;
            groupBoxAnOUT.Dock = DockStyle.Fill;

            groupBoxSquareOUT = new GroupBoxSquareOUT(config);
            groupBoxSquareOUT.Text = "Square Generator OUT";
            groupBoxSquareOUT.AutoSize = true;
            groupBoxSquareOUT.Dock = DockStyle.Fill;

            layoutPanel.Controls.Add(groupBoxGPIOs, 0, 0);
            layoutPanel.SetColumnSpan(groupBoxGPIOs, 2);
            layoutPanel.Controls.Add(groupBoxAnIN, 0, 1);
            layoutPanel.Controls.Add(groupBoxAnOUT, 1, 1);
            layoutPanel.Controls.Add(groupBoxConfig, 2, 0);
            layoutPanel.Controls.Add(groupBoxSquareOUT, 2, 1);

            // Every GPIO button and mode combo gets the same pair of handlers. The buttons and
            // combos collections must hold at least GPIOS_NB entries, or ElementAt throws.
            for(int i=0; i<DefaultConfig.GPIOS_NB; i++){
                groupBoxGPIOs.buttons.ElementAt(i).Click += new EventHandler(ButtonGPIO_Click);
                groupBoxGPIOs.combos.ElementAt(i).SelectedIndexChanged += new System.EventHandler(ComboGPIO_SelectedIndexChanged);
            }

            //sliders
            for (int i = 0; i < DefaultConfig.AN_OUT_NB; i++)
            {
                // Analog outputs are sent on MouseUp only, so dragging a slider sends one value on
                // release rather than one per step.
                groupBoxAnOUT.sliders.ElementAt(i).MouseUp += new MouseEventHandler(TrackBar_MouseUp);
            }

            //ON/OFF button
            groupBoxSquareOUT.buttonONOFF.Click += new EventHandler(ButtonONOFF_Click);
            groupBoxSquareOUT.comboFrequency.SelectedIndexChanged += new System.EventHandler(ComboFrequency_SelectedIndexChanged);

            this.Controls.Add(layoutPanel);
        }

        /// <summary>
        /// Toggles one pin from the state last reported by the device in GPIOconfigMCU, not from
        /// the local GPIOstate array; any nonzero reported state counts as high. Example: if
        /// GPIO_3_STATE is 1, GPIOstate[3] becomes 0 and message 41 is sent with pin 3 and value 0.
        /// A button clicked before a newer state arrives sends the same value again.
        /// </summary>
        private void ButtonGPIO_Click(object sender, EventArgs e)
        {
            Byte pin = 0;
            pin = Convert.ToByte(((Button)sender).Tag);
            int state = 0;
            switch (pin)
            {
                case 0:
                    state = comInterface.GPIOconfigMCU.GPIO_0_STATE;
                    break;
                case 1:
                    state = comInterface.GPIOconfigMCU.GPIO_1_STATE;
                    break;
                case 2:
                    state = comInterface.GPIOconfigMCU.GPIO_2_STATE;
                    break;
                case 3:
                    state = comInterface.GPIOconfigMCU.GPIO_3_STATE;
                    break;
                case 4:
                    state = comInterface.GPIOconfigMCU.GPIO_4_STATE;
                    break;
                case 5:
                    state = comInterface.GPIOconfigMCU.GPIO_5_STATE;
                    break;
                case 6:
                    state = comInterface.GPIOconfigMCU.GPIO_6_STATE;
                    break;
                case 7:
                    state = comInterface.GPIOconfigMCU.GPIO_7_STATE;
                    break;
                case 8:
                    state = comInterface.GPIOconfigMCU.GPIO_8_STATE;
                    break;
                default:
                    break;
            }
            if (state == 0)
            {
                groupBoxGPIOs.GPIOstate[pin] = 1;
            }
            else
            {
                groupBoxGPIOs.GPIOstate[pin] = 0;
            }
            comInterface.SendConfigMessage(41, pin, groupBoxGPIOs.GPIOstate[pin], 0, 0);
        }

        /// <summary>
        /// The Tag gives the pin, and the combo's SelectedIndex is sent as the mode byte with
        /// message 40. A cleared selection (-1) makes Convert.ToByte throw OverflowException.
        /// </summary>
        private void ComboGPIO_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int pin = 0;
            Byte mode = 0;
            pin = Convert.ToInt16(((ComboBox)sender).Tag);
            mode = Convert.ToByte(groupBoxGPIOs.combos.ElementAt(pin).SelectedIndex);
            comInterface.SendConfigMessage(40, Convert.ToByte(pin), mode, 0, 0);
        }

        /// <summary>
        /// Sliders 0 to 3 map to message ids 60 to 63, each carrying the slider's current value as
        /// an unsigned integer; any other Tag sends nothing.
        /// </summary>
        private void TrackBar_MouseUp(object sender, MouseEventArgs e)
        {
            int nbOut = 0;
            UInt32 val = 0;
            nbOut = Convert.ToInt16(((TrackBar)sender).Tag);
            val = Convert.ToUInt32(groupBoxAnOUT.sliders.ElementAt(nbOut).Value);
            switch (nbOut)
            {
                case 0:
                    comInterface.SendInt(60, val);                  // msgId
                    break;
                case 1:
                    comInterface.SendInt(61, val);                  // msgId
                    break;
                case 2:
                    comInterface.SendInt(62, val);                  // msgId
                    break;
                case 3:
                    comInterface.SendInt(63, val);                  // msgId
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// buttonONOFF exposes Checked, so it acts as a toggle: message 42 carries 1 when it is
        /// checked and 0 otherwise, with the remaining bytes left at 0.
        /// </summary>
        private void ButtonONOFF_Click(object sender, EventArgs e)
        {
            if (groupBoxSquareOUT.buttonONOFF.Checked == true)
            {
                comInterface.SendConfigMessage(42, 1, 0, 0, 0);  // msgId
            }
            else
            {
                comInterface.SendConfigMessage(42, 0, 0, 0, 0);  // msgId
            }
        }

        /// <summary>
        /// Copies cached device values into the display without requesting anything from the
        /// device, so the text is only as fresh as the values comInterface last stored. GPIO states
        /// are shown as stored, and analog readings are rounded to three decimals.
        /// </summary>
        internal void RefreshIOs()
        {
            groupBoxGPIOs.textBoxes[0].Text = comInterface.GPIOconfigMCU.GPIO_0_STATE.ToString();
            groupBoxGPIOs.textBoxes[1].Text = comInterface.GPIOconfigMCU.GPIO_1_STATE.ToString();
            groupBoxGPIOs.textBoxes[2].Text = comInterface.GPIOconfigMCU.GPIO_2_STATE.ToString();
            groupBoxGPIOs.textBoxes[3].Text = comInterface.GPIOconfigMCU.GPIO_3_STATE.ToString();
            groupBoxGPIOs.textBoxes[4].Text = comInterface.GPIOconfigMCU.GPIO_4_STATE.ToString();
            groupBoxGPIOs.textBoxes[5].Text = comInterface.GPIOconfigMCU.GPIO_5_STATE.ToString();
            groupBoxGPIOs.textBoxes[6].Text = comInterface.GPIOconfigMCU.GPIO_6_STATE.ToString();
            groupBoxGPIOs.textBoxes[7].Text = comInterface.GPIOconfigMCU.GPIO_7_STATE.ToString();
            groupBoxGPIOs.textBoxes[8].Text = comInterface.GPIOconfigMCU.GPIO_8_STATE.ToString();
            groupBoxAnIN.textBoxes[0].Text = Math.Round(comInterface.ADCinMCU.AN_IN_0,3).ToString();
            groupBoxAnIN.textBoxes[1].Text = Math.Round(comInterface.ADCinMCU.AN_IN_1,3).ToString();
            groupBoxAnIN.textBoxes[2].Text = Math.Round(comInterface.ADCinMCU.AN_IN_2,3).ToString();
            groupBoxAnIN.textBoxes[3].Text = Math.Round(comInterface.ADCinMCU.AN_IN_3,3).ToString();
            groupBoxAnIN.textBoxes[4].Text = Math.Round(comInterface.ADCinMCU.AN_IN_4,3).ToString();
            groupBoxAnIN.textBoxes[5].Text = Math.Round(comInterface.ADCinMCU.AN_IN_5,3).ToString();
            // Display slots 6 and 7 show analog inputs 8 and 9; inputs 6 and 7 are not displayed.
            groupBoxAnIN.textBoxes[6].Text = Math.Round(comInterface.ADCinMCU.AN_IN_8,3).ToString();
            groupBoxAnIN.textBoxes[7].Text = Math.Round(comInterface.ADCinMCU.AN_IN_9,3).ToString();
        }

        /// <summary>
        /// The message carries the frequency's position in the combo list, not its displayed text,
        /// so reordering the items changes what is sent.
        /// </summary>
        internal void ComboFrequency_SelectedIndexChanged(Object sender, EventArgs e){
            comInterface.SendConfigMessage(43, Convert.ToByte(groupBoxSquareOUT.comboFrequency.SelectedIndex), 0, 0, 0);
        }

        internal void SetAnalogIn(int nbIn, double val){

        }
    }
}
