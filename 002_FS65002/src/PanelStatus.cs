using System.Windows.Forms;

namespace FS6500_2
{
    /// <summary>
    /// Holds the status row's layout; Interface.assignStatus replaces it with the built row.
    /// </summary>
    public class PanelStatus
    {
        public TableLayoutPanel layoutPanel;

        public PanelStatus()
        {
            layoutPanel = new TableLayoutPanel();
        }
    }
}
