using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// Group box showing the eight analog input readings, one label and one read-out textbox per
    /// row. The textboxes are exposed so other code can write readings into them by index 0 to 7.
    /// </summary>
    class GroupBoxAnIN : GroupBox
    {
        internal const int IOS_NB_TEXTBOXES = 8; //the number of input textboxes on the GUI

        internal TableLayoutPanel layoutPanel; //this group box's layout panel

        internal List<Label> labels; //labels with the inputs' names
        internal List<TextBox> textBoxes; //textboxes displaying analog inputs readings
 
        internal DefaultConfig config; //this is the keyword used in order to have a link between all the requiring classes in the application

        internal GroupBoxAnIN(DefaultConfig config)
        {
            //this links directly to the default config which the application uses
            this.config = config;

            //create the needed lists for the AnIN textboxes and labels
            labels = new List<Label>();
            textBoxes = new List<TextBox>();

            //initialize the table layout panel for the analog IOs
            //resize it according to its content
            //set the panel with columns and rows
            //each column takes up 50% of the space of the panel, each row 12.5%
            //set the dock style to fill, so that it autosizes within its parent
            layoutPanel = new TableLayoutPanel();
            // Eight rows at 12.5% each fill 100%. Changing IOS_NB_TEXTBOXES also needs a matching
            // change to the row styles and to the per-index label and Controls.Add lines below.
            layoutPanel.RowCount = IOS_NB_TEXTBOXES;
            layoutPanel.ColumnCount = 2;
            layoutPanel.AutoSize = true;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50)); ;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 12.5f));
            layoutPanel.Dock = DockStyle.Fill;

            //add 8 labels, which will contain the inputs' names
            for (int i = 0; i < IOS_NB_TEXTBOXES; i++)
            {
                // Labels are created before their texts are set below, so the list must hold at
                // least eight entries before ElementAt(0..7) is called, or ElementAt throws.
                labels.Add(new Label());
            }

            //define the labels texts
            labels.ElementAt(0).Text = config.defaultTabPageIOsText.AN_IN_0;
            labels.ElementAt(1).Text = config.defaultTabPageIOsText.AN_IN_1;
            labels.ElementAt(2).Text = config.defaultTabPageIOsText.AN_IN_2;
            labels.ElementAt(3).Text = config.defaultTabPageIOsText.AN_IN_3;
            labels.ElementAt(4).Text = config.defaultTabPageIOsText.AN_IN_4;
            labels.ElementAt(5).Text = config.defaultTabPageIOsText.AN_IN_5;
            labels.ElementAt(6).Text = config.defaultTabPageIOsText.AN_IN_6;
            labels.ElementAt(7).Text = config.defaultTabPageIOsText.AN_IN_7;

            //initialize the textboxes
            for (int i = 0; i < IOS_NB_TEXTBOXES; i++)
            {
                textBoxes.Add(new TextBox());
                // Each reading starts at "0" until the board sends a value.
                textBoxes.ElementAt(i).Text = "0";
                textBoxes.ElementAt(i).AutoSize = true;
                textBoxes.ElementAt(i).Dock = DockStyle.Fill;
                textBoxes.ElementAt(i).Enabled = true;
            }

            //add the labels to the layout panel
            layoutPanel.Controls.Add(labels.ElementAt(0), 0, 0);
            layoutPanel.Controls.Add(labels.ElementAt(1), 0, 1);
            layoutPanel.Controls.Add(labels.ElementAt(2), 0, 2);
            layoutPanel.Controls.Add(labels.ElementAt(3), 0, 3);
            layoutPanel.Controls.Add(labels.ElementAt(4), 0, 4);
            layoutPanel.Controls.Add(labels.ElementAt(5), 0, 5);
            layoutPanel.Controls.Add(labels.ElementAt(6), 0, 6);
            layoutPanel.Controls.Add(labels.ElementAt(7), 0, 7);

            //add the textboxes to the layout panel
            layoutPanel.Controls.Add(textBoxes.ElementAt(0), 1, 0);
            layoutPanel.Controls.Add(textBoxes.ElementAt(1), 1, 1);
            layoutPanel.Controls.Add(textBoxes.ElementAt(2), 1, 2);
            layoutPanel.Controls.Add(textBoxes.ElementAt(3), 1, 3);
            layoutPanel.Controls.Add(textBoxes.ElementAt(4), 1, 4);
            layoutPanel.Controls.Add(textBoxes.ElementAt(5), 1, 5);
            layoutPanel.Controls.Add(textBoxes.ElementAt(6), 1, 6);
            layoutPanel.Controls.Add(textBoxes.ElementAt(7), 1, 7);

            //check whether the analog inputs shall be enabled when starting the application or not
            //the value in ConverterConfig.xml sets that off
            if (config.defaultConfigIOs.AN_INs_ENABLE == 1)
            {
                this.Enabled = true;
            }
            else
            {
                this.Enabled = false;
            }

            // The panel is added last, after every control has been placed in it.
            this.Controls.Add(layoutPanel);
        }
    }
}
