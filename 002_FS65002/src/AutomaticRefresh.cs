/*
 * Periodically polls the read registers and mirrors their latest values into the form's check
 * boxes, using two timers. The slower timer builds one SPI command per selected read register from
 * its bit buttons, its address and an optional parity bit, then hands the batch to COMlayer.
 * COMlayer queues the register indices so that each reply can be written back to its register's
 * regState. The faster timer copies those regState values into the status and read register
 * buttons. Both timers fire on thread-pool threads, so control access goes through Invoke, and
 * mainMenu must be assigned before Start because every polling tick reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Forms;

namespace FS6500_2
{
    public class AutomaticRefresh
    {
        /// <summary>
        /// Polling timer; each tick replaces its interval with the menu's refresh period, so the
        /// 500 ms given here only sets the first tick.
        /// </summary>
        internal System.Timers.Timer timerRefresh;
        /// <summary>
        /// GUI timer; its ticks run UpdateReadGUI whatever the periodic refresh check box says.
        /// </summary>
        internal System.Timers.Timer timerRefreshGUI;

        public COMlayer comInterface;
        public Interface interf;
        public COMlayer comLayer;
        public MainMenu mainMenu;

        public AutomaticRefresh(Interface interf, COMlayer comLayer)
        {
            this.comLayer = comLayer;
            this.interf = interf;

            timerRefresh = new System.Timers.Timer(500);
            timerRefresh.Enabled = false;
            timerRefresh.Elapsed += new ElapsedEventHandler(OnTimedEvent);

            timerRefreshGUI = new System.Timers.Timer(100);
            timerRefreshGUI.Enabled = false;
            timerRefreshGUI.Elapsed += new ElapsedEventHandler(OnTimedEventGUI);
        }

        public void Start()
        {
            timerRefresh.Enabled = true;
            timerRefresh.Start();

            timerRefreshGUI.Enabled = true;
            timerRefreshGUI.Start();
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // The period is read on every tick, so a change in the menu applies from the next tick
            // on.
            timerRefresh.Interval = mainMenu.GetRefreshPeriod();

            if (mainMenu.checkBoxPeriodicRefreshState == true)
            {
                // SendReadRegs reads check box states, so it runs on the thread that owns the
                // first read register's check box; Invoke blocks this timer thread until
                // SendReadRegs returns.
                if (interf.regsRead.ElementAt(0).checkBox.InvokeRequired)
                {
                    CheckBox checkBoxInvoke = interf.regsRead.ElementAt(0).checkBox;
                    checkBoxInvoke.Invoke((MethodInvoker)delegate
                    {
                        if (mainMenu.checkBoxRefreshAllState == true)
                        {
                            SendReadRegs(true);
                        }
                        else
                        {
                            SendReadRegs(false);
                        }
                    });
                }
            }

        }

        private void OnTimedEventGUI(Object source, ElapsedEventArgs e)
        {
            UpdateReadGUI();
        }

        /// <summary>
        /// Sends, as one batch tagged 'r', a command for each read register that is ticked, and
        /// also for each visible one when sendAllVisible is true. Data bit j is set when button
        /// nbBitsRead-1-j is checked, so button 0 is the most significant bit: with 8 bits and only
        /// button 0 checked, cmd is 0x80. Address 3 with addressShift 9 adds 0x600, giving 0x680.
        /// </summary>
        public void SendReadRegs(bool sendAllVisible)
        {
            UInt64 cmd = 0;
            UInt64 bit = 0;
            UInt64 mask = 1;
            UInt64 parityBit = 0;
            int nbOfOne = 0;
            int nbOfByte = 0;

            List<UInt64> cmdList = new List<UInt64>();
            List<int> regIndList = new List<int>();

            for (int i = 0; i < interf.readRegsParameters.nbRegsRead; i++)
            {
                cmd = 0;
                bit = 0;
                mask = 1;
                parityBit = 0;
                nbOfOne = 0;
                nbOfByte = 0;
                if ((interf.regsRead.ElementAt(i).checkBox.Checked == true) || ((sendAllVisible == true) && (interf.regsRead.ElementAt(i).visible == true)))
                {
                    for (int j = 0; j < interf.readRegsParameters.nbBitsRead; j++)
                    {
                        int buttonIdx = interf.readRegsParameters.nbBitsRead - 1 - j;
                        if (interf.regsRead.ElementAt(i).buttons.ElementAt(buttonIdx).Checked == true)
                        {
                            bit = 0;
                            mask = 1;
                            bit = mask << j;
                            cmd = cmd | bit;
                            nbOfOne += 1;
                        }
                    }
                    UInt64 address = Convert.ToUInt64(interf.regsRead.ElementAt(i).address);
                    address = address << interf.readRegsParameters.addressShift;

                    cmd = cmd | address;

                    // Parity counts only the checked data bits, not the address bits; with any
                    // other parity type no bit is added.
                    parityBit = (UInt64)ComputeParity(interf.readRegsParameters.parity, nbOfOne);
                    if ((interf.readRegsParameters.parity == SPIcmdBits.ODD_PARITY) || (interf.readRegsParameters.parity == SPIcmdBits.EVEN_PARITY))
                    {
                        cmd = cmd | (parityBit << interf.readRegsParameters.parityShift);
                    }

                    cmdList.Add(cmd);
                    regIndList.Add(i);
                }
            }
            // Bytes per command come from the SPI length in bits, so 16 bits gives 2; the register
            // indices travel with the commands so that replies can be matched back.
            nbOfByte = interf.COMconfig.SPIlength / 8;
            comLayer.SendAndSynchroBuf(regIndList, cmdList, nbOfByte, 'r');
        }

        #region Send Write Regs.
        private void SendWriteRegs()
        {
        }

        #endregion
        #region Update Read/Write regs GUI
        /// <summary>
        /// Status button i shows bit length-1-i and is written only when called off the UI thread;
        /// read register button nbBitsRead-1-j shows bit j either way. Invoke runs synchronously,
        /// so the captured i and butIndex still hold this iteration's values when the delegate
        /// runs.
        /// </summary>
        public void UpdateReadGUI()
        {
            for (int i = 0; i < interf.statusParams.length; i++)
            {
                Boolean bitStatusState = false;
                bitStatusState = interf.regStatus.GetBit(interf.statusParams.length - i - 1);
                if (interf.regStatus.buttons.ElementAt(i).InvokeRequired)
                {
                    CheckBox checkBoxInvoke = interf.regStatus.buttons.ElementAt(i);
                    checkBoxInvoke.Invoke((MethodInvoker)delegate
                    {
                        interf.regStatus.buttons.ElementAt(i).Checked = bitStatusState;
                    });
                }
            }
            for (int i = 0; i < interf.readRegsParameters.nbRegsRead; i++)
            {
                for (int j = 0; j < interf.readRegsParameters.nbBitsRead; j++)
                {
                    int butIndex = interf.readRegsParameters.nbBitsRead - 1 - j;
                    Boolean bitState = interf.regsRead.ElementAt(i).GetBit(j);
                    if (interf.regsRead.ElementAt(i).buttons.ElementAt(butIndex).InvokeRequired)
                    {
                        CheckBox checkBoxInvoke = interf.regsRead.ElementAt(i).buttons.ElementAt(butIndex);
                        checkBoxInvoke.Invoke((MethodInvoker)delegate
                        {
                            interf.regsRead.ElementAt(i).buttons.ElementAt(butIndex).Checked = bitState;
                        });
                    }
                    else
                    {
                        interf.regsRead.ElementAt(i).buttons.ElementAt(butIndex).Checked = bitState;
                    }
                }
            }
        }

        private void UpdateWriteGUI()
        {
        }
        #endregion

        /// <summary>
        /// Returns the bit that makes the total count of ones odd or even: with 2 ones, odd parity
        /// gives 1 (total 3) and even parity gives 0; any other type gives 0.
        /// </summary>
        private int ComputeParity(int parityType, int nbOfOnes)
        {
            int parity = 0;
            switch (parityType)
            {
                case SPIcmdBits.ODD_PARITY:
                    if ((nbOfOnes % 2) == 0)
                    {
                        parity = 1;
                    }
                    else
                    {
                        parity = 0;
                    }
                    break;
                case SPIcmdBits.EVEN_PARITY:
                    if ((nbOfOnes % 2) == 0)
                    {
                        parity = 0;
                    }
                    else
                    {
                        parity = 1;
                    }
                    break;
            }
            return parity;
        }
    }
}
