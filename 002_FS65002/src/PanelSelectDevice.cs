using System;
using System.Drawing;
using System.Windows.Forms;
using Converter;

namespace FS6500_2
{
    /// <summary>
    /// First panel of the main window: a Connect button and a status line. Connect joins the
    /// converter to the register GUI and, when a board answers, replaces this panel with it.
    /// </summary>
    public class PanelSelectDevice : TableLayoutPanel
    {
        public Button buttonConnect;
        public Label labelStatus;

        Form1 formRef;
        Interface interf;

        public PanelSelectDevice(Form1 formRef, Interface interf, Size formSize)
        {
            this.formRef = formRef;
            this.interf = interf;

            this.Dock = DockStyle.Fill;
            this.ColumnCount = 1;
            this.RowCount = 2;
            this.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            this.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

            buttonConnect = new Button();
            buttonConnect.Text = "Connect";
            buttonConnect.Size = new Size(formSize.Width / 5, formSize.Height / 10);
            buttonConnect.Anchor = AnchorStyles.Bottom;
            buttonConnect.Click += new EventHandler(this.ButtonConnect_Click);

            labelStatus = new Label();
            labelStatus.Text = "Plug in the converter board, then press Connect.";
            labelStatus.AutoSize = true;
            labelStatus.Anchor = AnchorStyles.Top;

            this.Controls.Add(buttonConnect, 0, 0);
            this.Controls.Add(labelStatus, 0, 1);
        }

        private void ButtonConnect_Click(object sender, EventArgs e)
        {
            // The converter is created and joined once; a later click only retries the connection.
            if (interf.conv == null)
            {
                try
                {
                    interf.conv = new Conv();
                }
                catch (ArgumentException)
                {
                    // DefaultConfig has already shown what is wrong with the configuration file.
                    return;
                }
                interf.comInterface = interf.conv.comInterface;
                interf.comLayer.comInterface = interf.conv.comInterface;
                interf.comInterface.ConverterReceived += new COM.ConverterReceivedHandler(interf.comLayer.ConverterReceived);
            }

            if (interf.comInterface.ConnectToDevice() == DefaultConfig.COM_CON_STATUS_NOT_CONNECTED)
            {
                labelStatus.Text = "No converter board found.";
                return;
            }

            interf.CreateInterface(DefaultConfig.GUI_XML_FILE_PATH);
            formRef.Controls.Remove(this);
            formRef.Controls.Add(interf.layoutPanelMain);
            // Hooked only now, since resize needs tabControlRead.
            formRef.Resize += new EventHandler(interf.resize);
        }
    }
}
