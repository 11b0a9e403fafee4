using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// Group box with four sliders for the analog outputs. Each slider starts at its configured
    /// state and shows its raw value and voltage in a tooltip while it is dragged.
    /// </summary>
    class GroupBoxAnOUT : GroupBox
    {
        internal TableLayoutPanel layoutPanel; //this group box's layout panel

        internal List<Label> labels; //the analog out names

        internal List<TrackBar> sliders; //the analog out slider controls

        internal ToolTip toolTip; //the tooltip for the sliders

        internal List<float> AnalogINstate; 

        //the analog out states, initialized from the default config
        internal List<Int32> AnalogOUTstate;

        internal DefaultConfig config; //this is the keyword used in order to have a link between all the requiring classes in the application

        internal GroupBoxAnOUT(DefaultConfig config)
        {
            //this links directly to the default config which the application uses
            this.config = config;

            //create the needed lists for the AnOUT sliders and labels
            AnalogOUTstate = new List<Int32>();
            labels = new List<Label>();
            sliders = new List<TrackBar>();
            //create the tooltip for the sliders
            toolTip = new ToolTip();

            //add the analog out states to the default list
            AnalogOUTstate.Add(config.defaultConfigAnalogOUT.AN_OUT_0_STATE);
            // The order of these entries matters: index i seeds slider i and is read by
            // ElementAt(i) in the slider loop.
            AnalogOUTstate.Add(config.defaultConfigAnalogOUT.AN_OUT_1_STATE);
            AnalogOUTstate.Add(config.defaultConfigAnalogOUT.AN_OUT_2_STATE);
            AnalogOUTstate.Add(config.defaultConfigAnalogOUT.AN_OUT_3_STATE);

            //initialize the layout panel
            //by defining the rows, columns and columns style percentage
            layoutPanel = new TableLayoutPanel();
            // Four rows at 25% each fill 100%, one per analog output.
            layoutPanel.RowCount = 4;
            layoutPanel.ColumnCount = 2;
            layoutPanel.AutoSize = true;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50)); ;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
            layoutPanel.Dock = DockStyle.Fill;

            for (int i = 0; i < DefaultConfig.AN_OUT_NB; i++)
            {
                labels.Add(new Label());
            }

            //define the labels texts
            labels.ElementAt(0).Text = config.defaultTabPageIOsText.AN_OUT_0;
            labels.ElementAt(1).Text = config.defaultTabPageIOsText.AN_OUT_1;
            labels.ElementAt(2).Text = config.defaultTabPageIOsText.AN_OUT_2;
            labels.ElementAt(3).Text = config.defaultTabPageIOsText.AN_OUT_3;

            //initialize the sliders
            for (int i = 0; i < DefaultConfig.AN_OUT_NB; i++)
            {
                sliders.Add(new TrackBar());
                sliders.ElementAt(i).Minimum = 0; //the minimum value for the slider is 0
                // Setting Maximum before Value matters, because TrackBar throws if Value is
                // outside Minimum..Maximum. A configured state above 4095 or below 0 therefore
                // throws at the Value line below.
                sliders.ElementAt(i).Maximum = 4095; //the maximum value for the slider is 2^12 - 1, which is length of the slider value on the IC
                sliders.ElementAt(i).AutoSize = true; //resize the slider automatically, since there might be multiple sliders in the same column
                sliders.ElementAt(i).Dock = DockStyle.Fill; //resize the slider to full length of the parent
                sliders.ElementAt(i).Value = AnalogOUTstate.ElementAt(i); //set the value of the slider to the one defined in ConverterConfig.xml
                //assign the ID of the slider to one of the fields of the slider class
                //this is needed in order to retrieve which of the sliders has been used, when passing by the event handler method
                sliders.ElementAt(i).Tag = i; 
                // Only Scroll is handled, so the tooltip updates on user drags and not when Value
                // is set in code.
                sliders.ElementAt(i).Scroll += TrackBar_Scroll; //when the slider is used it will call the event handler
            }

            //add the labels to the layout panel
            layoutPanel.Controls.Add(labels.ElementAt(0), 0, 0);
            layoutPanel.Controls.Add(labels.ElementAt(1), 0, 1);
            layoutPanel.Controls.Add(labels.ElementAt(2), 0, 2);
            layoutPanel.Controls.Add(labels.ElementAt(3), 0, 3);

            //add the sliders to the layout panel
            layoutPanel.Controls.Add(sliders.ElementAt(0), 1, 0);
            layoutPanel.Controls.Add(sliders.ElementAt(1), 1, 1);
            layoutPanel.Controls.Add(sliders.ElementAt(2), 1, 2);
            layoutPanel.Controls.Add(sliders.ElementAt(3), 1, 3);

            //check whether the analog outputs shall be enabled when starting the application or not
            //the value in ConverterConfig.xml sets that off
            if (config.defaultConfigIOs.AN_OUTs_ENABLE == 1)
            {
                this.Enabled = true;
            }
            else
            {
                this.Enabled = false;
            }

            this.Controls.Add(layoutPanel);

        }

        //event handler method for sliders when they're used
        private void TrackBar_Scroll(object sender, EventArgs e)
        {
            int value = ((TrackBar)sender).Value; //get the slider value that has been set
            float valueConverted = 0.0f; //entity where the converted slider value is to be stored
            // Volts per step is DAC_REF / DAC_RES. For example, with a DAC_REF of 3.3 and a
            // DAC_RES of 4096, a value of 2048 gives about 1.65 V. If both fields are integer
            // types, this division truncates before the multiply.
            valueConverted = value * (config.defaultBoardConfig.DAC_REF / config.defaultBoardConfig.DAC_RES); //convert the slider digital value in a voltage

            //create a string where both analog and digital values are to be stored
            string showText = value.ToString() + Environment.NewLine + valueConverted.ToString() + " V";
            // The tooltip is set on the slider that raised the event, so one ToolTip instance
            // serves all four sliders.
            toolTip.SetToolTip(((TrackBar)sender), showText); //display the tooltip with the showText string
        }
    }
}
