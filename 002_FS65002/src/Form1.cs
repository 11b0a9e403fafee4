using System.Drawing;
using System.Windows.Forms;

namespace FS6500_2
{
    /// <summary>
    /// Main window. It opens on the device selection panel, which gives way to the register GUI
    /// once the converter is connected.
    /// </summary>
    public class Form1 : Form
    {
        public Interface interf;

        public Form1()
        {
            // CreateInterface appends " - " and the part number.
            this.Text = "Register GUI";
            this.Size = new Size(1200, 700);

            this.interf = new Interface(this, this.ClientSize);
            this.Controls.Add(this.interf.panelSelectDevice);
        }
    }
}
