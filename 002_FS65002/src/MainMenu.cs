/*
 * Builds a row with refresh controls and a button that opens the converter window. Each handler
 * copies its control's value into a plain field, so the values can be read through
 * GetRefreshPeriod and the public state fields without touching the controls. Ticking periodic
 * refresh also starts the timer held by formRef.interf.automaticRefresh.
 */
using System;
using System.Windows.Forms;

namespace FS6500_2
{
    /// <summary>
    /// Top row of the register GUI: periodic refresh on or off, refresh of all visible registers,
    /// the refresh period, and the converter window. The states are kept in fields because
    /// AutomaticRefresh reads them on a timer thread.
    /// </summary>
    public class MainMenu : FlowLayoutPanel
    {
        /// <summary>
        /// The combo's items are added in this order, so its SelectedIndex indexes this array
        /// directly; for example, index 3 gives 1000 ms.
        /// </summary>
        static readonly int[] REFRESH_PERIODS = { 100, 200, 500, 1000, 2000 };

        public CheckBox checkBoxPeriodicRefresh;
        public CheckBox checkBoxRefreshAll;
        public ComboBox comboRefreshPeriod;
        public Button buttonConverter;

        /// <summary>
        /// These mirror the check boxes' Checked values and are updated only by the handlers below;
        /// both start false, like the unchecked boxes.
        /// </summary>
        public bool checkBoxPeriodicRefreshState;
        public bool checkBoxRefreshAllState;
        /// <summary>
        /// Set only by comboRefreshPeriod_SelectedIndexChanged; it is 0 just until the constructor
        /// selects an item.
        /// </summary>
        private int refreshPeriod;

        Form1 formRef;

        public MainMenu(Form1 formRef)
        {
            this.formRef = formRef;
            this.Dock = DockStyle.Fill;

            checkBoxPeriodicRefresh = new CheckBox();
            checkBoxPeriodicRefresh.Text = "Periodic refresh";
            checkBoxPeriodicRefresh.AutoSize = true;
            checkBoxPeriodicRefresh.CheckedChanged += new EventHandler(this.checkBoxPeriodicRefresh_CheckedChanged);

            checkBoxRefreshAll = new CheckBox();
            checkBoxRefreshAll.Text = "Refresh all visible";
            checkBoxRefreshAll.AutoSize = true;
            checkBoxRefreshAll.CheckedChanged += new EventHandler(this.checkBoxRefreshAll_CheckedChanged);

            comboRefreshPeriod = new ComboBox();
            comboRefreshPeriod.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (int period in REFRESH_PERIODS)
            {
                comboRefreshPeriod.Items.Add(period + " ms");
            }
            comboRefreshPeriod.SelectedIndexChanged += new EventHandler(this.comboRefreshPeriod_SelectedIndexChanged);
            // The handler is hooked before this selection, so selecting index 2 here already runs
            // it and sets refreshPeriod to 500 ms.
            comboRefreshPeriod.SelectedIndex = 2;

            buttonConverter = new Button();
            buttonConverter.Text = "Converter";
            buttonConverter.AutoSize = true;
            buttonConverter.Click += new EventHandler(this.buttonConverter_Click);

            this.Controls.Add(checkBoxPeriodicRefresh);
            this.Controls.Add(checkBoxRefreshAll);
            this.Controls.Add(comboRefreshPeriod);
            this.Controls.Add(buttonConverter);
        }

        /// <summary>
        /// Refresh period in ms.
        /// </summary>
        public int GetRefreshPeriod()
        {
            return refreshPeriod;
        }

        private void checkBoxPeriodicRefresh_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxPeriodicRefreshState = checkBoxPeriodicRefresh.Checked;
            // A manual Read or Write stops the timer; ticking the box starts it again.
            if (checkBoxPeriodicRefreshState)
            {
                formRef.interf.automaticRefresh.timerRefresh.Start();
            }
        }

        private void checkBoxRefreshAll_CheckedChanged(object sender, EventArgs e)
        {
            checkBoxRefreshAllState = checkBoxRefreshAll.Checked;
        }

        private void comboRefreshPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            refreshPeriod = REFRESH_PERIODS[comboRefreshPeriod.SelectedIndex];
        }

        private void buttonConverter_Click(object sender, EventArgs e)
        {
            // Conv hides itself instead of closing when the user closes it, so this shows the same
            // converter window again.
            formRef.interf.conv.Show();
        }
    }
}
