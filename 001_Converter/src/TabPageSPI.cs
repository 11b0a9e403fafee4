using System.Drawing;
using System.Windows.Forms;

namespace Converter
{
    /// <summary>
    /// SPI tab: the same config, "To Send", received, sequence and sent panels as the I2C tab,
    /// under its own title.
    /// </summary>
    class TabPageSPI : TabPageI2C
    {
        internal TabPageSPI(DefaultConfig config, Form formRef, Size formSize) : base(config, formRef, formSize)
        {
            this.Text = "SPI Converter";
        }
    }
}
