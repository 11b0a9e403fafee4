/*
 * Builds a group box of GPIO controls from a DefaultConfig. For each of nine GPIOs it creates a
 * name label, an IN/OUT direction combo, a text box and a Toggle IO button, and places them in an
 * eight-column table split into two halves. Initial states are read from the configuration into
 * GPIOstate, and initial directions into the combos' selected indexes. No event handlers are
 * attached here; the button and combo Tags carry the GPIO index so a handler can map a control
 * back to its GPIO. One configuration flag enables or disables the whole box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// Its controls are exposed as internal lists indexed by GPIO number, so index i in labels,
    /// combos, textBoxes and buttons always refers to the same GPIO.
    /// </summary>
    internal class GroupBoxGPIOs : GroupBox
    {
        internal TableLayoutPanel layoutPanel;
        internal List<Label> labels;
        internal List<TextBox> textBoxes;
        internal List<Button> buttons;
        internal List<ComboBox> combos;
        internal DefaultConfig config;
        /// <summary>
        /// One byte per GPIO, sized by DefaultConfig.GPIOS_NB and seeded from the configured
        /// states. Indexes 0 to 8 are filled explicitly, so GPIOS_NB must be at least 9 or these
        /// assignments throw IndexOutOfRangeException.
        /// </summary>
        internal byte[] GPIOstate;

        internal GroupBoxGPIOs(DefaultConfig config)
        {
            this.config = config;
            GPIOstate = new byte[DefaultConfig.GPIOS_NB];
            
            labels = new List<Label>();
            textBoxes = new List<TextBox>();
            buttons = new List<Button>();
            combos = new List<ComboBox>();

            // Convert.ToByte throws if a configured state cannot be represented as a byte, for a
            // number anything outside 0 to 255.
            GPIOstate[0] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_0_STATE);
            GPIOstate[1] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_1_STATE);
            GPIOstate[2] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_2_STATE);
            GPIOstate[3] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_3_STATE);
            GPIOstate[4] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_4_STATE);
            GPIOstate[5] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_5_STATE);
            GPIOstate[6] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_6_STATE);
            GPIOstate[7] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_7_STATE);
            GPIOstate[8] = Convert.ToByte(config.defaultConfigGPIOs.GPIO_8_STATE);

            //Layout                        
            layoutPanel = new TableLayoutPanel();
            layoutPanel.RowCount = 9;
            layoutPanel.ColumnCount = 8;
            layoutPanel.AutoSize = true;            

            //Layout column styles
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            // Each half is label 10%, combo 12%, text box 12% and button 16%, which makes 50%. The
            // second half repeats the pattern in columns 4-7 for a total of 100%.
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16F));

            //Layout row styles
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / 4F));
            // Each of these styles gives 25%, sharing the height among the first four rows.
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / 4F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / 4F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / 4F));

            layoutPanel.Dock = DockStyle.Fill;                        

            //Labels
            for (int i = 0; i < DefaultConfig.GPIOS_NB; i++)
            {
                labels.Add(new Label());
            }
            // Labels are created in a loop but named one by one, mapping GPIO_0..GPIO_8 to indexes
            // 0..8. ElementAt throws ArgumentOutOfRangeException if GPIOS_NB is below 9.
            labels.ElementAt(0).Text = config.defaultTabPageIOsText.GPIO_0;
            labels.ElementAt(1).Text = config.defaultTabPageIOsText.GPIO_1;
            labels.ElementAt(2).Text = config.defaultTabPageIOsText.GPIO_2;
            labels.ElementAt(3).Text = config.defaultTabPageIOsText.GPIO_3;
            labels.ElementAt(4).Text = config.defaultTabPageIOsText.GPIO_4;
            labels.ElementAt(5).Text = config.defaultTabPageIOsText.GPIO_5;
            labels.ElementAt(6).Text = config.defaultTabPageIOsText.GPIO_6;
            labels.ElementAt(7).Text = config.defaultTabPageIOsText.GPIO_7;
            labels.ElementAt(8).Text = config.defaultTabPageIOsText.GPIO_8;            

            //TextBoxes            
            for (int i = 0; i < DefaultConfig.GPIOS_NB; i++)
            {
                textBoxes.Add(new TextBox());
                textBoxes.ElementAt(i).Text = "";
                textBoxes.ElementAt(i).AutoSize = true;
                textBoxes.ElementAt(i).Dock = DockStyle.Fill;
            }

            //Buttons
            for (int i = 0; i < DefaultConfig.GPIOS_NB; i++)
            {
                buttons.Add(new Button());
                buttons.ElementAt(i).Text = "Toggle IO";
                buttons.ElementAt(i).AutoSize = true;
                // Tag stores the GPIO index as a boxed int, so one click handler can serve every
                // button by reading it back.
                buttons.ElementAt(i).Tag = i;
            }

            //ComboBoxes
            for (int i = 0; i < DefaultConfig.GPIOS_NB; i++)
            {
                combos.Add(new ComboBox());
                // Item 0 is IN and item 1 is OUT, so a configured direction of 0 selects IN and 1
                // selects OUT.
                combos.ElementAt(i).Items.AddRange(new Object[] {
                                "IN",
                                "OUT"});
                combos.ElementAt(i).AutoSize = true;
                combos.ElementAt(i).Dock = DockStyle.Fill;
                combos.ElementAt(i).Tag = i;
            }
            // Setting SelectedIndex to anything outside -1 to 1 throws
            // ArgumentOutOfRangeException, and -1 would leave the combo blank.
            combos.ElementAt(0).SelectedIndex = config.defaultConfigGPIOs.GPIO_0_DIR;
            combos.ElementAt(1).SelectedIndex = config.defaultConfigGPIOs.GPIO_1_DIR;
            combos.ElementAt(2).SelectedIndex = config.defaultConfigGPIOs.GPIO_2_DIR;
            combos.ElementAt(3).SelectedIndex = config.defaultConfigGPIOs.GPIO_3_DIR;
            combos.ElementAt(4).SelectedIndex = config.defaultConfigGPIOs.GPIO_4_DIR;
            combos.ElementAt(5).SelectedIndex = config.defaultConfigGPIOs.GPIO_5_DIR;
            combos.ElementAt(6).SelectedIndex = config.defaultConfigGPIOs.GPIO_6_DIR;
            combos.ElementAt(7).SelectedIndex = config.defaultConfigGPIOs.GPIO_7_DIR;
            combos.ElementAt(8).SelectedIndex = config.defaultConfigGPIOs.GPIO_8_DIR;

            // GPIOs 0-3 go to column 0, rows 0-3, and GPIOs 4-8 go to column 4, rows 0-4, so GPIO
            // 8 sits alone in row 4 of the right half.
            layoutPanel.Controls.Add(labels.ElementAt(0), 0, 0);
            layoutPanel.Controls.Add(labels.ElementAt(1), 0, 1);
            layoutPanel.Controls.Add(labels.ElementAt(2), 0, 2);
            layoutPanel.Controls.Add(labels.ElementAt(3), 0, 3);
            layoutPanel.Controls.Add(labels.ElementAt(4), 4, 0);
            layoutPanel.Controls.Add(labels.ElementAt(5), 4, 1);
            layoutPanel.Controls.Add(labels.ElementAt(6), 4, 2);
            layoutPanel.Controls.Add(labels.ElementAt(7), 4, 3);
            layoutPanel.Controls.Add(labels.ElementAt(8), 4, 4);

            for (int i = 0; i < DefaultConfig.GPIOS_NB; i++)
            {
                // The other control types follow the same split. Index i below 4 uses the left
                // column and row i; otherwise it uses the right column (left + 4) and row i - 4.
                // For example, GPIO 6's combo lands in column 5, row 2.
                layoutPanel.Controls.Add(combos.ElementAt(i), i < 4 ? 1 : 5, i < 4 ? i : i - 4);
            }

            for (int i = 0; i < DefaultConfig.GPIOS_NB; i++)
            {
                layoutPanel.Controls.Add(textBoxes.ElementAt(i), i < 4 ? 2 : 6, i < 4 ? i : i - 4);
            }

            for (int i = 0; i < DefaultConfig.GPIOS_NB; i++)
            {
                layoutPanel.Controls.Add(buttons.ElementAt(i), i < 4 ? 3 : 7, i < 4 ? i : i - 4);
            }

            // Only the exact value 1 enables the box; any other value disables it. A disabled
            // GroupBox also disables every control inside it.
            if (config.defaultConfigIOs.GPIOs_ENABLE == 1)
            {
                this.Enabled = true;
            }
            else
            {
                this.Enabled = false;
            }

            this.Controls.Add(layoutPanel);
        }
    }
}
