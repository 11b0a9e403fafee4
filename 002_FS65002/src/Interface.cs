using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Xml;
using Converter;

namespace FS6500_2
{
    public class Interface
    {
        #region Fields
        // Defines registers configuration
        internal struct StatusParameters
        {
            /// <summary>
            /// length is the number of status bits and buttons. visible 1 shows them, and any other
            /// value hides them.
            /// </summary>
            internal int length;
            internal int startShift;
            internal string name;
            internal int visible;
        }

        // Defines registers configuration
        internal struct ReadRegsParameters
        {
            internal int nbRegsRead;
            internal int nbBitsRead;
            /// <summary>
            /// nbBitsRead sets the buttons per register and the TabIndex stride.
            /// nbRegsReadOnTabPage gives the row arithmetic used when placing registers on pages.
            /// </summary>
            internal int nbRegsReadOnTabPage;
            internal int nbRegsReadOnPanel;
            internal int addressShift;
            internal int addressNbBits;
            internal int parity;
            internal int parityShift;
        }

        // Defines registers configuration
        internal struct WriteRegsParameters
        {
            internal int nbRegsWrite;
            internal int nbBitsWrite;
            /// <summary>
            /// nbBitsWrite sets the buttons per register and the TabIndex stride.
            /// nbRegsWriteOnTabPage gives the row arithmetic used when placing registers on pages.
            /// </summary>
            internal int nbRegsWriteOnTabPage;
            internal int nbRegsWriteOnPanel;
            internal int addressShift;
            internal int addressNbBits;
            internal int parity;
            internal int parityShift;
        }
        // Defines COM configuration
        internal struct COMconfiguration
        {
            internal int SPIlength;
        }

        #endregion

        #region Objects & Variables

        // private variables
        private uint nbRegsWrite; // total number of registers to write
        private XMLloader xmlFile; // XML File macro
        public TabControlRead tabControlRead; // object containing the Tab Control for reading
        public TabControlWrite tabControlWrite; // object containing the Tab Control for writing
        public PanelStatus panelStatus; // object containing the register status
        public List<RegRead> regsRead; // List containing the registers to read objects
        public List<RegWrite> regsWrite; // List containing the registers to write objects
        public RegRead regStatus; // Register status
        internal COMconfiguration COMconfig; // Initial COM configuration

        // order of Registers from .xml file
        public List<int> regsReadOrder;
        /// <summary>
        /// In both order lists, entry k is the list index given to the k-th register node of the
        /// file.
        /// </summary>
        public List<int> regsWriteOrder;

        // variables offset for parsing XML configuration file
        internal StatusParameters statusParams;
        internal ReadRegsParameters readRegsParameters;
        internal WriteRegsParameters writeRegsParameters;


        private ToolTip toolTipButtons; // hover over a bit to see description

        public MainMenu mainMenu; // FlexGUI MainMenu

        public PanelSelectDevice panelSelectDevice; // FlexGUI select COM port panel
        public Conv conv; // Base class of converter.dll

        public TableLayoutPanel layoutPanelMain; // Main LayoutPanel on the Form

        public CommonButtons commonButtonsRead; // Common buttons for the Read tab

        public CommonButtons commonButtonsWrite; // Common buttons for Write tab

        public AutomaticRefresh automaticRefresh; // FlexGUI: automatic refresh library

        public Size formSize;

        public Form1 formRef; // refrence of the main form

        internal Converter.COM comInterface;
        internal COMlayer comLayer;

        private string configPath;

        #endregion

        #region interface

        /// <summary>
        /// Interface constructor.
        /// </summary>
        /// <param name="formRef">Form object (ref).</param>
        /// <param name="formClientSize">Form current client size.</param>
        public Interface(Form1 formRef, Size formClientSize)
        {
            /* initialize FlexGUI variables */
            this.formRef = formRef;
            this.formSize = formClientSize;
            this.xmlFile = new XMLloader();
            this.regsRead = new List<RegRead>();
            this.regsWrite = new List<RegWrite>();
            this.regStatus = new RegRead();
            this.panelStatus = new PanelStatus();
            this.comLayer = new COMlayer(this);
            // Automatic refresh is only created here. CreateInterface starts it last, once every
            // control exists and mainMenu has been assigned to it.
            this.automaticRefresh = new AutomaticRefresh(this, this.comLayer);

            // initialize layoutPanel
            this.layoutPanelMain = new TableLayoutPanel();

            // Row 0 holds the menu (7%), row 1 the tab controls (73%), row 2 the status panel
            // (10%) and row 3 the common buttons (10%). The two equal columns put read on the left
            // and write on the right, as filled in CreateInterface.
            this.layoutPanelMain.AutoSize = true;
            this.layoutPanelMain.ColumnCount = 2;
            this.layoutPanelMain.RowCount = 4;
            this.layoutPanelMain.Dock = DockStyle.Fill;
            this.layoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 7));
            this.layoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 73));
            this.layoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 10));
            this.layoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 10));
            this.layoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            this.layoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            // Initialize tooltip
            toolTipButtons = new ToolTip();

            // Initialize device selection panel
            this.panelSelectDevice = new PanelSelectDevice(this.formRef, this, this.formSize);

        }

        /// <summary>
        /// Creates interface from .xml file.
        /// </summary>
        /// <param name="configPath">a reference to a .xml file</param>
        internal void CreateInterface(string configPath)
        {
            this.configPath = configPath;

            // loads the parameters of the Registers and generates proper containers
            // loads registers R
            try
            {
                // These loaders must run before the Create methods below, which use the counts,
                // names and bit labels they fill in. Each loader parses the file again. Any
                // SystemException here ends the process with exit code 1. That includes an
                // unreadable file, malformed XML, a malformed number, or a missing element whose
                // null node is then dereferenced. loadStatus catches its own errors and returns 0,
                // which is ignored here, so a bad status section never reaches this message box.
                this.loadRegsRead(configPath);
                // loads registers W
                this.loadRegsWrite(configPath);

                // loads Status
                this.loadStatus(configPath);

            }
            catch (SystemException)
            {
                // Environment.Exit ends the process at once, so nothing after this catch runs.
                MessageBox.Show("GUI XML Configuration File Format Exception!");
                Environment.Exit(1);
            }

            // populates parameters that depends on configuration via CheckBoxes
            // R
            this.CreateRegsRead();
            // W
            this.CreateRegsWrite();
            // S
            this.CreateStatus();

            // creates tab pages for reading (also limits the number of registers per tab page)
            this.tabControlRead = new TabControlRead(configPath, formSize);
            // creates tab pages for writing (also limits the number of registers per tab page)
            this.tabControlWrite = new TabControlWrite(configPath, formSize);

            // configures the Read and Write object's size after loading the parameters
            // enables the register on the tab page (label + controls)
            try
            {
                // The tab controls must exist before this, because rows are added to their pages.
                // The help, enabled and init loaders need the buttons made by the Create methods.
                // loadWriteInitConfig comes after loadWriteEnabledProperty and after the
                // CheckedChanged handlers are attached. As a result, each bit it changes passes
                // through SetBit into regState.
                this.assignReadRegisters(configPath);
                this.assignWriteRegisters(configPath);

                // assigns the status register so it can be displayed
                this.assignStatus();

                // assign hover-over tooltip description to bits (logic one)
                this.loadReadHelp(configPath);
                // assign hover-over tooltip description to bits (logic one)
                this.loadWriteHelp(configPath);

                // assign certain bit to be read-only or read-write
                this.loadReadEnabledProperty(configPath);
                // assign certain bit to be read-only or read-write
                this.loadWriteEnabledProperty(configPath);

                // assign certain bit to be high or low
                this.loadWriteInitConfig(configPath);
            }
            catch (SystemException)
            {
                MessageBox.Show("GUI XML Configuration File Format Exception!");
                Environment.Exit(1);
            }

            // populate with common buttons
            this.commonButtonsRead = new CommonButtons(this.formRef, this, this.comLayer, this.tabControlRead);
            this.commonButtonsRead.buttonSend.Text = "Read";
            this.commonButtonsRead.nbRegsRead = this.readRegsParameters.nbRegsRead;

            this.commonButtonsWrite = new CommonButtons(this.formRef, this, this.comLayer, this.tabControlWrite);
            this.commonButtonsWrite.buttonSend.Text = "Write";
            this.commonButtonsWrite.nbRegsRead = this.readRegsParameters.nbRegsRead;

            // Create FlexGUI Menu
            this.mainMenu = new MainMenu(formRef);

            // assign FlexMenu reference to automatic refresh
            this.automaticRefresh.mainMenu = this.mainMenu;

            // assign controls in the layoutPanel
            this.layoutPanelMain.Controls.Add(this.mainMenu, 0, 0);
            this.layoutPanelMain.SetColumnSpan(mainMenu, 2);
            this.layoutPanelMain.Controls.Add(this.tabControlRead, 0, 1);
            this.layoutPanelMain.Controls.Add(this.tabControlWrite, 1, 1);

            // This is the panel built by assignStatus, which replaces the one made in the
            // constructor. So assignStatus must run before this line.
            this.layoutPanelMain.Controls.Add(this.panelStatus.layoutPanel, 0, 2);

            this.layoutPanelMain.Controls.Add(this.commonButtonsRead.layoutPanel, 0, 3);
            this.layoutPanelMain.Controls.Add(this.commonButtonsWrite.layoutPanel, 1, 3);

            // Change the Titlebar of the form with Registers name
            // Retrieve part number and append at the end of title
            try
            {
                string partNumber = string.Copy(this.xmlFile.getName(configPath, "/device/parameters", "partNumber"));
                this.formRef.Text = this.formRef.Text + " - " + partNumber;
            }
            catch (SystemException)
            {
                MessageBox.Show("GUI XML Configuration File Format Exception!");
                Environment.Exit(1);
            }

            // Start automatic refresh thread
            this.automaticRefresh.Start();

        }

        /// <summary>
        /// Create registers to read based on their configuration and XML configuration.
        /// </summary>
        private void CreateRegsRead()
        {
            // Create number of CheckBoxes - Read Registers
            for (int i = 0; i < this.readRegsParameters.nbRegsRead; i++)
            {
                // Every index below nbRegsRead needs nbBitsRead bit labels and at least one name
                // from loadRegsRead. This runs after the try in CreateInterface, so an exception
                // here does not show the configuration message.
                this.regsRead.ElementAt(i).buttons = new List<CheckBox>();
                this.regsRead.ElementAt(i).bitEnabled = new bool[this.readRegsParameters.nbBitsRead];

                for (int j = 0; j < this.readRegsParameters.nbBitsRead; j++)
                {
                    this.regsRead.ElementAt(i).buttons.Add(new CheckBox());
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).Appearance = System.Windows.Forms.Appearance.Button;
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).FlatStyle = FlatStyle.Flat;
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).FlatAppearance.CheckedBackColor = Color.Black;
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).BackColor = Color.White;
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).Text = this.regsRead.ElementAt(i).bits.ElementAt(j);
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).Visible = this.regsRead.ElementAt(i).visible;
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).Font = new Font("Arial", 7);
                    // TabIndex also serves as the bit's position key. Register i, bit j gets i *
                    // nbBitsRead + j, and the CheckedChanged and MouseHover handlers divide it
                    // back out. With 16 bits, register 2 bit 5 gets 37, since 37 / 16 = 2 and 37 -
                    // 32 = 5. Changing TabIndex elsewhere, or nbBitsRead after this point, makes
                    // the handlers address the wrong register or index past bitEnabled.
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).TabIndex = i * this.readRegsParameters.nbBitsRead + j;
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).CheckedChanged += new EventHandler(checkBoxRead_CheckedChanged);
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).Dock = DockStyle.Fill;
                    this.regsRead.ElementAt(i).buttons.ElementAt(j).Anchor = AnchorStyles.None;
                }
            }

            // Create number of Labels - Read Registers
            for (int i = 0; i < this.readRegsParameters.nbRegsRead; i++)
            {
                this.regsRead.ElementAt(i).regLabel = new Label();
                this.regsRead.ElementAt(i).regLabel.Text = this.regsRead.ElementAt(i).name.ElementAt(0);
                this.regsRead.ElementAt(i).regLabel.TextAlign = ContentAlignment.MiddleCenter;
                this.regsRead.ElementAt(i).regLabel.Anchor = AnchorStyles.None;
                this.regsRead.ElementAt(i).regLabel.AutoEllipsis = true;
            }

            // Create number of L&L ReadWrite CheckBoxes - Read Registers
            for (int i = 0; i < this.readRegsParameters.nbRegsRead; i++)
            {
                this.regsRead.ElementAt(i).checkBox = new CheckBox();
                this.regsRead.ElementAt(i).checkBox.TextAlign = ContentAlignment.MiddleCenter;
                this.regsRead.ElementAt(i).checkBox.Anchor = AnchorStyles.None;
                this.regsRead.ElementAt(i).checkBox.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Create registers to write based on their configuration and XML configuration.
        /// </summary>
        private void CreateRegsWrite()
        {
            // Create number of CheckBoxes - Write Registers
            for (int i = 0; i < this.writeRegsParameters.nbRegsWrite; i++)
            {
                // Every index below nbRegsWrite needs nbBitsWrite bit labels and at least one name
                // from loadRegsWrite. This runs after the try in CreateInterface, so an exception
                // here does not show the configuration message.
                this.regsWrite.ElementAt(i).buttons = new List<CheckBox>();
                this.regsWrite.ElementAt(i).bitEnabled = new bool[this.writeRegsParameters.nbBitsWrite];

                for (int j = 0; j < this.writeRegsParameters.nbBitsWrite; j++)
                {
                    this.regsWrite.ElementAt(i).buttons.Add(new CheckBox());
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).Appearance = System.Windows.Forms.Appearance.Button;
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).FlatStyle = FlatStyle.Flat;
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).FlatAppearance.CheckedBackColor = Color.Black;
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).BackColor = Color.White;
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).Text = this.regsWrite.ElementAt(i).bits.ElementAt(j);
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).Visible = this.regsWrite.ElementAt(i).visible;
                    // Same TabIndex encoding as the read buttons, using nbBitsWrite as the stride.
                    // checkBoxWrite_CheckedChanged and buttonsWrite_MouseHover decode it back into
                    // register and bit.
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).TabIndex = i * this.writeRegsParameters.nbBitsWrite + j;
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).Font = new Font("Arial", 7);
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).CheckedChanged += new EventHandler(checkBoxWrite_CheckedChanged);
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).Dock = DockStyle.Fill;
                    this.regsWrite.ElementAt(i).buttons.ElementAt(j).Anchor = AnchorStyles.None;
                }
            }

            // Create number of Labels - Write Registers
            for (int i = 0; i < this.writeRegsParameters.nbRegsWrite; i++)
            {
                this.regsWrite.ElementAt(i).regLabel = new Label();
                this.regsWrite.ElementAt(i).regLabel.Text = this.regsWrite.ElementAt(i).name.ElementAt(0);
                this.regsWrite.ElementAt(i).regLabel.TextAlign = ContentAlignment.MiddleCenter;
                this.regsWrite.ElementAt(i).regLabel.Anchor = AnchorStyles.None;
                this.regsWrite.ElementAt(i).regLabel.AutoEllipsis = true;
            }

            // Create number of L&L ReadWrite CheckBoxes - Write Registers
            for (int i = 0; i < this.writeRegsParameters.nbRegsWrite; i++)
            {
                this.regsWrite.ElementAt(i).checkBox = new CheckBox();
                this.regsWrite.ElementAt(i).checkBox.TextAlign = ContentAlignment.MiddleCenter;
                this.regsWrite.ElementAt(i).checkBox.Anchor = AnchorStyles.None;
                this.regsWrite.ElementAt(i).checkBox.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Create Status based on configuration and XML
        /// </summary>
        private void CreateStatus()
        {

            // Create number of CheckBoxes - Status Register
            this.regStatus.buttons = new List<CheckBox>();
            // bitEnabled stays all false for the status register, and its buttons are disabled
            // below.
            this.regStatus.bitEnabled = new bool[this.statusParams.length];

            for (int j = 0; j < this.statusParams.length; j++)
            {
                this.regStatus.buttons.Add(new CheckBox());
                this.regStatus.buttons.ElementAt(j).Appearance = System.Windows.Forms.Appearance.Button;
                this.regStatus.buttons.ElementAt(j).FlatStyle = FlatStyle.Flat;
                this.regStatus.buttons.ElementAt(j).FlatAppearance.CheckedBackColor = Color.Black;
                this.regStatus.buttons.ElementAt(j).BackColor = Color.White;
                this.regStatus.buttons.ElementAt(j).Text = this.regStatus.bits.ElementAt(j);
                this.regStatus.buttons.ElementAt(j).Visible = this.regStatus.visible;
                this.regStatus.buttons.ElementAt(j).Font = new Font("Arial", 7);
                this.regStatus.buttons.ElementAt(j).TabIndex = j;
                this.regStatus.buttons.ElementAt(j).Enabled = false; // read-only
                this.regStatus.buttons.ElementAt(j).CheckedChanged += new EventHandler(checkBoxStatus_CheckedChanged);
                this.regStatus.buttons.ElementAt(j).Dock = DockStyle.Fill;
                this.regStatus.buttons.ElementAt(j).Anchor = AnchorStyles.None;
            }

            // Create number of Labels - Status Registers
            this.regStatus.regLabel = new Label();
            this.regStatus.regLabel.Text = this.statusParams.name;

            // Decorate GUI
            this.regStatus.regLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.regStatus.regLabel.Anchor = AnchorStyles.None;
            this.regStatus.regLabel.AutoEllipsis = true;
        }

        /// <summary>
        /// Modify how CheckedBox layout when check in on the Read layoutPanel.
        /// </summary>
        /// <param name="sender">Source Object (CheckedBox).</param>
        /// <param name="e">Aditional Object.</param>
        void checkBoxRead_CheckedChanged(object sender, EventArgs e)
        {
            int tabIndex = 0;
            int regIndex = 0;
            int bitIndex = 0;
            bool ischecked = false;
            ischecked = ((CheckBox)sender).Checked;
            tabIndex = ((CheckBox)sender).TabIndex;
            // This reverses the TabIndex encoding set in CreateRegsRead. With 16 bits, TabIndex 37
            // gives register 2, bit 5.
            regIndex = tabIndex / this.readRegsParameters.nbBitsRead;
            bitIndex = tabIndex - regIndex * this.readRegsParameters.nbBitsRead;
            if (((CheckBox)sender).Checked == true)
            {
                ((CheckBox)sender).FlatAppearance.MouseOverBackColor = Color.Black;
                // Only enabled bits switch text colour, so read-only bits keep the gray text set
                // in loadReadEnabledProperty. Unlike the write handler, this one never calls
                // SetBit.
                if (this.regsRead.ElementAt(regIndex).bitEnabled[bitIndex] == true)
                {
                    ((CheckBox)sender).ForeColor = Color.White;
                }
            }
            else
            {
                ((CheckBox)sender).FlatAppearance.MouseOverBackColor = Color.Transparent;
                if (this.regsRead.ElementAt(regIndex).bitEnabled[bitIndex] == true)
                {
                    ((CheckBox)sender).ForeColor = Color.Black;
                }
            }

        }

        /// <summary>
        /// Modify how CheckedBox layout when check in on the Write layoutPanel.
        /// </summary>
        /// <param name="sender">Source Object (CheckedBox).</param>
        /// <param name="e">Aditional Object.</param>
        void checkBoxWrite_CheckedChanged(object sender, EventArgs e)
        {
            int tabIndex = 0;
            int regIndex = 0;
            int bitIndex = 0;
            bool ischecked = false;
            ischecked = ((CheckBox)sender).Checked;
            tabIndex = ((CheckBox)sender).TabIndex;
            // This reverses the TabIndex encoding set in CreateRegsWrite. The register and bit
            // found here decide which regState bit SetBit changes.
            regIndex = tabIndex / this.writeRegsParameters.nbBitsWrite;
            bitIndex = tabIndex - regIndex * this.writeRegsParameters.nbBitsWrite;

            if (((CheckBox)sender).Checked == true)
            {
                ((CheckBox)sender).ForeColor = Color.White;
            }
            else
            {
                ((CheckBox)sender).ForeColor = Color.Black;
            }

            // SetBit runs before the block below, so regState already holds the bit just clicked
            // when the secure bits are derived from it.
            this.regsWrite.ElementAt(regIndex).SetBit(bitIndex, ischecked);

            /* implements a different logic for certain registers */
            if (this.regsWrite.ElementAt(regIndex).secureBitsEnabled == true)
            {
                // Get current register status
                ulong regValue = this.regsWrite.ElementAt(regIndex).regState;

                // Determine bit value
                ulong rgt_k_16 =  regValue & 0x1;
                // Only the low four bits of regState are used. Bit 0 drives button 6 and bit 1
                // drives button 7. Bit 2 drives button 4 inverted, and bit 3 drives button 5
                // inverted. With a low nibble of 0101, buttons 5 and 6 end checked and buttons 4
                // and 7 unchecked. A register with this flag needs at least eight buttons.
                ulong lt_k = (regValue & 0x2) >> 1;
                ulong err_k = (regValue & 0x4) >> 2;
                ulong syn_one = (regValue & 0x8) >> 3;

                // if err_k is set (high), clear the matching bit
                if (err_k == 0x1)
                {
                    // Each assignment that actually changes Checked raises this handler again for
                    // that button. That call runs SetBit for it and repeats the mirroring. An
                    // assignment that leaves Checked unchanged raises nothing.
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(4).Checked = false;
                }
                else
                {
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(4).Checked = true;
                }

                if (syn_one == 0x1)
                {
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(5).Checked = false;
                }
                else
                {
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(5).Checked = true;
                }

                if (rgt_k_16 == 0x1)
                {
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(6).Checked = true;
                }
                else
                {
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(6).Checked = false;
                }

                if (lt_k == 0x1)
                {
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(7).Checked = true;
                }
                else
                {
                    this.regsWrite.ElementAt(regIndex).buttons.ElementAt(7).Checked = false;
                }

            }

        }

        /// <summary>
        /// Modify how CheckedBox layout when check in on the Status layoutPanel.
        /// </summary>
        /// <param name="sender">Source Object (CheckedBox).</param>
        /// <param name="e">Aditional Object.</param>
        void checkBoxStatus_CheckedChanged(object sender, EventArgs e)
        {
            int tabIndex = 0;
            int regIndex = 0;
            bool ischecked = false;
            ischecked = ((CheckBox)sender).Checked;
            tabIndex = ((CheckBox)sender).TabIndex;

            regIndex = tabIndex / this.statusParams.length;

            // Status buttons are disabled, so this runs only when code changes Checked. Text turns
            // white on the black checked background and black otherwise.
            if (((CheckBox)sender).Checked == true)
            {
                ((CheckBox)sender).ForeColor = Color.White;
            }
            else
            {
                ((CheckBox)sender).ForeColor = Color.Black;
            }

        }

        /// <summary>
        /// Displays help for each bit of Read registers.
        /// </summary>
        /// <param name="sender">Source Object (CheckedBox).</param>
        /// <param name="e">Aditional Object.</param>
        public void buttonsRead_MouseHover(object sender, EventArgs e)
        {
            int tabIndex = 0;
            int regIndex = 0;
            int bitIndex = 0;
            tabIndex = ((CheckBox)sender).TabIndex;
            regIndex = tabIndex / this.readRegsParameters.nbBitsRead;
            bitIndex = tabIndex - regIndex * this.readRegsParameters.nbBitsRead;
            // The handler is attached only after bitsHelp is filled, so every register has
            // nbBitsRead help entries here.
            toolTipButtons.Show(this.regsRead.ElementAt(regIndex).bitsHelp.ElementAt(bitIndex), (CheckBox)sender);
        }

        /// <summary>
        /// Displays help for each bit of Write registers.
        /// </summary>
        /// <param name="sender">Source Object (CheckedBox).</param>
        /// <param name="e">Aditional Object.</param>
        public void buttonsWrite_MouseHover(object sender, EventArgs e)
        {
            int tabIndex = 0;
            int regIndex = 0;
            int bitIndex = 0;
            tabIndex = ((CheckBox)sender).TabIndex;
            regIndex = tabIndex / this.writeRegsParameters.nbBitsWrite;
            bitIndex = tabIndex - regIndex * this.writeRegsParameters.nbBitsWrite;
            // The handler is attached only after bitsHelp is filled, so every register has
            // nbBitsWrite help entries here.
            toolTipButtons.Show(this.regsWrite.ElementAt(regIndex).bitsHelp.ElementAt(bitIndex), (CheckBox)sender);
        }

        /// <summary>
        /// Reads PRR configuration from an XML file.
        /// </summary>
        /// <param name="fileName">an XML file</param>
        public void loadRegsRead(string fileName)
        {
            int idx = 0;

            // create an order list
            this.regsReadOrder = new List<int>();

            // ROM configuration struct
            this.readRegsParameters = new ReadRegsParameters();

            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNodeList nodeList;

            // ROM
            XmlNode root = xmlDoc.DocumentElement;
            nodeList = root.SelectNodes("/device/readRegsParameters");
            idx = 0;
            // search for register parameters in the XML
            foreach (XmlNode node in nodeList)
            {
                // If several readRegsParameters nodes exist, the last one wins. With none, every
                // count stays 0 and no read registers are created.
                this.readRegsParameters.nbRegsRead = int.Parse(node["nbRegsRead"].InnerXml);
                this.readRegsParameters.nbBitsRead = int.Parse(node["nbBitsRead"].InnerXml);
                this.readRegsParameters.addressShift = int.Parse(node["addressShift"].InnerXml);
                this.readRegsParameters.addressNbBits = int.Parse(node["addressNbBits"].InnerXml);
                this.readRegsParameters.parity = int.Parse(node["parity"].InnerXml);
                this.readRegsParameters.parityShift = int.Parse(node["parityShift"].InnerXml);
                idx++;
            }

            // COM
            // retrieve SPI parameters
            nodeList = xmlDoc.GetElementsByTagName("SPIlength");
            // Only the first SPIlength element is used. If there is none, nodeList[0] is null, the
            // InnerXml access throws, and CreateInterface exits.
            this.COMconfig.SPIlength = int.Parse(nodeList[0].InnerXml);

            // retrieve order
            nodeList = xmlDoc.GetElementsByTagName("readRegistersOrder");
            idx = 0;
            // search for register order in the XML
            for (int i = 0; i < nodeList.Count; i++)
            {
                // Entry k gives the list index for the k-th register node in the file. Every
                // register node needs an entry, and every value must be below nbRegsRead, or
                // ElementAt throws.
                this.regsReadOrder.Add(Convert.ToInt16(nodeList[i].InnerXml));
            }

            // length of regRW list
            idx = 0;
            for (int i = 0; i < this.readRegsParameters.nbRegsRead; i++)
            {
                // Empty registers are added first so the order list can place each node at any
                // index.
                this.regsRead.Add(new RegRead());
            }

            // Read Registers

            root = xmlDoc.DocumentElement;
            nodeList = root.SelectNodes("/device/readRegisters/register");
            idx = 0;
            // search for registers in the XML
            foreach (XmlNode node in nodeList)
            {
                int newIdx = 0;
                // Name, address, flags and mask go to list index order[idx], not idx. For example,
                // order 2, 0, 1 puts the first register node at index 2.
                newIdx = this.regsReadOrder.ElementAt(idx);
                this.regsRead.ElementAt(newIdx).name = new List<string>();
                /* retrieve name */
                this.regsRead.ElementAt(newIdx).name.Add(node["name"].InnerXml);
                /* retrieve address */
                this.regsRead.ElementAt(newIdx).address = Convert.ToUInt32(node["address"].InnerXml);
                // Only the exact value 1 counts as true and other numbers give false. A
                // non-numeric or negative value throws.
                if (Convert.ToUInt32(node["visible"].InnerXml) == 1)
                {
                    this.regsRead.ElementAt(newIdx).visible = true;
                }
                else
                {
                    this.regsRead.ElementAt(newIdx).visible = false;
                }
                if (Convert.ToUInt32(node["enable"].InnerXml) == 1)
                {
                    this.regsRead.ElementAt(newIdx).enable = true;
                }
                else
                {
                    this.regsRead.ElementAt(newIdx).enable = false;
                }
                /* retrieve special mask */
                string mask = node["specialMask"].InnerXml;
                // The mask is plain hex digits without a prefix, so FF00 gives 65280. A 0x prefix,
                // or more than 16 digits, throws.
                this.regsRead.ElementAt(newIdx).specialMask = UInt64.Parse(mask, System.Globalization.NumberStyles.HexNumber);
                idx++;
            }

            // retrieve number of registers on one page
            nodeList = xmlDoc.GetElementsByTagName("nbRegsReadOnTabPage");
            idx = 0;
            // search for registers in the XML
            for (int i = 0; i < nodeList.Count; i++)
            {
                // If the element repeats, the last value wins. If it is absent, the count stays 0.
                this.readRegsParameters.nbRegsReadOnTabPage = Convert.ToInt16(nodeList[i].InnerXml);
            }

            // Bit labels are read from bitN-1 down to bit0, so list index 0 holds the highest bit
            // and is shown leftmost. With 8 bits, bits[0] comes from bit7 and bits[7] from bit0.
            for (int j = Convert.ToInt16(this.readRegsParameters.nbBitsRead) - 1; j >= 0; j--)
            {
                idx = 0;

                // write in reverse order (from left to right)
                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/readRegisters/register/bits");
                idx = 0;
                for (; idx < this.readRegsParameters.nbRegsRead; idx++)
                {
                    int newIdx = 0;
                    // Register idx takes the labels of the node whose order entry is idx, as its
                    // name did.
                    newIdx = this.regsReadOrder.IndexOf(idx);

                    // need to allocate the space first
                    if (this.regsRead.ElementAt(idx).bits == null)
                    {
                        // Each list is created on the first pass of the outer loop and appended on
                        // every later pass, so it ends with nbBitsRead entries.
                        this.regsRead.ElementAt(idx).bits = new List<string>();
                    }

                    if (nodeList.Item(newIdx) != null)
                    {
                        this.regsRead.ElementAt(idx).bits.Add(nodeList.Item(newIdx)["bit" + Convert.ToString(j)].InnerXml);
                    }
                    else
                    {
                        // When there is no bits node at position newIdx, the register gets N/A
                        // labels, which still gives CreateRegsRead nbBitsRead entries.
                        this.regsRead.ElementAt(idx).bits.Add("N/A");
                    }
                }
            }


        }

        /// <summary>
        /// Reads PRR configuration from an XML file.
        /// </summary>
        /// <param name="fileName">an XML file</param>
        public void loadRegsWrite(string fileName)
        {
            int idx = 0;

            // create an order list
            this.regsWriteOrder = new List<int>();

            // ROM configuration struct
            this.writeRegsParameters = new WriteRegsParameters();

            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNodeList nodeList;

            // ROM
            XmlNode root = xmlDoc.DocumentElement;
            nodeList = root.SelectNodes("/device/writeRegsParameters");
            idx = 0;
            // search for register parameters in the XML
            foreach (XmlNode node in nodeList)
            {
                // Same rules as the read parameters: with several nodes the last wins, and with
                // none every count stays 0.
                this.writeRegsParameters.nbRegsWrite = int.Parse(node["nbRegsWrite"].InnerXml);
                this.writeRegsParameters.nbBitsWrite = int.Parse(node["nbBitsWrite"].InnerXml);
                this.writeRegsParameters.addressShift = int.Parse(node["addressShift"].InnerXml);
                this.writeRegsParameters.addressNbBits = int.Parse(node["addressNbBits"].InnerXml);
                this.writeRegsParameters.parity = int.Parse(node["parity"].InnerXml);
                this.writeRegsParameters.parityShift = int.Parse(node["parityShift"].InnerXml);
                idx++;
            }

            // COM
            // retrieve SPI parameters
            nodeList = xmlDoc.GetElementsByTagName("SPIlength");
            // This overwrites the value set in loadRegsRead with the same first SPIlength element.
            this.COMconfig.SPIlength = int.Parse(nodeList[0].InnerXml);

            // retrieve order
            nodeList = xmlDoc.GetElementsByTagName("writeRegistersOrder");
            idx = 0;
            // search for register order in the XML
            for (int i = 0; i < nodeList.Count; i++)
            {
                // Entry k gives the list index for the k-th write register node. Every node needs
                // an entry below nbRegsWrite.
                this.regsWriteOrder.Add(Convert.ToInt16(nodeList[i].InnerXml));
            }

            // length of regRW list
            idx = 0;
            for (int i = 0; i < this.writeRegsParameters.nbRegsWrite; i++)
            {
                this.regsWrite.Add(new RegWrite());
            }

            // Write Registers

            root = xmlDoc.DocumentElement;
            nodeList = root.SelectNodes("/device/writeRegisters/register");
            idx = 0;
            // search for registers in the XML
            foreach (XmlNode node in nodeList)
            {
                int newIdx = 0;
                // Fields go to list index order[idx], as for the read registers.
                newIdx = this.regsWriteOrder.ElementAt(idx);
                this.regsWrite.ElementAt(newIdx).name = new List<string>();
                /* retrieve name */
                this.regsWrite.ElementAt(newIdx).name.Add(node["name"].InnerXml);
                /* retrieve address */
                this.regsWrite.ElementAt(newIdx).address = Convert.ToUInt32(node["address"].InnerXml);
                if (Convert.ToUInt32(node["visible"].InnerXml) == 1)
                {
                    this.regsWrite.ElementAt(newIdx).visible = true;
                }
                else
                {
                    this.regsWrite.ElementAt(newIdx).visible = false;
                }
                if (Convert.ToUInt32(node["enable"].InnerXml) == 1)
                {
                    this.regsWrite.ElementAt(newIdx).enable = true;
                }
                else
                {
                    this.regsWrite.ElementAt(newIdx).enable = false;
                }
                // secureBitsEnabled switches on the mirroring of regState bits 0 to 3 onto buttons
                // 4 to 7 in checkBoxWrite_CheckedChanged. Only the exact value 1 enables it.
                if (Convert.ToUInt32(node["secureBitsEnabled"].InnerXml) == 1)
                {
                    this.regsWrite.ElementAt(newIdx).secureBitsEnabled = true;
                }
                else
                {
                    this.regsWrite.ElementAt(newIdx).secureBitsEnabled = false;
                }
                /* retrieve special mask */
                string mask = node["specialMask"].InnerXml;
                // Same hex rule as the read mask: FF00 gives 65280, and a 0x prefix throws.
                this.regsWrite.ElementAt(newIdx).specialMask = UInt64.Parse(mask, System.Globalization.NumberStyles.HexNumber);
                idx++;
            }

            // retrieve number of registers on one page
            nodeList = xmlDoc.GetElementsByTagName("nbRegsWriteOnTabPage");
            idx = 0;
            // search for registers in the XML
            for (int i = 0; i < nodeList.Count; i++)
            {
                this.writeRegsParameters.nbRegsWriteOnTabPage = Convert.ToInt16(nodeList[i].InnerXml);
            }

            // Reversed like the read labels: with 8 bits, bits[0] comes from bit7.
            for (int j = Convert.ToInt16(this.writeRegsParameters.nbBitsWrite) - 1; j >= 0; j--)
            {
                idx = 0;

                // write in reverse order (from left to right)
                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/writeRegisters/register/bits");
                idx = 0;
                for (; idx < this.writeRegsParameters.nbRegsWrite; idx++)
                {
                    int newIdx = 0;
                    // As for the read labels, the node whose order entry is idx.
                    newIdx = this.regsWriteOrder.IndexOf(idx);

                    // need to allocate the space first
                    if (this.regsWrite.ElementAt(idx).bits == null)
                    {
                        this.regsWrite.ElementAt(idx).bits = new List<string>();
                    }

                    if (nodeList.Item(newIdx) != null)
                    {
                        this.regsWrite.ElementAt(idx).bits.Add(nodeList.Item(newIdx)["bit" + Convert.ToString(j)].InnerXml);
                    }
                    else
                    {
                        // N/A labels keep nbBitsWrite entries for CreateRegsWrite when there is no
                        // bits node at position newIdx.
                        this.regsWrite.ElementAt(idx).bits.Add("N/A");
                    }
                }
            }


        }

        /// <summary>
        /// Loads Status configuration. Note that all Status registers must have the same length.
        /// </summary>
        /// <param name="fileName">xml configuration.</param>
        public int loadStatus(string fileName)
        {
            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();
            // Returns 1 when the status section is read completely and 0 otherwise. A failure
            // part-way leaves statusParams and bits as far as they got, but with length 0.
            int statusSuccess = 0;

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNode node;
            XmlNodeList nodeList;

            // root
            XmlNode root = xmlDoc.DocumentElement;

            // initialize struct
            this.regStatus.bits = new List<string>();
            this.regStatus.name = new List<string>();
            try
            {
                nodeList = root.SelectNodes("/device/configuration/statusConfig");
                // Only the first statusConfig is used. With none, node is null and the next line
                // throws before length is set. Length then stays 0, and CreateStatus builds no
                // status buttons.
                node = nodeList.Item(0);
                this.statusParams.length = int.Parse(node["length"].InnerXml);
                this.statusParams.startShift = int.Parse(node["startShift"].InnerXml);
                this.statusParams.name = node["name"].InnerXml;
                this.statusParams.visible = int.Parse(node["visible"].InnerXml);

                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/configuration/statusConfig/bits");
                // Same reversal as the register bits: with length 8, bits[0] comes from bit7. The
                // labels always come from the first bits node.
                for (int j = Convert.ToInt16(this.statusParams.length) - 1; j >= 0; j--)
                {
                    // note, indexes for STATUS register match indexes from the XML

                    if (nodeList.Item(0) != null)
                    {
                        this.regStatus.bits.Add(nodeList.Item(0)["bit" + Convert.ToString(j)].InnerXml);
                    }
                    else
                    {
                        // N/A keeps the label list at length entries when there is no bits node.
                        this.regStatus.bits.Add("N/A");
                    }
                }

                statusSuccess = 1;

            }
            catch (SystemException)
            {
                statusSuccess = 0;
                // No status buttons are built from a section that failed part-way.
                this.statusParams.length = 0;
            }
            return statusSuccess;
        }

        /// <summary>
        /// Loads Read bits description configuration.
        /// </summary>
        /// <param name="fileName">xml pointer.</param>
        public void loadReadHelp(string fileName)
        {
            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            int idx = 0;

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNodeList nodeList;

            // root
            XmlNode root = xmlDoc.DocumentElement;

            // Reversed like the bit labels so that bitsHelp[k] lines up with buttons[k]; with 8
            // bits, bitsHelp[0] comes from bitHelp7. Register idx takes the help of the node whose
            // order entry is idx, as its name and bit labels did.
            for (int j = Convert.ToInt16(this.readRegsParameters.nbBitsRead) - 1; j >= 0; j--)
            {
                idx = 0;

                // write in reverse order (from left to right)
                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/readRegisters/register/bitHelp");
                idx = 0;
                for (; idx < this.readRegsParameters.nbRegsRead; idx++)
                {
                    // need to allocate the space first
                    if (this.regsRead.ElementAt(idx).bitsHelp == null)
                    {
                        this.regsRead.ElementAt(idx).bitsHelp = new List<string>();
                    }

                    if (nodeList.Item(this.regsReadOrder.IndexOf(idx)) != null)
                    {
                        this.regsRead.ElementAt(idx).bitsHelp.Add(nodeList.Item(this.regsReadOrder.IndexOf(idx))["bitHelp" + Convert.ToString(j)].InnerXml);
                    }
                    else
                    {
                        // Registers without a bitHelp node at this position get N/A, which keeps
                        // the hover lookup in range.
                        this.regsRead.ElementAt(idx).bitsHelp.Add("N/A");
                    }
                }
            }

            // assign description to mouse over
            idx = 0;
            // This needs the buttons from CreateRegsRead. Each call attaches another handler, so
            // it must run once per set of buttons.
            for (; idx < this.readRegsParameters.nbRegsRead; idx++)
            {
                for (int j = 0; j < this.readRegsParameters.nbBitsRead; j++)
                {
                    if (j == 0 && idx == 0)
                    {
                        this.regsRead.ElementAt(idx).buttons.ElementAt(j).MouseHover += new EventHandler(buttonsRead_MouseHover);
                    }
                    else
                    {
                        this.regsRead.ElementAt(idx).buttons.ElementAt(j).MouseHover += new EventHandler(buttonsRead_MouseHover);
                    }
                }
            }

        }

        /// <summary>
        /// Loads Write bits description configuration.
        /// </summary>
        /// <param name="fileName">xml pointer.</param>
        public void loadWriteHelp(string fileName)
        {
            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            int idx = 0;

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNodeList nodeList;

            // root
            XmlNode root = xmlDoc.DocumentElement;

            for (int j = Convert.ToInt16(this.writeRegsParameters.nbBitsWrite) - 1; j >= 0; j--)
            {
                idx = 0;

                // write in reverse order (from left to right)
                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/writeRegisters/register/bitHelp");
                idx = 0;
                for (; idx < this.writeRegsParameters.nbRegsWrite; idx++)
                {
                    // need to allocate the space first
                    if (this.regsWrite.ElementAt(idx).bitsHelp == null)
                    {
                        this.regsWrite.ElementAt(idx).bitsHelp = new List<string>();
                    }

                    if (nodeList.Item(this.regsWriteOrder.IndexOf(idx)) != null)
                    {
                        this.regsWrite.ElementAt(idx).bitsHelp.Add(nodeList.Item(this.regsWriteOrder.IndexOf(idx))["bitHelp" + Convert.ToString(j)].InnerXml);
                    }
                    else
                    {
                        this.regsWrite.ElementAt(idx).bitsHelp.Add("N/A");
                    }
                }
            }

            // assign description to mouse over
            idx = 0;
            // This needs the buttons from CreateRegsWrite. Each call attaches another handler, so
            // it must run once per set of buttons.
            for (; idx < this.writeRegsParameters.nbRegsWrite; idx++)
            {
                for (int j = 0; j < this.writeRegsParameters.nbBitsWrite; j++)
                {
                    if (j == 0 && idx == 0)
                    {
                        this.regsWrite.ElementAt(idx).buttons.ElementAt(j).MouseHover += new EventHandler(buttonsWrite_MouseHover);
                    }
                    else
                    {
                        this.regsWrite.ElementAt(idx).buttons.ElementAt(j).MouseHover += new EventHandler(buttonsWrite_MouseHover);
                    }

                }
            }
        }

        /// <summary>
        /// Assign Read Registers on designated Tab Pages.
        /// </summary>
        /// <param name="fileName">xml pointer.</param>
        public void assignReadRegisters(string fileName)
        {
            int idx = 0; // counter
            int page = 0; // page index

            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // read .XML configuration file
            xmlDoc.Load(fileName);

            // multiple registers
            // we want to pick how many are there
            System.Xml.XmlNodeList nodeList = xmlDoc.GetElementsByTagName("readRegistersOrder");

            // The loop count is the number of readRegistersOrder elements, not nbRegsRead, so each
            // element needs a matching entry in regsRead.
            for (int i = 0; i < nodeList.Count; i++)
            {
                idx = i;
                // The page is i divided by the per-page count, and the row is i minus the first
                // index on that page. With 5 per page, register 7 goes on page 1, row 2. The page
                // uses tabControlRead's count and the row uses readRegsParameters, so the two must
                // be equal to keep rows inside the page.
                page = idx / this.tabControlRead.nbRegsReadOnTabPage;
                idx++;

                // assigns CheckBoxes
                for (int j = 0; j < this.readRegsParameters.nbBitsRead; j++)
                {
                    // Column 0 holds the name label and columns 1 to nbBitsRead the bits, highest
                    // bit first. Column nbBitsRead + 1 holds the extra check box.
                    int column = j + 1;
                    int row = idx - page * this.readRegsParameters.nbRegsReadOnTabPage - 1;
                    this.tabControlRead.tabPagesRead.ElementAt(page).tableLayoutPanel.Controls.Add
(this.regsRead.ElementAt(i).buttons.ElementAt(j), column, row);
                }

                // assigns Name Labels on the left side
                this.tabControlRead.tabPagesRead.ElementAt(page).tableLayoutPanel.Controls.Add
(this.regsRead.ElementAt(i).regLabel, 0, idx - page * this.readRegsParameters.nbRegsReadOnTabPage - 1);

                // assigns Controls on the right side
                this.tabControlRead.tabPagesRead.ElementAt(page).tableLayoutPanel.Controls.Add
(this.regsRead.ElementAt(i).checkBox, this.readRegsParameters.nbBitsRead + 1, idx - page * this.readRegsParameters.nbRegsReadOnTabPage - 1);

                // regIndexList records which regsRead entries sit on this page.
                this.tabControlRead.tabPagesRead.ElementAt(page).regIndexList.Add(i);
            }
        }

        /// <summary>
        /// Assign Write Registers on designated Tab Pages.
        /// </summary>
        /// <param name="fileName">xml pointer.</param>
        public void assignWriteRegisters(string fileName)
        {
            int idx = 0; // counter
            int page = 0; // page index

            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // read .XML configuration file
            xmlDoc.Load(fileName);

            // multiple registers
            // we want to pick how many are there
            System.Xml.XmlNodeList nodeList = xmlDoc.GetElementsByTagName("writeRegistersOrder");

            for (int i = 0; i < nodeList.Count; i++)
            {
                idx = i;
                // Same page and row arithmetic as the read side, with tabControlWrite giving the
                // page size and writeRegsParameters the row.
                page = idx / this.tabControlWrite.nbRegsWriteOnTabPage;
                idx++;
                // A register with enable false gets no controls but keeps its row position and its
                // regIndexList entry, so its row stays empty.
                if (this.regsWrite.ElementAt(i).enable == true)
                {
                    // single register per TabPage
                    // assigns CheckBoxes
                    for (int j = 0; j < this.writeRegsParameters.nbBitsWrite; j++)
                    {
                        this.tabControlWrite.tabPagesWrite.ElementAt(page).tableLayoutPanel.Controls.Add
((this.regsWrite.ElementAt(i).buttons.ElementAt(j)), j + 1, idx - page * this.writeRegsParameters.nbRegsWriteOnTabPage - 1);
                    }

                    // assigns Name Labels on the left side
                    this.tabControlWrite.tabPagesWrite.ElementAt(page).tableLayoutPanel.Controls.Add
(this.regsWrite.ElementAt(i).regLabel, 0, idx - page * this.writeRegsParameters.nbRegsWriteOnTabPage - 1);

                    // assigns Controls one the right side
                    this.tabControlWrite.tabPagesWrite.ElementAt(page).tableLayoutPanel.Controls.Add
(this.regsWrite.ElementAt(i).checkBox, this.writeRegsParameters.nbBitsWrite + 1, idx - page * this.writeRegsParameters.nbRegsWriteOnTabPage - 1);
                }
                this.tabControlWrite.tabPagesWrite.ElementAt(page).regIndexList.Add(i);
            }
        }

        /// <summary>
        /// Assign Status register on the status panel.
        /// </summary>
        public void assignStatus()
        {
            // status coordinates are (C0, R0)
            // create layoutPanel, where to put:
            //		- Status must be only one row (one row)
            // add columns
            float width = 100 / (this.statusParams.length + 1);
            // The column width is computed in integer arithmetic before being stored as a float.
            // Length 8 gives 100 / 9 = 11 percent per column. Length 0 gives one 100 percent
            // column holding only the label. This panel replaces the one from the constructor.
            this.panelStatus.layoutPanel = new TableLayoutPanel();

            this.panelStatus.layoutPanel.AutoSize = true;
            this.panelStatus.layoutPanel.ColumnCount = this.statusParams.length + 1; // Make it automatic: number of columns = length of status + 1
            this.panelStatus.layoutPanel.RowCount = 1;
            this.panelStatus.layoutPanel.Dock = DockStyle.Fill;
            this.panelStatus.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            // Assign register column widths so everything is the same
            for (int i = 0; i < (this.statusParams.length + 1); i++)
            {
                this.panelStatus.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, width));
            }

            // Use this: to assign new label, get number of rows, and number of columns
            // x=0 is absolutely left
            // y=0 is absolutely from the top

            // Status Register
            this.panelStatus.layoutPanel.Controls.Add(this.regStatus.regLabel, 0, 0);

            // decorate status
            this.regStatus.name.Add(this.statusParams.name);
            // visible is only known here, after CreateStatus has set each button's Visible from
            // the default false. That is why the loop below applies it again.
            if (this.statusParams.visible == 1)
            {
                this.regStatus.visible = true;
            }
            else
            {
                this.regStatus.visible = false;
            }
            for (int j = 0; j < this.statusParams.length; j++)
            {
                // Column 0 holds the label, so bit j sits in column j + 1, highest bit first.
                this.panelStatus.layoutPanel.Controls.Add(this.regStatus.buttons.ElementAt(j), j + 1, 0);
                this.regStatus.buttons.ElementAt(j).Visible = this.regStatus.visible;
            }


        }

        /// <summary>
        /// Assign Read Registers enabled GUI Bit property.
        /// </summary>
        /// <param name="fileName">xml pointer.</param>
        public void loadReadEnabledProperty(string fileName)
        {
            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNodeList nodeList;

            // root
            XmlNode root = xmlDoc.DocumentElement;

            // Here j walks the XML bit numbers upward, and nbBitsRead - 1 - j maps each to a
            // button position. With 8 bits, bitEnabled0 sets buttons[7] and bitEnabled7 sets
            // buttons[0].
            for (int j = 0; j < Convert.ToInt16(this.readRegsParameters.nbBitsRead); j++)
            {

                // write in reverse order (from left to right)
                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/readRegisters/register/bitEnabled");

                for (int i = 0; i < this.readRegsParameters.nbRegsRead; i++)
                {

                    // There is no N/A fallback. Every read register needs a bitEnabled node in the
                    // node whose order entry is i, with all bitEnabled0 to bitEnabledN-1 children,
                    // or the null access throws. Only exactly 1 enables a bit.
                    short enabled = Convert.ToInt16(nodeList.Item(this.regsReadOrder.IndexOf(i))["bitEnabled" + Convert.ToString(j)].InnerXml);

                    if (enabled == 1)
                    {
                        this.regsRead.ElementAt(i).bitEnabled[this.readRegsParameters.nbBitsRead - 1 - j] = true; // read-write property
                        this.regsRead.ElementAt(i).buttons.ElementAt(this.readRegsParameters.nbBitsRead - 1 - j).Enabled = true; // GUI property
                    }
                    else
                    {
                        // Read-only read bits stay Enabled and are only given transparent
                        // backgrounds and gray text. The read CheckedChanged handler then leaves
                        // their colour alone.
                        this.regsRead.ElementAt(i).bitEnabled[this.readRegsParameters.nbBitsRead - 1 - j] = false; // read-only property
                        this.regsRead.ElementAt(i).buttons.ElementAt(this.readRegsParameters.nbBitsRead - 1 - j).BackColor = Color.Transparent;
                        this.regsRead.ElementAt(i).buttons.ElementAt(this.readRegsParameters.nbBitsRead - 1 - j).FlatAppearance.MouseOverBackColor = Color.Transparent;
                        this.regsRead.ElementAt(i).buttons.ElementAt(this.readRegsParameters.nbBitsRead - 1 - j).FlatAppearance.MouseDownBackColor = Color.Transparent;
                        this.regsRead.ElementAt(i).buttons.ElementAt(this.readRegsParameters.nbBitsRead - 1 - j).ForeColor = Color.Gray;
                    }
                }
            }

        }

        /// <summary>
        /// Assign Write Registers enabled GUI Bit Property.
        /// </summary>
        /// <param name="fileName">xml pointer.</param>
        public void loadWriteEnabledProperty(string fileName)
        {
            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNodeList nodeList;

            // root
            XmlNode root = xmlDoc.DocumentElement;

            // Same bit mapping as the read side: with 8 bits, bitEnabled0 sets buttons[7].
            for (int j = 0; j < Convert.ToInt16(this.writeRegsParameters.nbBitsWrite); j++)
            {

                // write in reverse order (from left to right)
                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/writeRegisters/register/bitEnabled");

                for (int i = 0; i < this.writeRegsParameters.nbRegsWrite; i++)
                {

                    // Every write register needs a complete bitEnabled node in the node whose
                    // order entry is i. There is no fallback.
                    short enabled = Convert.ToInt16(nodeList.Item(this.regsWriteOrder.IndexOf(i))["bitEnabled" + Convert.ToString(j)].InnerXml);

                    if (enabled == 1)
                    {
                        this.regsWrite.ElementAt(i).bitEnabled[this.writeRegsParameters.nbBitsWrite - 1 - j] = true; // read-write property
                        this.regsWrite.ElementAt(i).buttons.ElementAt(this.writeRegsParameters.nbBitsWrite - 1 - j).Enabled = true;
                    }
                    else
                    {
                        // Write bits marked read-only are disabled outright, whereas read-only
                        // read bits are only greyed.
                        this.regsWrite.ElementAt(i).bitEnabled[this.writeRegsParameters.nbBitsWrite - 1 - j] = false; // read-only property
                        this.regsWrite.ElementAt(i).buttons.ElementAt(this.writeRegsParameters.nbBitsWrite - 1 - j).Enabled = false;
                    }
                }
            }

        }

        /// <summary>
        /// Assign Write Registers initial GUI Bit status configuration.
        /// </summary>
        /// <param name="fileName">xml pointer.</param>
        public void loadWriteInitConfig(string fileName)
        {
            // create an XML document
            XmlDocument xmlDoc = new XmlDocument();

            // read .XML configuration file
            xmlDoc.Load(fileName);
            XmlNodeList nodeList;

            // root
            XmlNode root = xmlDoc.DocumentElement;

            // With 8 bits, bitInitConfig0 sets buttons[7]. Every write register needs a complete
            // bitInitConfig node in the node whose order entry is i.
            for (int j = 0; j < Convert.ToInt16(this.writeRegsParameters.nbBitsWrite); j++)
            {

                // write in reverse order (from left to right)
                // search for designated bit in the XML
                nodeList = root.SelectNodes("/device/writeRegisters/register/bitInitConfig");

                for (int i = 0; i < this.writeRegsParameters.nbRegsWrite; i++)
                {

                    short initConfig = Convert.ToInt16(nodeList.Item(this.regsWriteOrder.IndexOf(i))["bitInitConfig" + Convert.ToString(j)].InnerXml);

                    // Setting Checked raises checkBoxWrite_CheckedChanged only when the value
                    // changes. That handler updates regState through SetBit and may trigger the
                    // secure-bit mirroring. Bits already at their initial value are not passed to
                    // SetBit.
                    if (initConfig == 1)
                    {
                        this.regsWrite.ElementAt(i).buttons.ElementAt(this.writeRegsParameters.nbBitsWrite - 1 - j).Checked = true;
                    }
                    else
                    {
                        this.regsWrite.ElementAt(i).buttons.ElementAt(this.writeRegsParameters.nbBitsWrite - 1 - j).Checked = false;
                    }
                }
            }

        }

        /// <summary>
        /// Resize handling function.
        /// </summary>
        /// <param name="sender">Source Object.</param>
        /// <param name="e">Additional Object.</param>
        public void resize(object sender, EventArgs e)
        {
            double resizeWidth = 1, resizeHeight = 1;
            Size newWindowSize = ((Form)sender).Size;
            // The ratios are relative to the previous size, which is then overwritten, so each
            // call passes only the change since the last resize. Going from 800 to 1000 pixels
            // wide gives 1.25, and a later 1000 to 800 gives 0.8.
            resizeWidth = Convert.ToDouble(newWindowSize.Width) / Convert.ToDouble(this.formSize.Width);
            resizeHeight = Convert.ToDouble(((Form)sender).Size.Height) / Convert.ToDouble(this.formSize.Height);

            this.formSize = ((Form)sender).Size;

            this.tabControlRead.resize(resizeWidth, resizeHeight);
        }


        #endregion

    }
}
