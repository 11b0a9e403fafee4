/*
 * Builds the button row shown under a read or a write tab control and sends the registers of the
 * selected tab page on demand. The constructor that is used sets rw, and rw decides whether the
 * Send and Check All handlers work on the read tab control and registers or on the write ones.
 * Send stops the polling timer, then builds one command per ticked and visible register on the
 * current page and passes the batch to COMlayer, tagged 'r' or 'w'. Write commands also get the
 * rebuilt secure-bit byte and a parity bit computed over the whole word.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Converter;
using System.Drawing;

namespace FS6500_2
{
    public class CommonButtons
    {
        public const int REGISTER_RW_R = 0;
        public const int REGISTER_RW_W = 1;

        public TableLayoutPanel layoutPanel;

        public Button buttonSend;
        public Button buttonSaveSequence;
        public Button buttonDebug;
        public Button buttonDebugWrite;

        public CheckBox checkBoxAll;
        public Label labelCheckAll;

        /// <summary>
        /// REGISTER_RW_R or REGISTER_RW_W; only the matching tab control field is set, so the other
        /// one stays null.
        /// </summary>
        public int rw;

        public int nbRegsRead;

        COMlayer comLayer;
        TabControlRead tabControlRead;
        TabControlWrite tabControlWrite;
        public Interface interf;
        public Form formRef;

        /// <summary>
        /// Read by the read constructor to decide whether buttonDebug is created; its initialiser
        /// makes it true.
        /// </summary>
        public bool dbgRefresh = true;

        /// <summary>
        /// Read-side constructor: it stores the read tab control and builds the Send, label and
        /// Check All row.
        /// </summary>
        public CommonButtons(Form formRef, Interface interf, COMlayer comLayer, TabControlRead tabControlRead)
        {
            this.formRef = formRef;
            this.comLayer = comLayer;
            this.tabControlRead = tabControlRead;
            this.interf = interf;

            this.rw = REGISTER_RW_R;

            layoutPanel = new TableLayoutPanel();
            layoutPanel.AutoSize = true;

            // Five columns: Send spans the first three (80%), while the label and the Check All
            // box take 10% each.
            layoutPanel.ColumnCount = 5;
            layoutPanel.RowCount = 1;
            layoutPanel.Dock = DockStyle.Fill;

            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));

            // Buttons.
            buttonSend = new Button();
            buttonSend.Text = "Send";
            buttonSend.Dock = DockStyle.Fill;
            buttonSend.Click += new EventHandler(this.ButtonSend_Click);

            if (dbgRefresh == true)
            {
                buttonDebug = new Button();
                buttonDebug.Text = "Refresh GUI";
                buttonDebug.Dock = DockStyle.Fill;
                buttonDebug.Click += new EventHandler(this.ButtonDebug_Click);
            }

            buttonSaveSequence = new Button();
            buttonSaveSequence.Text = "Debug";
            buttonSaveSequence.Dock = DockStyle.Fill;
            buttonSend.Click += new EventHandler(this.ButtonSaveSequence_Click);

            // Check Boxes

            checkBoxAll = new CheckBox();
            checkBoxAll.Anchor = AnchorStyles.None;
            checkBoxAll.Dock = DockStyle.Fill;
            // Toggling this box ticks or clears every register check box on the current page.
            checkBoxAll.CheckedChanged += new EventHandler(this.checkBoxAll_CheckedChanged);

            labelCheckAll = new Label();
            labelCheckAll.Text = "Check All";
            labelCheckAll.TextAlign = ContentAlignment.MiddleCenter;
            labelCheckAll.Anchor = AnchorStyles.None;
            labelCheckAll.Dock = DockStyle.Fill;

            layoutPanel.Controls.Add(buttonSend, 0, 0);
            layoutPanel.SetColumnSpan(buttonSend, 3);
            layoutPanel.Controls.Add(labelCheckAll, 3, 0);
            layoutPanel.Controls.Add(checkBoxAll, 4, 0);
        }

        /// <summary>
        /// Builds the same row for the write registers and also creates buttonDebugWrite.
        /// </summary>
        public CommonButtons(Form formRef, Interface interf, COMlayer comLayer, TabControlWrite tabControlWrite)
        {
            this.formRef = formRef;
            this.comLayer = comLayer;
            this.tabControlWrite = tabControlWrite;
            this.interf = interf;

            this.rw = REGISTER_RW_W;

            layoutPanel = new TableLayoutPanel();
            layoutPanel.AutoSize = true;

            layoutPanel.ColumnCount = 5;
            layoutPanel.RowCount = 1;
            layoutPanel.Dock = DockStyle.Fill;

            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10f));

            // Buttons.
            buttonSend = new Button();
            buttonSend.Text = "Send";
            buttonSend.Dock = DockStyle.Fill;
            buttonSend.Click += new EventHandler(this.ButtonSend_Click);

            buttonSaveSequence = new Button();
            buttonSaveSequence.Text = "Debug";
            buttonSaveSequence.Dock = DockStyle.Fill;
            buttonSend.Click += new EventHandler(this.ButtonSaveSequence_Click);

            buttonDebugWrite = new Button();
            buttonDebugWrite.Text = "Debug";
            buttonDebugWrite.Dock = DockStyle.Fill;
            buttonDebugWrite.Click += new EventHandler(this.ButtonDebugWrite_Click);

            // Check Boxes

            checkBoxAll = new CheckBox();
            checkBoxAll.Anchor = AnchorStyles.None;
            checkBoxAll.Dock = DockStyle.Fill;
            checkBoxAll.CheckedChanged += new EventHandler(this.checkBoxAll_CheckedChanged);

            labelCheckAll = new Label();
            labelCheckAll.Text = "Check All";
            labelCheckAll.TextAlign = ContentAlignment.MiddleCenter;
            labelCheckAll.Anchor = AnchorStyles.None;
            labelCheckAll.Dock = DockStyle.Fill;           

            layoutPanel.Controls.Add(buttonSend, 0, 0);
            layoutPanel.SetColumnSpan(buttonSend, 3);
            layoutPanel.Controls.Add(labelCheckAll, 3, 0);
            layoutPanel.Controls.Add(checkBoxAll, 4, 0);
        }
        #region Event Handler
        private void ButtonSaveSequence_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Polling is stopped first and this handler does not restart it.
        /// </summary>
        private void ButtonSend_Click(object sender, EventArgs e)
        {
            UInt64 cmd = 0;
            UInt64 bit = 0;
            UInt64 mask = 1;
            UInt64 parityBit = 0;
            int nbOfOne = 0;
            int nbOfByte = 0;

            List<UInt64> cmdList = new List<UInt64>();
            List<int> regIndList = new List<int>();

            int selectedTab = 0;
            int tabRegInd = 0;
            int tabRegIndFinal = 0;           

            interf.automaticRefresh.timerRefresh.Stop(); // For not having both periodic and simple send at the same time.
            lock (comLayer.sendBufferLock)
            {
                comLayer.regSendBuffer.Clear();
            }

            if (rw == REGISTER_RW_R)
            {
                // Registers are laid out page by page, nbRegsReadOnTabPage per page, and the end
                // index is clamped because the last page may be short: with 10 per page, 25
                // registers and tab 2 selected, indices 20 to 24 are sent.
                selectedTab = tabControlRead.SelectedIndex;
                tabRegInd = selectedTab * interf.readRegsParameters.nbRegsReadOnTabPage;
                tabRegIndFinal = tabRegInd + interf.readRegsParameters.nbRegsReadOnTabPage;

                if (tabRegIndFinal > interf.readRegsParameters.nbRegsRead)
                {
                    tabRegIndFinal = interf.readRegsParameters.nbRegsRead;
                }

                // Only registers that are both ticked and visible on this page are sent; the
                // periodic path can also send unticked visible registers.
                for (int i = tabRegInd; i < tabRegIndFinal; i++)
                {
                    cmd = 0;
                    bit = 0;
                    mask = 1;
                    parityBit = 0;
                    nbOfOne = 0;
                    nbOfByte = 0;
                    // Read commands carry only the shifted address and the register's specialMask,
                    // with no data bits and no parity.
                    if ((interf.regsRead.ElementAt(i).checkBox.Checked == true) && (interf.regsRead.ElementAt(i).visible == true))
                    {
                        UInt64 address = Convert.ToUInt64(interf.regsRead.ElementAt(i).address);
                        address = address << interf.readRegsParameters.addressShift;
                        cmd = cmd | address;
                        cmd = cmd | interf.regsRead.ElementAt(i).specialMask;

                        cmdList.Add(cmd);
                        regIndList.Add(i);
                    }
                }
                nbOfByte = interf.COMconfig.SPIlength / 8;
                comLayer.SendAndSynchroBuf(regIndList, cmdList, nbOfByte, 'r');

            }
            else
            {
                // Write registers use their own per-page count and total, clamped in the same way.
                selectedTab = tabControlWrite.SelectedIndex;
                tabRegInd = selectedTab * interf.writeRegsParameters.nbRegsWriteOnTabPage;
                tabRegIndFinal = tabRegInd + interf.writeRegsParameters.nbRegsWriteOnTabPage;

                if (tabRegIndFinal > interf.writeRegsParameters.nbRegsWrite)
                {
                    tabRegIndFinal = interf.writeRegsParameters.nbRegsWrite;
                }

                for (int i = tabRegInd; i < tabRegIndFinal; i++)
                {
                    cmd = 0;
                    bit = 0;
                    mask = 1;
                    parityBit = 0;
                    nbOfOne = 0;
                    nbOfByte = 0;
                    if ((interf.regsWrite.ElementAt(i).checkBox.Checked == true) && (interf.regsWrite.ElementAt(i).visible == true))
                    {
                        // Data bit j comes from button nbBitsWrite-1-j, so the first button is the
                        // most significant bit, as in the periodic read path.
                        for (int j = 0; j < interf.writeRegsParameters.nbBitsWrite; j++)
                        {

                            int buttonIdx = interf.writeRegsParameters.nbBitsWrite - 1 - j;
                            if (interf.regsWrite.ElementAt(i).buttons.ElementAt(buttonIdx).Checked == true)
                            {
                                bit = 0;
                                mask = 1;
                                bit = mask << j;
                                cmd = cmd | bit;
                                nbOfOne += 1;
                            }
                        }
                        // The address and specialMask are ORed after the data bits, so a data bit
                        // that overlaps them stays set.
                        UInt64 address = Convert.ToUInt64(interf.regsWrite.ElementAt(i).address);
                        address = address << interf.writeRegsParameters.addressShift;
                        cmd = cmd | address;
                        cmd = cmd | interf.regsWrite.ElementAt(i).specialMask;

                        // Rebuilds the low byte from its top four bits: bits 7 to 4 are kept, bit
                        // 3 is the inverse of bit 5, bit 2 the inverse of bit 4, bit 1 copies bit
                        // 7 and bit 0 copies bit 6. A low byte of 0b10100000 becomes 0b10100110.
                        if (interf.regsWrite.ElementAt(i).secureBitsEnabled == true)
                        {
                            UInt64 regLowByte = (cmd & 0b00000000000000000000000010000000) >> 7;
                            UInt64 regLowByteWp0 = (cmd & 0b00000000000000000000000001000000) >> 6;
                            UInt64 regLowByteWp1 = (cmd & 0b00000000000000000000000000100000) >> 5;
                            UInt64 regLowByteWp2 = (cmd & 0b00000000000000000000000000010000) >> 4;
                            UInt64 regLowByteWp1Not = 0;
                            if (regLowByteWp1 == 1)
                            {
                                regLowByteWp1Not = 0;
                            }
                            else
                            {
                                regLowByteWp1Not = 1;
                            }
                            UInt64 regLowByteWp2Not = 0;
                            if (regLowByteWp2 == 1)
                            {
                                regLowByteWp2Not = 0;
                            }
                            else
                            {
                                regLowByteWp2Not = 1;
                            }
                            UInt64 regBankSwitch = regLowByte;
                            UInt64 regBankSwitchNot = regLowByteWp0; // Not differents value as not, not as not...

                            UInt64 maskToApply = (regLowByte << 7) | (regLowByteWp0 << 6) | (regLowByteWp1 << 5) | (regLowByteWp2 << 4) |
                                (regLowByteWp1Not << 3) | (regLowByteWp2Not << 2) | (regBankSwitch << 1) | (regBankSwitchNot);

                            // The 32-bit mask keeps bits 8 to 31 of cmd and clears the low byte
                            // and every bit above 31 before the rebuilt byte is ORed in.
                            cmd = (cmd & 0b11111111111111111111111100000000) | maskToApply;
                        }

                        // Parity covers the whole word, address and secure bits included, and is
                        // computed before the parity bit itself is ORed in.
                        parityBit = ComputeParity(cmd, interf.writeRegsParameters.parity);

                        // Only odd or even parity adds the bit, at parityShift; with any other
                        // type the command is sent without it.
                        if ((interf.writeRegsParameters.parity == SPIcmdBits.ODD_PARITY) || (interf.writeRegsParameters.parity == SPIcmdBits.EVEN_PARITY))
                        {
                            cmd = cmd | (parityBit << interf.writeRegsParameters.parityShift);
                        }
                        cmdList.Add(cmd);
                        regIndList.Add(i);
                    }
                }
                // Bytes per command follow the SPI length in bits, as in the read path.
                nbOfByte = interf.COMconfig.SPIlength / 8;
                comLayer.SendAndSynchroBuf(regIndList, cmdList, nbOfByte, 'w');
            }
        }

        /// <summary>
        /// Runs UpdateReadGUI on the UI thread, where its status loop writes nothing, so only the
        /// read register buttons are refreshed.
        /// </summary>
        private void ButtonDebug_Click(object sender, EventArgs e)
        {
            interf.automaticRefresh.UpdateReadGUI();
        }

        /// <summary>
        /// Sends three fixed commands of two bytes each, paired by position with register indices
        /// 6, 37 and 40; because they are tagged 'w', their replies only remove queue entries.
        /// </summary>
        private void ButtonDebugWrite_Click(object sender, EventArgs e)
        {
            List<UInt64> cmdList = new List<UInt64>();
            List<int> regIndList = new List<int>();

            cmdList.Add(0b1101111110000000);
            cmdList.Add(0b0101101000000000);
            cmdList.Add(0b0101111001001000);
            regIndList.Add(6);
            regIndList.Add(37);
            regIndList.Add(40);
            comLayer.SendAndSynchroBuf(regIndList, cmdList, 2, 'w');
        }
        
        #endregion

        #region Parity
        /// <summary>
        /// Counts the set bits across all 64 bits of cmd and takes the type from
        /// writeRegsParameters.parity. Even parity returns 1 when the count is odd, and any other
        /// type is handled as odd parity, returning 1 when the count is even. For example, 5 ones
        /// with even parity gives 1, making 6.
        /// </summary>
        private UInt64 ComputeParity(UInt64 cmd, int parityType)
        {
            UInt64 parity = 0;
            UInt64 bit = 0;
            UInt64 mask = 1;
            int nbOfOne = 0;

            for (int i = 0; i < 8*sizeof(UInt64); i++)
            {
                bit = (cmd >> i) & mask;

                if (bit == 1)
                {
                    nbOfOne++;
                }
            }

            if (interf.writeRegsParameters.parity == SPIcmdBits.EVEN_PARITY)
            {
                if ((nbOfOne % 2) == 0)
                {
                    parity = 0;
                }
                else
                {
                    parity = 1;
                }
            }
            else
            {
                if ((nbOfOne % 2) == 0)
                {
                    parity = 1;
                }
                else
                {
                    parity = 0;
                }
            }

            return parity;
        }
        #endregion
        #region Check All
        /// <summary>
        /// Ticks or clears every register check box on the selected page. The page's register count
        /// comes from its regIndexList, and row i of page p is register i + p * registers-per-page,
        /// the same layout Send uses; with 10 per page, row 3 of page 1 is register 13.
        /// </summary>
        private void checkBoxAll_CheckedChanged(object sender, EventArgs e)
        {
            int selectedTab;
            int nbRegsOnPage;
            int tabRegInd;

            if (rw == REGISTER_RW_R)
            {
                selectedTab = tabControlRead.SelectedIndex;
                nbRegsOnPage = tabControlRead.tabPagesRead.ElementAt(selectedTab).regIndexList.Count;
                tabRegInd = 0;

                if (checkBoxAll.Checked == true)
                {
                    for (int i = 0; i < nbRegsOnPage; i++)
                    {
                        tabRegInd = i + (selectedTab * tabControlRead.nbRegsReadOnTabPage);
                        interf.regsRead.ElementAt(tabRegInd).checkBox.Checked = true;
                    }
                }
                else
                {
                    for (int i = 0; i < nbRegsOnPage; i++)
                    {
                        tabRegInd = i + (selectedTab * tabControlRead.nbRegsReadOnTabPage);
                        interf.regsRead.ElementAt(tabRegInd).checkBox.Checked = false;
                    }
                }
            }
            else
            {
                selectedTab = tabControlWrite.SelectedIndex;
                nbRegsOnPage = tabControlWrite.tabPagesWrite.ElementAt(selectedTab).regIndexList.Count;
                tabRegInd = 0;

                if (checkBoxAll.Checked == true)
                {
                    for (int i = 0; i < nbRegsOnPage; i++)
                    {
                        tabRegInd = i + (selectedTab * tabControlWrite.nbRegsWriteOnTabPage);
                        interf.regsWrite.ElementAt(tabRegInd).checkBox.Checked = true;
                    }
                }
                else
                {
                    for (int i = 0; i < nbRegsOnPage; i++)
                    {
                        tabRegInd = i + (selectedTab * tabControlWrite.nbRegsWriteOnTabPage);
                        interf.regsWrite.ElementAt(tabRegInd).checkBox.Checked = false;
                    }
                }
            }

        }
        #endregion
    }
}
