using System;
using System.Drawing;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// The converter window and base class of Converter.dll: it loads DefaultConfig, creates COM
    /// and the SPI, UART, IOs, SPI Sequence and I2C tabs, and hands each of them to the other.
    /// Closing the window only hides it, since COM keeps using its tabs.
    /// </summary>
    public class Conv : Form
    {
        internal DefaultConfig config;
        internal COM comInterface;
        internal TabControl tabControl;
        internal TabPageSPI tabPageSPI;
        internal TabPageUART tabPageUART;
        internal TabPageIOs tabPageIOs;
        internal TabPageSequence tabPageSeq;
        internal TabPageI2C tabPageI2C;
        internal Button buttonDebug;

        public Conv()
        {
            // On a bad file DefaultConfig shows its own message, then its ArgumentException
            // reaches the caller.
            config = new DefaultConfig(DefaultConfig.GUI_XML_FILE_PATH);
            comInterface = new COM(config, this);

            this.Text = "Converter";
            this.Size = new Size(1100, 700);

            tabControl = new TabControl();
            tabControl.Dock = DockStyle.Fill;

            tabPageSPI = new TabPageSPI(config, this, this.ClientSize);
            tabPageUART = new TabPageUART(this.ClientSize);
            tabPageIOs = new TabPageIOs(config, this, this.ClientSize);
            tabPageSeq = new TabPageSequence(config, this, tabControl, this.ClientSize);
            tabPageI2C = new TabPageI2C(config, this, this.ClientSize);

            // Added in DefaultConfig.TABPAGE_INDEX_* order.
            tabControl.TabPages.AddRange(new TabPage[] { tabPageSPI, tabPageUART, tabPageIOs, tabPageSeq, tabPageI2C });
            tabControl.SelectedIndexChanged += new EventHandler(TabControl_SelectedIndexChanged);

            comInterface.tabPageSPI = tabPageSPI;
            comInterface.tabPageUART = tabPageUART;
            comInterface.tabPageIOs = tabPageIOs;
            comInterface.tabPageSeq = tabPageSeq;

            tabPageIOs.comInterface = comInterface;
            tabPageIOs.groupBoxConfig.comInterface = comInterface;
            tabPageSeq.comInterface = comInterface;
            tabPageSeq.groupBoxSeq1.comInterface = comInterface;
            tabPageSeq.groupBoxSeq2.comInterface = comInterface;
            tabPageSeq.groupBoxSeq3.comInterface = comInterface;
            foreach (TabPageI2C tabPage in new TabPageI2C[] { tabPageSPI, tabPageI2C })
            {
                tabPage.groupBoxConfig.comInterface = comInterface;
                tabPage.groupBoxNb.comInterface = comInterface;
                tabPage.groupBoxSeq.comInterface = comInterface;
            }
            tabPageUART.groupBoxString.comInterface = comInterface;

            buttonDebug = new Button();
            buttonDebug.Text = "Debug";
            buttonDebug.Dock = DockStyle.Bottom;
            buttonDebug.Click += new EventHandler(ButtonDebug_Click);

            this.Controls.Add(tabControl);
            this.Controls.Add(buttonDebug);
            this.FormClosing += new FormClosingEventHandler(Conv_FormClosing);
        }

        /// <summary>
        /// Once connected, the SPI, UART and I2C tabs each make their interface the active one and
        /// send the select frame that COM.ConnectToDevice sends for it.
        /// </summary>
        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comInterface.connected)
            {
                switch (tabControl.SelectedIndex)
                {
                    case DefaultConfig.TABPAGE_INDEX_SPI:
                        config.activeInterface = (int)DefaultConfig.InterfaceType.SPI;
                        comInterface.SendConfigMessage(1, 1, 2, 3, 4);
                        break;
                    case DefaultConfig.TABPAGE_INDEX_UART:
                        config.activeInterface = (int)DefaultConfig.InterfaceType.UART;
                        comInterface.SendConfigMessage(2, 10, 20, 30, 40);
                        break;
                    case DefaultConfig.TABPAGE_INDEX_I2C:
                        config.activeInterface = (int)DefaultConfig.InterfaceType.I2C;
                        comInterface.SendConfigMessage(3, 2, 4, 6, 8);
                        break;
                }
            }
        }

        private void ButtonDebug_Click(object sender, EventArgs e)
        {
            comInterface.CreateDebugWindow();
        }

        private void Conv_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }
    }
}
