/*
 * Manages the serial link to a USB converter board. It finds the board's COM port by matching a
 * VID/PID pattern in the Windows registry and opens it. It then pushes the current SPI, UART, GPIO
 * and analog settings as six-byte frames and parses what comes back. ConnectToDevice opens the
 * port and then blocks in SendCurrentConfigToConverter, while DataReceivedHandler runs on the
 * serial event thread and hands checked frames to ProcessMessage, whose setting echoes move
 * conStatus through the loading states that the sender's wait loops poll. Once conStatus is the
 * connected state, bytes that carry no handled frame are shown as SPI or UART data and raised
 * through ConverterReceived. A debug window can send hand-built frames and list received ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO.Ports;
using Microsoft.Win32;



namespace Converter
{
    /// <summary>
    /// One instance owns the port, the receive buffer and the board-echoed settings. The tab page
    /// fields and config must be assigned before SendCurrentConfigToConverter runs or a frame
    /// reaches ProcessMessage, because both dereference them directly.
    /// </summary>
    public class COM
    {
        // Private members

        // COM port parameters
        const String COM_VID = "2504";
        /// <summary>
        /// Both values are inserted into the registry key pattern in ComPortNames, so they must be
        /// written exactly as they appear in the device's key name; letter case is ignored there.
        /// </summary>
        const String COM_PID = "0300";
        /// <summary>
        /// These port settings are used only by CreatePort when it builds the SerialPort, and the
        /// board side has to use the same rate, parity, data bits and stop bits.
        /// </summary>
        const int COM_BAUD_RATE = 921600;
        const Parity COM_PARITY = Parity.Odd;
        const int COM_DATA_BITS = 8;
        const StopBits COM_STOP_BITS = StopBits.Two;

        // COM Protocol
        const byte COM_CONFIG_MSG_ID = 1;

        const bool dbg = false;
        const bool dbgCOM = false;
        const bool dbgOut = false;
        /// <summary>
        /// Interface number the board last echoed in an ID 1 frame; ProcessMessage compares it with
        /// config.activeInterface to decide whether the link is confirmed.
        /// </summary>
        private byte currConfMCU;
        internal int length;//length of the data to be sent or displayed 

        // Public members 
        internal bool connected = false;
        /// <summary>
        /// State shared by the sending thread's wait loops in SendCurrentConfigToConverter and by
        /// ProcessMessage on the receive thread; its values come from DefaultConfig, and only the
        /// connected value opens the data path in DataReceivedHandler.
        /// </summary>
        internal int conStatus;
        internal string firmwareVersion;
        internal string portName;
        /// <summary>
        /// Created once in the constructor and reused by every refresh and by each port dialog, so
        /// its items are whatever the last RefreshListOfDevices call left.
        /// </summary>
        ComboBox listPorts;
        Form formRef;
        internal SerialPort serPort;

        // UI elements
        Form winConfigPort;
        Label labelConfigPort;
        Button buttonSetPort;
        Button buttonRefreshPorts;

        Form winDebug;
        TextBox textBoxDebug;
        Button buttonSend;
        Label labelID, labelByte0, labelByte1, labelByte2, labelByte3, labelCHSUM;
        ComboBox comboID, comboByte0, comboByte1, comboByte2, comboByte3, comboCHSUM;
        TableLayoutPanel layoutPanelDebug;

        // Rx Protocol
        internal int dataRxCounter = 0;
        /// <summary>
        /// Carries bytes from one receive event to the next so that a frame split across two reads
        /// can be completed; DataReceivedHandler removes the consumed prefix at the end of each
        /// call.
        /// </summary>
        internal List<byte> dataRxBuffer;

        // Objects from other classes that are used for debugging
        internal TabPageSPI tabPageSPI;
        internal TabPageUART tabPageUART;
        internal TabPageIOs tabPageIOs;
        internal TabPageSequence tabPageSeq;
        internal DefaultConfig config;

        // Structure with all MCU/Converter configurations
        internal SPIconfMCU SPIconfigMCU;
        internal UARTconfMCU UARTconfigMCU;
        internal GPIOconfMCU GPIOconfigMCU;
        /// <summary>
        /// Filled by ProcessMessage from frames 70 to 79; for 70 to 77 each value is the voltage
        /// times that channel's ratio from the default analog config.
        /// </summary>
        internal ADCinputsMCU ADCinMCU;

        /// <summary>
        /// Taken around the two conStatus writes in ProcessMessage that release the configuration
        /// wait loops.
        /// </summary>
        internal object threadLock = new object();
        internal object threadLock2 = new object();


        /// <summary>
        /// Sets only the config, the owner form and the port list; tab pages and the port are
        /// assigned or created later.
        /// </summary>
        internal COM(DefaultConfig config,Form formRef)
        {
            this.formRef = formRef;
            this.config = config;

            // Data Rx Protocol
            dataRxCounter = 0;
            dataRxBuffer = new List<byte>();

            // List of all converters connected
            portName = "none";
            listPorts = new ComboBox();
            listPorts.Dock = DockStyle.Left;
        }

        /// <summary>
        /// Keeps only ports reported both by the registry match in ComPortNames and by
        /// SerialPort.GetPortNames, in GetPortNames order. Example: the registry names COM3 and
        /// COM7 and the system lists COM1 and COM7, so only COM7 is added and 1 is returned.
        /// </summary>
        internal int RefreshListOfDevices()
        {
            int nbFound = 0;

            List<string> listOfPorts = ComPortNames(COM_VID, COM_PID);
            string[] portnames = SerialPort.GetPortNames();

            listPorts.Items.Clear();

            foreach (string port in portnames)
            {
                if (listOfPorts.Contains(port))
                {
                    listPorts.Items.AddRange(new object[] { port });
                    nbFound++;
                }
            }
            return nbFound;
        }

        // Function use to initialize the COM port and send the config message to MCU
        internal int ConnectToDevice()
        {
            // When a port is already open or no board is found, nothing is sent and the previous
            // conStatus is returned unchanged.
            int nbFound = RefreshListOfDevices();

            if (connected == false && nbFound > 0) // serial port is not open
            {
                
                // The port is opened directly only with exactly one match; CreatePort sets
                // connected, so later calls skip this whole block.
                if (nbFound == 1) // only one converter found
                {
                    portName = listPorts.Items[0].ToString();
                    CreatePort();
                    // This state marks that configuration has been sent and the board's replies
                    // are awaited; ProcessMessage moves it on through the UART and IO loading
                    // states to connected.
                    conStatus = DefaultConfig.COM_CON_STATUS_LOADING_CONFIG_0;

                    // The first frame's ID is the active interface number itself and its data
                    // bytes are fixed; an interface value outside 1 to 4 sends nothing here.
                    // ProcessMessage reads only a reply with ID 1 as the interface confirmation,
                    // taking byte0 as the board's interface.
                    switch (config.activeInterface)
                    {
                        case 1: SendConfigMessage(COM_CONFIG_MSG_ID, 1, 2, 3, 4); break;//SPI msg config, bytes are not valid, except ID for this first message
                        case 2: SendConfigMessage(2, 10, 20, 30, 40); break;//UART msg config, bytes are not valid, except ID for this first message
                        case 3: SendConfigMessage(3, 2, 4, 6, 8); break;//IIC msg config, bytes are not valid, except ID for this first message
                        case 4: SendConfigMessage(4, 20, 40, 60, 80); break;//QUAD config
                    }
                    // This blocks the calling thread for at least 40 ms per frame plus up to 1 s
                    // of waiting, since every SendConfigMessage sleeps after writing.
                    SendCurrentConfigToConverter(); // Send all messages
                }
                else // Multiple converters found, please choose one
                {
                    // Maybe it will be the case with USB with full speed that more converters are detected
                    MessageBox.Show("More devices with the same PID/VID detected." + Environment.NewLine + "Please select only one device from the list!");
                    // ShowDialog blocks until the window closes. On this path buttonSetPort_Click
                    // opens the chosen port and sets connected, but no configuration is sent, and
                    // conStatus becomes the selecting state only after the dialog returns.
                    ChoosePortFromList();
                    conStatus = DefaultConfig.COM_CON_STATUS_SELECTING_PORT;
                }
            }
            return conStatus;
        }

        internal void SendCurrentConfigToConverter()
        {
            // One counter serves both wait loops below, so together they wait at most
            // CONFIG_LOADING_SECURE_COUNTER sleeps of TIMER_SLEEP_DURING_INIT_CONFIG. When the
            // count runs out the method goes on and sends ID 100 whatever conStatus is.
            int timeout = 0;
            ///////////////////////////SEND MESSAGES TO MCU//////////////

            SendConfigMessage(10, 0, 0, 0, 0);

            /////////// SPI Config //////////////
            SendConfigMessage(20, Convert.ToByte(config.currentConfigSPI.CPOL), 0, 0, 0);
            // Each setting travels in byte0 of its own ID. Convert.ToByte throws OverflowException
            // for a value outside 0 to 255, which stops the sequence part way with the earlier
            // frames already sent.
            SendConfigMessage(21, Convert.ToByte(config.currentConfigSPI.CPHA), 0, 0, 0);
            SendConfigMessage(22, Convert.ToByte(config.currentConfigSPI.length), 0, 0, 0);
            SendConfigMessage(23, Convert.ToByte(config.currentConfigSPI.startBit), 0, 0, 0);
            SendConfigMessage(24, Convert.ToByte(config.currentConfigSPI.speed), 0, 0, 0);

            /////////// UART Config //////////////
            SendConfigMessage(30, Convert.ToByte(config.currentConfigUART.parity), 0, 0, 0);
            SendConfigMessage(31, Convert.ToByte(config.currentConfigUART.handshake), 0, 0, 0);
            SendConfigMessage(32, Convert.ToByte(config.currentConfigUART.length), 0, 0, 0);
            SendConfigMessage(33, Convert.ToByte(config.currentConfigUART.stopBits), 0, 0, 0);
            // The UART speed goes out as the four prepared speedBytes in field order, while
            // ProcessMessage compares only the echo's byte0 with the speed field.
            SendConfigMessage(34, config.currentConfigUART.speedBytes.byte0, config.currentConfigUART.speedBytes.byte1, config.currentConfigUART.speedBytes.byte2, config.currentConfigUART.speedBytes.byte3);
            SendConfigMessage(35, Convert.ToByte(config.currentConfigUART.startBit), 0, 0, 0);

            /////////// GPIO Config //////////////
            SendConfigMessage(40, 0, Convert.ToByte(config.currentConfigGPIOs.GPIO_0_DIR), 0, 0);
            // ID 40 frames carry the pin index 0 to 8 in byte0 and the direction in byte1, and ID
            // 41 frames carry pin index and state the same way. ProcessMessage reads an ID 40
            // reply with the direction in byte1 and the state in byte2.
            SendConfigMessage(40, 1, Convert.ToByte(config.currentConfigGPIOs.GPIO_1_DIR), 0, 0);
            SendConfigMessage(40, 2, Convert.ToByte(config.currentConfigGPIOs.GPIO_2_DIR), 0, 0);
            SendConfigMessage(40, 3, Convert.ToByte(config.currentConfigGPIOs.GPIO_3_DIR), 0, 0);
            SendConfigMessage(40, 4, Convert.ToByte(config.currentConfigGPIOs.GPIO_4_DIR), 0, 0);
            SendConfigMessage(40, 5, Convert.ToByte(config.currentConfigGPIOs.GPIO_5_DIR), 0, 0);
            SendConfigMessage(40, 6, Convert.ToByte(config.currentConfigGPIOs.GPIO_6_DIR), 0, 0);
            SendConfigMessage(40, 7, Convert.ToByte(config.currentConfigGPIOs.GPIO_7_DIR), 0, 0);
            SendConfigMessage(40, 8, Convert.ToByte(config.currentConfigGPIOs.GPIO_8_DIR), 0, 0);
            SendConfigMessage(41, 0, Convert.ToByte(config.currentConfigGPIOs.GPIO_0_STATE), 0, 0);
            SendConfigMessage(41, 1, Convert.ToByte(config.currentConfigGPIOs.GPIO_1_STATE), 0, 0);
            SendConfigMessage(41, 2, Convert.ToByte(config.currentConfigGPIOs.GPIO_2_STATE), 0, 0);
            SendConfigMessage(41, 3, Convert.ToByte(config.currentConfigGPIOs.GPIO_3_STATE), 0, 0);
            SendConfigMessage(41, 4, Convert.ToByte(config.currentConfigGPIOs.GPIO_4_STATE), 0, 0);
            SendConfigMessage(41, 5, Convert.ToByte(config.currentConfigGPIOs.GPIO_5_STATE), 0, 0);
            SendConfigMessage(41, 6, Convert.ToByte(config.currentConfigGPIOs.GPIO_6_STATE), 0, 0);
            SendConfigMessage(41, 7, Convert.ToByte(config.currentConfigGPIOs.GPIO_7_STATE), 0, 0);
            SendConfigMessage(41, 8, Convert.ToByte(config.currentConfigGPIOs.GPIO_8_STATE), 0, 0);


            /////////// ANOUT Config //////////////
            SendInt(60, Convert.ToUInt16(tabPageIOs.groupBoxAnOUT.sliders.ElementAt(0).Value));
            // Slider values go out through SendInt, most significant byte first, so 1000 becomes
            // the bytes 0, 0, 3, 232. Convert.ToUInt16 throws for a value below 0 or above 65535,
            // and ElementAt needs at least four sliders.
            SendInt(61, Convert.ToUInt16(tabPageIOs.groupBoxAnOUT.sliders.ElementAt(1).Value));
            SendInt(62, Convert.ToUInt16(tabPageIOs.groupBoxAnOUT.sliders.ElementAt(2).Value));
            SendInt(63, Convert.ToUInt16(tabPageIOs.groupBoxAnOUT.sliders.ElementAt(3).Value));

            /////////// ANIN Config //////////////
            SendConfigMessage(80, Convert.ToByte(tabPageIOs.groupBoxConfig.comboRefreshPeriodAnalog.SelectedIndex), 0, 0, 0);
            // The selected index of each refresh-period combo is sent, not its text; with nothing
            // selected the index is -1 and Convert.ToByte throws OverflowException.
            SendConfigMessage(81, Convert.ToByte(tabPageIOs.groupBoxConfig.comboRefreshPeriodDigital.SelectedIndex), 0, 0, 0);

            // Tx data
            
            SendConfigMessage(101, 0, 0, 0, 0);
            // Polls until an ID 24 reply with the expected speed moves conStatus out of the SPI
            // loading state. A mismatched interface reply leaves conStatus unchanged, so in that
            // case only the speed echo or the timeout ends this loop.
            while (conStatus == DefaultConfig.COM_CON_STATUS_LOADING_CONFIG_0 && timeout < DefaultConfig.CONFIG_LOADING_SECURE_COUNTER)
            {
                timeout++;
                Thread.Sleep(DefaultConfig.TIMER_SLEEP_DURING_INIT_CONFIG);
            }

            // Rx data
            SendConfigMessage(102, 0, 0, 0, 0);
            // This second loop only waits if the first ended in the UART loading state; otherwise
            // its condition is already false.
            while (conStatus == DefaultConfig.COM_CON_STATUS_LOADING_CONFIG_1 && timeout < DefaultConfig.CONFIG_LOADING_SECURE_COUNTER)
            {
                timeout++;
                Thread.Sleep(DefaultConfig.TIMER_SLEEP_DURING_INIT_CONFIG);
            }

            SendConfigMessage(100, 0, 0, 0, 0);
        }


        /// <summary>
        /// Walks HKLM\SYSTEM\CurrentControlSet\Enum three levels down (bus key, device key,
        /// instance key) and collects each instance's Device Parameters\PortName value. The pattern
        /// is anchored at the start and its dot matches any one character, so a key like
        /// VID_xxxx&amp;PID_yyyy&amp;MI_00 also matches.
        /// </summary>
        List<string> ComPortNames(String VID, String PID)
        {
            String pattern = String.Format("^VID_{0}.PID_{1}", VID, PID);
            Regex _rx = new Regex(pattern, RegexOptions.IgnoreCase);
            List<string> comports = new List<String>();
            RegistryKey rk1 = Registry.LocalMachine;
            RegistryKey rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum");

            foreach (String s3 in rk2.GetSubKeyNames())
            {
                RegistryKey rk3 = rk2.OpenSubKey(s3);
                foreach (String s in rk3.GetSubKeyNames())
                {
                    if (_rx.Match(s).Success)
                    {
                        RegistryKey rk4 = rk3.OpenSubKey(s);
                        foreach (String s2 in rk4.GetSubKeyNames())
                        {
                            RegistryKey rk5 = rk4.OpenSubKey(s2);
                            RegistryKey rk6 = rk5.OpenSubKey("Device Parameters");
                            // Instances without a Device Parameters key are skipped. The list can
                            // name ports that GetPortNames does not report now, which is why
                            // RefreshListOfDevices intersects the two.
                            if (rk6 != null)
                                comports.Add((string)rk6.GetValue("PortName"));
                        }
                    }
                }
            }
            return comports;
        }


        private void buttonRefreshPorts_Click(object sender, EventArgs e)
        {
            RefreshListOfDevices();
        }

        /// <summary>
        /// Each call builds a new modal window but moves the shared listPorts combo into it.
        /// Controls added later are docked first, so the label takes the top, the port list and
        /// then the refresh button take the left, and the set button fills the rest.
        /// </summary>
        internal void ChoosePortFromList()
        {
            winConfigPort = new Form();
            labelConfigPort = new Label();
            buttonSetPort = new Button();
            buttonRefreshPorts = new Button();

            // ConfigPort
            winConfigPort.Text = "Converter";

            // LabelConfigPort
            labelConfigPort.Text = "Select Port";
            labelConfigPort.Dock = DockStyle.Top;

            // buttonSetPort
            buttonSetPort.Text = "Choose Port";
            buttonSetPort.Dock = DockStyle.Fill;
            buttonSetPort.Click += new EventHandler(buttonSetPort_Click);

            buttonRefreshPorts.Text = "Refresh";
            buttonRefreshPorts.Dock = DockStyle.Left;
            buttonRefreshPorts.Click += new EventHandler(buttonRefreshPorts_Click);

            //////////
            winConfigPort.Controls.Add(buttonSetPort);
            winConfigPort.Controls.Add(buttonRefreshPorts);
            winConfigPort.Controls.Add(listPorts);
            winConfigPort.Controls.Add(labelConfigPort);

            winConfigPort.ShowDialog();
        }


        /// <summary>
        /// The selected text is saved first because RefreshListOfDevices clears the items and the
        /// selection, and FindStringExact from -1 searches the whole list. Example: COM5 was
        /// selected but unplugged meanwhile, so the search gives -1, a message is shown and the
        /// window stays open.
        /// </summary>
        private void buttonSetPort_Click(object sender, EventArgs e)
        {
            if (listPorts.SelectedItem != null)
            {
                string temp = listPorts.SelectedItem.ToString();
                RefreshListOfDevices(); // it is required to avoid the condition that the selected item was removed and the combo box has only 1 item
                int index = listPorts.FindStringExact(temp, -1);
                if (index != -1)
                {
                    portName = temp;
                    CreatePort();
                    connected = true;
                    winConfigPort.Close();
                }
                else //the converter device was unplugged before completing the connection
                {
                    MessageBox.Show("Port is not available anymore, please a another one.");
                }
            }
            else
                MessageBox.Show("Please Select One Port");
        }

        /*----------Window UART Receive Message---------*/

        internal void SetReceivedTextUART(long rxWord)
        {
            // The word is passed on only through this branch, which blocks the caller until the UI
            // thread has run the tab's SetReceivedText.
            if (tabPageUART.groupBoxReceived.textBox.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(tabPageUART.SetReceivedText);
                tabPageUART.groupBoxReceived.textBox.Invoke(d, new object[] { rxWord });
            }
        }

        /*----------Window SPI Receive Message---------*/

        internal void SetReceivedTextSPI(long rxWord)
        {
            // Same marshalling as the UART version, into the SPI tab's SetReceivedText.
            if (tabPageSPI.groupBoxReceived.textBox.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(tabPageSPI.SetReceivedText);
                tabPageSPI.groupBoxReceived.textBox.Invoke(d, new object[] { rxWord });
            }
        }

        /// <summary>
        /// Example: id 20 with bytes 1, 0, 0, 0 sums to 21, so chsum must be 21; id 200 with byte0
        /// 100 sums to 300, which the mask below turns into 44.
        /// </summary>
        internal bool CheckFrame(message msg)
        {
            byte checkSum = 0;
            int sum = 0;

            sum = msg.id + msg.byte0 + msg.byte1 + msg.byte2 + msg.byte3;
            // 8 LSBs of sum are only kept, faster than %256
            sum = sum & 255;

            // After the mask the sum lies in 0 to 255, so this conversion cannot throw.
            checkSum = Convert.ToByte(sum);

            if (checkSum == msg.chsum)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads every byte waiting in the driver, appends it to dataRxBuffer and parses whole
        /// six-byte frames. In the connected state it may then treat the bytes as interface data,
        /// and it ends by removing the consumed prefix. The parameter e is never read, which lets
        /// the Mono polling thread pass null.
        /// </summary>
        internal void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort sp = (SerialPort)sender;
            int bytesToRead = sp.BytesToRead;
            byte[] newBytes = new byte[bytesToRead];
            sp.Read(newBytes, 0, bytesToRead);
            message msgRx;
            int nbOfValidMsg = 0;
            bool msgProcessed = false;


            /*--------CONFIGURATION--------*/

            // Bytes kept from the last read wait for the rest of their frame; if they and the new
            // bytes begin no valid frame, they are dropped and the new bytes are parsed alone.
            int kept = dataRxBuffer.Count;
            foreach (var newByte in newBytes)
            {
                dataRxBuffer.Add(newByte);
            }
            // Example: 4 kept bytes and 8 new ones make 12. If bytes 0 to 5 fail the check, the 4
            // kept bytes go, the remaining 8 new bytes yield one frame, and 2 bytes are held over.
            if (kept > 0 && dataRxBuffer.Count >= 6 && !CheckFrame(new message { id = dataRxBuffer[0], byte0 = dataRxBuffer[1], byte1 = dataRxBuffer[2], byte2 = dataRxBuffer[3], byte3 = dataRxBuffer[4], chsum = dataRxBuffer[5] }))
            {
                dataRxBuffer.RemoveRange(0, kept);
            }


            if (dataRxBuffer.Count >= 6) // 1 frame message received, after every 6 bytes received there will be an "if" that will check the bytes form the buffer and process them
            {

                // Integer division, so a trailing partial frame (e.g. 8 bytes gives 1 frame, 2
                // bytes left) is not parsed here; it waits in the buffer for the rest of its bytes.
                nbOfValidMsg = (dataRxBuffer.Count / 6);

                // Frames are taken at fixed offsets 0, 6, 12 and so on. A slot whose checksum
                // fails is skipped but still counted, so it is removed with the others, and
                // msgProcessed ends up holding only the result of the last valid frame.
                for(int ii=0; ii < nbOfValidMsg; ii++)
                    {

                    msgRx.id = dataRxBuffer.ElementAt(ii * 6 + 0);
                    msgRx.byte0 = dataRxBuffer.ElementAt(ii * 6 + 1);
                    msgRx.byte1 = dataRxBuffer.ElementAt(ii * 6 + 2);
                    msgRx.byte2 = dataRxBuffer.ElementAt(ii * 6 + 3);
                    msgRx.byte3 = dataRxBuffer.ElementAt(ii * 6 + 4);
                    msgRx.chsum = dataRxBuffer.ElementAt(ii * 6 + 5);

                    // Check the checksum
                    if (CheckFrame(msgRx))
                    {
                        // The six bytes are packed into one long, id in bits 40 to 47 down to
                        // chsum in bits 0 to 7, for SetReceivedTextDebugTextBox to unpack; this
                        // happens only while the debug window exists.
                        if (winDebug != null && !winDebug.IsDisposed)
                            SetReceivedTextDebug(((long)msgRx.id << 40) | ((long)msgRx.byte0 << 32) | ((long)msgRx.byte1 << 24) | ((long)msgRx.byte2 << 16) | ((long)msgRx.byte3 << 8) | msgRx.chsum);
                        msgProcessed = ProcessMessage(msgRx);
                    }
                }
            }

            // Parsed frames leave the buffer and a cut frame after them stays for the next read,
            // unless the data path below takes the bytes.
            int consumed = nbOfValidMsg * 6;

            // Bytes reach this data path only when no frame was processed, the port is open and
            // the converter has confirmed the interface (connected state). Before that, bytes are
            // only taken as frames.
            if (!msgProcessed && connected && conStatus == DefaultConfig.COM_CON_STATUS_CONNECTED)
            {
                // The code treats the configured length as the word size in bytes minus one: 0
                // gives 1-byte words and 3 gives 4-byte words, so jump is the number of bytes per
                // word.
                int frameLength = 0;
                consumed = dataRxBuffer.Count;

                switch (config.activeInterface)
                {
                    case 1: frameLength = config.currentConfigSPI.length; break; // n-bits per frame
                    case 2: frameLength = config.currentConfigUART.length; break; // n-bits per frame
                    case 4: frameLength = config.currentConfigSPI.length; break;
                }

                int jump = frameLength + 1;
                string hexToConvert = "";

                // Only interfaces 1 and 2 display data. For any other value, including 4, consumed
                // already equals the buffer count, so the bytes are dropped without display.
                switch (config.activeInterface)
                {
                    case 1:
                        {
                            // First pass over received bytes, to get them in HEX. j is the last byte
                            // of the word starting at i, so only whole words are read, in order.
                            for (int i = 0, j = jump - 1; j < dataRxBuffer.Count; i = i + jump, j = j + jump)
                            {
                                // Example with length 1: the buffer 12 34 56 shows word 0x1234 in
                                // the SPI tab and raises the event with bytes {34, 12}, lowest
                                // byte first. The consumed count is 3 - 3 % 2 = 2, so 56 stays.
                                switch (frameLength)
                                {
                                    case 0:
                                        {
                                            hexToConvert = dataRxBuffer.ElementAt(i).ToString("X2");
                                            SetReceivedTextSPI(long.Parse(hexToConvert, System.Globalization.NumberStyles.HexNumber));
                                            byte[] spiConfig = new byte[] { dataRxBuffer.ElementAt(j) };
                                            OnConverterReceived(new RxEventArgs(spiConfig));

                                            break;
                                        }
                                    case 1:
                                        {
                                            hexToConvert = dataRxBuffer.ElementAt(i).ToString("X2") + dataRxBuffer.ElementAt(i + 1).ToString("X2");
                                            SetReceivedTextSPI(long.Parse(hexToConvert, System.Globalization.NumberStyles.HexNumber));
                                            byte[] spiConfig = new byte[] { (dataRxBuffer.ElementAt(j)), (dataRxBuffer.ElementAt(j - 1)) };
                                            OnConverterReceived(new RxEventArgs(spiConfig));
                                            break;
                                        }
                                    case 2:
                                        {
                                            hexToConvert = dataRxBuffer.ElementAt(i).ToString("X2") + dataRxBuffer.ElementAt(i + 1).ToString("X2") + dataRxBuffer.ElementAt(i + 2).ToString("X2");
                                            SetReceivedTextSPI(long.Parse(hexToConvert, System.Globalization.NumberStyles.HexNumber));
                                            byte[] spiConfig = new byte[] { (dataRxBuffer.ElementAt(j)), (dataRxBuffer.ElementAt(j - 1)), (dataRxBuffer.ElementAt(j - 2)) };
                                            OnConverterReceived(new RxEventArgs(spiConfig));
                                            break;

                                        }
                                    case 3:
                                        {
                                            hexToConvert = dataRxBuffer.ElementAt(i).ToString("X2") + dataRxBuffer.ElementAt(i + 1).ToString("X2") + dataRxBuffer.ElementAt(i + 2).ToString("X2") + dataRxBuffer.ElementAt(i + 3).ToString("X2");
                                            SetReceivedTextSPI(long.Parse(hexToConvert, System.Globalization.NumberStyles.HexNumber));
                                            byte[] spiConfig = new byte[] { (dataRxBuffer.ElementAt(j)), (dataRxBuffer.ElementAt(j - 1)), (dataRxBuffer.ElementAt(j - 2)), (dataRxBuffer.ElementAt(j - 3)) };
                                            OnConverterReceived(new RxEventArgs(spiConfig));
                                            break;
                                        }
                                    // Lengths above 3 show nothing, yet whole words are still
                                    // removed by the consumed count after the loop.
                                    default:
                                        break;
                                }
                            }
                            // A cut word stays for the next read.
                            consumed = dataRxBuffer.Count - dataRxBuffer.Count % jump;
                        }
                        break;

                    case 2:
                        {
                            // This path shows the bytes of this read only, one call per byte, and
                            // then drops the whole buffer, so bytes held over from an earlier read
                            // go without display.
                            foreach (byte newByte in newBytes)
                            {
                                SetReceivedTextUART(newByte);
                            }

                            break;
                        }
                    default:
                        break;
                }
            }
            // Every path sets consumed to at most the buffer count, so this RemoveRange stays in
            // range.
            dataRxBuffer.RemoveRange(0, consumed);

        }

        /// <summary>
        /// Stores each setting the board echoes and resends the wanted value with a message box
        /// when the echo differs. It returns true when the frame counts as handled; false (unknown
        /// IDs, ID 35, a mismatched 24 or 34, a GPIO pin above 8) lets DataReceivedHandler use the
        /// bytes as data. It runs on the receive thread, so each resend's sleep and each open
        /// MessageBox hold up parsing.
        /// </summary>
        bool ProcessMessage(message msg)
        {
            bool valid = false;

            switch (msg.id)
            {
                case 1: // Interface confirmation is sent back from MCU
                    currConfMCU = msg.byte0;
                    if (currConfMCU == config.activeInterface)
                    {
                        // The connected state is what lets received SPI and UART data be shown in
                        // DataReceivedHandler.
                        conStatus = DefaultConfig.COM_CON_STATUS_CONNECTED;
                    }
                    else
                    {
                        MessageBox.Show("Connection Failed!");
                    }
                    // The confirmation counts as handled even when it fails, and conStatus then
                    // stays in its loading state.
                    valid = true;

                    break;

                case 20: // SPI - CP0L
                    SPIconfigMCU.CPOL = msg.byte0;
                    // IDs 20 to 23 and 30 to 33 all work this way: the mirror keeps the echoed
                    // value, the wanted value is sent again, a box names the setting, and the
                    // frame still counts as handled.
                    if (SPIconfigMCU.CPOL != config.currentConfigSPI.CPOL)
                    {
                        SendConfigMessage(20, Convert.ToByte(config.currentConfigSPI.CPOL), 0, 0, 0);
                        MessageBox.Show("CPOL");
                    }
                    valid = true;
                    break;
                case 21: // SPI - CPHA
                    SPIconfigMCU.CPHA = msg.byte0;
                    if (SPIconfigMCU.CPHA != config.currentConfigSPI.CPHA)
                    {
                        SendConfigMessage(21, Convert.ToByte(config.currentConfigSPI.CPHA), 0, 0, 0);
                        MessageBox.Show("CPHA");
                    }
                    valid = true;
                    break;
                case 22: // SPI - Length
                    SPIconfigMCU.length = msg.byte0;
                    if (SPIconfigMCU.length != config.currentConfigSPI.length)
                    {
                        SendConfigMessage(22, Convert.ToByte(config.currentConfigSPI.length), 0, 0, 0);
                        MessageBox.Show("SPIlength");
                    }
                    valid = true;
                    break;
                case 23: // SPI - startBit
                    SPIconfigMCU.startBit = msg.byte0;
                    if (SPIconfigMCU.startBit != config.currentConfigSPI.startBit)
                    {
                        SendConfigMessage(23, Convert.ToByte(config.currentConfigSPI.startBit), 0, 0, 0);
                        MessageBox.Show("SPIstartBit");
                    }
                    valid = true;
                    break;
                case 24: // SPI - Speed
                    SPIconfigMCU.speed = msg.byte0;
                    // For SPI speed only a matching echo advances the state and marks the frame
                    // handled; a mismatch resends and leaves the next echo to decide.
                    if (SPIconfigMCU.speed != config.currentConfigSPI.speed)
                    {
                        SendConfigMessage(24, Convert.ToByte(config.currentConfigSPI.speed), 0, 0, 0);
                        MessageBox.Show("SPIspeed");
                    }
                    else
                    {
                        // The UART loading state releases the first wait loop in
                        // SendCurrentConfigToConverter, which waits in the SPI loading state.
                        lock (threadLock)
                        {
                            conStatus = DefaultConfig.COM_CON_STATUS_LOADING_CONFIG_1;
                        }
                        valid = true;
                    }
                    break;

                case 30: // UART - Parity
                    UARTconfigMCU.parity = msg.byte0;
                    if (UARTconfigMCU.parity != config.currentConfigUART.parity)
                    {
                        SendConfigMessage(30, Convert.ToByte(config.currentConfigUART.parity), 0, 0, 0);
                        MessageBox.Show("UARTparity");
                    }
                    valid = true;
                    break;
                case 31: // UART - Handshake
                    UARTconfigMCU.handshake = msg.byte0;
                    if (UARTconfigMCU.handshake != config.currentConfigUART.handshake)
                    {
                        SendConfigMessage(31, Convert.ToByte(config.currentConfigUART.handshake), 0, 0, 0);
                        MessageBox.Show("UARThandshake");
                    }
                    valid = true;
                    break;
                case 32: // UART - Length
                    UARTconfigMCU.length = msg.byte0;
                    if (UARTconfigMCU.length != config.currentConfigUART.length)
                    {
                        SendConfigMessage(32, Convert.ToByte(config.currentConfigUART.length), 0, 0, 0);
                        MessageBox.Show("UARTlength");
                    }
                    valid = true;
                    break;
                case 33: // UART - StopBits
                    UARTconfigMCU.stopBits = msg.byte0;
                    if (UARTconfigMCU.stopBits != config.currentConfigUART.stopBits)
                    {
                        SendConfigMessage(33, Convert.ToByte(config.currentConfigUART.stopBits), 0, 0, 0);
                        MessageBox.Show("UARTstopBits");
                    }
                    valid = true;
                    break;
                case 34: // UART - Speed
                    UARTconfigMCU.speed = msg.byte0;
                    // The echo's byte0 is compared with the speed field, so the UART wait ends
                    // here only when that single byte agrees.
                    if (UARTconfigMCU.speed != config.currentConfigUART.speed)
                    {
                        SendConfigMessage(34, Convert.ToByte(config.currentConfigUART.speed), 0, 0, 0);
                        MessageBox.Show("UARtspeed");
                    }
                    else
                    {
                        lock (threadLock)
                        {
                            // The IO loading state releases the second wait loop in
                            // SendCurrentConfigToConverter, which waits in the UART loading state.
                            conStatus = DefaultConfig.COM_CON_STATUS_LOADING_CONFIG_2;
                        }
                        valid = true;
                    }
                    break;
                case 35: // UART - startBit
                    // An ID 35 echo is not read and returns false, so in the connected state its
                    // bytes can reach the data path.
                    break;

                case 40: // GPIO - Config DIR MCU
                    // The sender splits direction (ID 40) and state (ID 41), but this echo carries
                    // both for the pin in byte0. ID 41 echoes fall to the default case.
                    switch (msg.byte0)
                    {
                        case 0:
                            GPIOconfigMCU.GPIO_0_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_0_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 1:
                            GPIOconfigMCU.GPIO_1_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_1_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 2:
                            GPIOconfigMCU.GPIO_2_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_2_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 3:
                            GPIOconfigMCU.GPIO_3_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_3_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 4:
                            GPIOconfigMCU.GPIO_4_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_4_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 5:
                            GPIOconfigMCU.GPIO_5_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_5_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 6:
                            GPIOconfigMCU.GPIO_6_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_6_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 7:
                            GPIOconfigMCU.GPIO_7_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_7_STATE = msg.byte2;
                            valid = true;
                            break;
                        case 8:
                            GPIOconfigMCU.GPIO_8_DIR = msg.byte1;
                            GPIOconfigMCU.GPIO_8_STATE = msg.byte2;
                            valid = true;
                            break;
                    }
                    break;

                case 70:
                    // IDs 70 to 77 scale the voltage by their channel ratio, while 78 and 79 store
                    // the voltage as GetVoltage computes it.
                    ADCinMCU.AN_IN_0 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_0;
                    valid = true;
                    break;
                case 71:
                    ADCinMCU.AN_IN_1 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_1;
                    valid = true;
                    break;
                case 72:
                    ADCinMCU.AN_IN_2 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_2;
                    valid = true;
                    break;
                case 73:
                    ADCinMCU.AN_IN_3 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_3;
                    valid = true;
                    break;
                case 74:
                    ADCinMCU.AN_IN_4 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_4;
                    valid = true;
                    break;
                case 75:
                    ADCinMCU.AN_IN_5 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_5;
                    valid = true;
                    break;
                case 76:
                    ADCinMCU.AN_IN_6 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_6;
                    valid = true;
                    break;
                case 77:
                    ADCinMCU.AN_IN_7 = GetVoltage(msg) * config.defaultConfigAnalogIN.AN_IN_RATIO_7;
                    valid = true;
                    break;
                case 78:
                    ADCinMCU.AN_IN_8 = GetVoltage(msg);
                    valid = true;
                    break;
                case 79:
                    ADCinMCU.AN_IN_9 = GetVoltage(msg);
                    valid = true;
                    break;


                default:
                    break;

            }

            // Refresh IOs everytime there is an Analog in update from the MCU
            if (tabPageIOs.groupBoxAnIN.InvokeRequired)
            {
                // This runs after every frame, not only analog ones, and only when called off the
                // UI thread; Invoke blocks the receive thread until RefreshIOs returns.
                tabPageIOs.groupBoxAnIN.Invoke((MethodInvoker)delegate
                {
                    tabPageIOs.RefreshIOs();
                });
            }

            // CheckEvent runs after every frame passed in, whatever its ID or result.
            tabPageSeq.CheckEvent();

            return valid;

        }


        /// <summary>
        /// Builds a SerialPort for portName with the class constants and opens it. Open throws when
        /// the port is missing or in use, and that happens before connected is set.
        /// </summary>
        void CreatePort()
        {
            //Creating seriaport
            serPort = new SerialPort(portName, COM_BAUD_RATE, COM_PARITY, COM_DATA_BITS, COM_STOP_BITS);
            // The buffer size is set before Open because SerialPort rejects this change on an open
            // port.
            serPort.WriteBufferSize = 65536;
            //Open the Port Connection
            if (!serPort.IsOpen)
            {
                serPort.Open();
            }
            connected = true;
            // Both buffers are cleared before the handler is attached, so stale bytes cannot start
            // dataRxBuffer off a frame boundary.
            serPort.DiscardOutBuffer();
            serPort.DiscardInBuffer();
            serPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler);

            // Mono never raises DataReceived, so there the open port is polled instead.
            if (Type.GetType("Mono.Runtime") != null)
            {
                SerialPort port = serPort;
                // The lambda captures this port object, so the loop ends when that port closes,
                // even if serPort is later replaced.
                Thread pollThread = new Thread(() =>
                {
                    while (port.IsOpen)
                    {
                        try
                        {
                            if (port.BytesToRead > 0)
                            {
                                DataReceivedHandler(port, null);
                            }
                            else
                            {
                                Thread.Sleep(1);
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            // The port was closed meanwhile; the loop ends.
                        }
                    }
                });
                // As a background thread it does not keep the process running after the foreground
                // threads end.
                pollThread.IsBackground = true;
                pollThread.Start();
            }
        }

        /// <summary>
        /// Writes the six bytes in field order. An all-zero frame is never written and becomes a
        /// 100 ms pause instead; SendConfigMessage(0, 0, 0, 0, 0) produces exactly that, since its
        /// checksum is also 0.
        /// </summary>
        internal void SendMessage(message msg)
        {
            byte[] buffer = new byte[6];
            buffer[0] = msg.id;
            buffer[1] = msg.byte0;
            buffer[2] = msg.byte1;
            buffer[3] = msg.byte2;
            buffer[4] = msg.byte3;
            buffer[5] = msg.chsum;

            if (msg.id == 0 && msg.byte0 == 0 && msg.byte1 == 0 && msg.byte2 == 0 && msg.byte3 == 0 && msg.chsum == 0) // it is a wait 100 ms message
            {
                System.Threading.Thread.Sleep(100);
            }
            else
            {
                serPort.Write(buffer, 0, 6);
            }
        }

        /// <summary>
        /// Example: ID 20 with byte0 1 gives checksum 21 and the wire bytes 20 1 0 0 0 21. The
        /// COM_DELAY_BETWEEN_CONF_MSG sleep after every frame blocks the caller, including the
        /// receive thread when ProcessMessage resends.
        /// </summary>
        internal void SendConfigMessage(byte ID, byte Byte0, byte Byte1, byte Byte2, byte Byte3)
        {
            int sum;
            message msg = new message();

            msg.id = ID;
            msg.byte0 = Byte0;
            msg.byte1 = Byte1;
            msg.byte2 = Byte2;
            msg.byte3 = Byte3;

            sum = msg.id + msg.byte0 + msg.byte1 + msg.byte2 + msg.byte3;

            sum = sum & 255;

            msg.chsum = Convert.ToByte(sum);

            SendMessage(msg);
            Thread.Sleep(DefaultConfig.COM_DELAY_BETWEEN_CONF_MSG);
        }

        /// <summary>
        /// Builds the same frame as SendConfigMessage but skips the sleep, so frames sent in a row
        /// follow each other without a pause.
        /// </summary>
        internal void SendConfigMessageFast(byte ID, byte Byte0, byte Byte1, byte Byte2, byte Byte3)
        {
            int sum;
            message msg = new message();

            msg.id = ID;
            msg.byte0 = Byte0;
            msg.byte1 = Byte1;
            msg.byte2 = Byte2;
            msg.byte3 = Byte3;

            sum = msg.id + msg.byte0 + msg.byte1 + msg.byte2 + msg.byte3;

            sum = sum & 255;

            msg.chsum = Convert.ToByte(sum);

            SendMessage(msg);
        }

        /// <summary>
        /// Sends the float's bytes in BitConverter order, which on a little-endian host puts the
        /// least significant byte in byte0. Example: 1.0f is 0x3F800000, so byte0 to byte3 are 0,
        /// 0, 128, 63.
        /// </summary>
        internal void SendFloat(byte ID, float nb)
        {
            int sum;
            message msg = new message();
            byte[] msgBytes = BitConverter.GetBytes(nb);

            msg.id = ID;

            if (msgBytes.Count() == 4)
            {

                msg.byte0 = msgBytes[0];
                msg.byte1 = msgBytes[1];
                msg.byte2 = msgBytes[2];
                msg.byte3 = msgBytes[3];
            }
            else
            {
                msg.byte0 = 0;
                msg.byte1 = 0;
                msg.byte2 = 0;
                msg.byte3 = 0;
            }

            sum = msg.id + msg.byte0 + msg.byte1 + msg.byte2 + msg.byte3;
            sum = sum & 255;
            msg.chsum = Convert.ToByte(sum);

            SendMessage(msg);
            Thread.Sleep(DefaultConfig.COM_DELAY_BETWEEN_MSG);
        }

        /// <summary>
        /// Reverses BitConverter's order so that byte0 carries the most significant byte on a
        /// little-endian host. Example: ID 60 with 1000 (0x000003E8) sends 0, 0, 3, 232 with
        /// checksum 295 &amp; 255 = 39.
        /// </summary>
        internal void SendInt(byte ID, uint nb)
        {
            int sum;
            message msg = new message();
            byte[] msgBytes = BitConverter.GetBytes(nb);

            msg.id = ID;

            if (msgBytes.Count() == 4)
            {

                msg.byte0 = msgBytes[3];
                msg.byte1 = msgBytes[2];
                msg.byte2 = msgBytes[1];
                msg.byte3 = msgBytes[0];
            }
            else
            {
                msg.byte0 = 0;
                msg.byte1 = 0;
                msg.byte2 = 0;
                msg.byte3 = 0;
            }

            sum = msg.id + msg.byte0 + msg.byte1 + msg.byte2 + msg.byte3;
            sum = sum & 255;
            msg.chsum = Convert.ToByte(sum);

            SendMessage(msg);
            Thread.Sleep(DefaultConfig.COM_DELAY_BETWEEN_MSG);
        }


        /// <summary>
        /// Writes one raw byte with no frame, no checksum and no pause.
        /// </summary>
        internal void SendByte(byte byteToSend)
        {
            byte[] bytesToSend = new byte[1] { byteToSend };
            serPort.Write(bytesToSend, 0, 1);
        }



        /// <summary>
        /// Writes the buffer unframed and then sleeps for COM_DELAY_BETWEEN_COMMANDS; an empty
        /// array writes nothing but still sleeps.
        /// </summary>
        public void SendBytes(byte[] bytesToSend)
        {
            serPort.Write(bytesToSend, 0, bytesToSend.Length);
            Thread.Sleep(DefaultConfig.COM_DELAY_BETWEEN_COMMANDS);
        }

        /// <summary>
        /// Reads byte0 as the most significant byte of a 32-bit float on a little-endian host and
        /// widens it to double; for example, the bytes 63, 128, 0, 0 give 1.0.
        /// </summary>
        internal double GetDouble(message msg)
        {
            double value = 0;
            value = BitConverter.ToSingle(new byte[] { msg.byte3, msg.byte2, msg.byte1, msg.byte0 }, 0);
            return value;
        }
        /// <summary>
        /// Uses the same byte order as SendInt, with byte0 most significant, so the bytes 0, 0, 3,
        /// 232 give 1000.
        /// </summary>
        internal UInt32 GetInt(message msg)
        {
            UInt32 value = 0;
            value = BitConverter.ToUInt32(new byte[] { msg.byte3, msg.byte2, msg.byte1, msg.byte0 }, 0);
            return value;
        }

        /// <summary>
        /// Reads the raw count as GetInt does, then multiplies it by ADC_REF / ADC_RES from the
        /// board config, dividing before multiplying.
        /// </summary>
        internal double GetVoltage(message msg)
        {
            UInt32 value = 0;
            double voltageValue = 0;
            value = BitConverter.ToUInt32(new byte[] { msg.byte3, msg.byte2, msg.byte1, msg.byte0 }, 0);

            voltageValue = ((config.defaultBoardConfig.ADC_REF / config.defaultBoardConfig.ADC_RES) * value);

            return voltageValue;
        }

        // Old debugging Window... 
        /// <summary>
        /// ///////////////////////////////////////////////////// Debug ////////////////////////////////////////////////////////////
        /// </summary>
        internal void CreateDebugWindow()
        {
            // Each call builds a new window and replaces the shared debug fields. Received frames
            // are echoed here only while winDebug is set and not disposed.
            winDebug = new Form();

            winDebug.Text = ("Debug");
            winDebug.Size = new System.Drawing.Size(700, 500);
            layoutPanelDebug = new TableLayoutPanel();
            layoutPanelDebug.AutoSize = true;
            // Column 0 holds the log spanning rows 0 to 5, column 1 the labels and column 2 the
            // byte pickers, and row 6 holds the send button across columns 1 and 2; Controls.Add
            // takes the column before the row.
            layoutPanelDebug.ColumnCount = 3;
            layoutPanelDebug.RowCount = 7;
            layoutPanelDebug.Dock = DockStyle.Fill;
            layoutPanelDebug.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            layoutPanelDebug.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15));
            layoutPanelDebug.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));

            labelID = new Label();
            labelID.Text = "ID";

            labelByte0 = new Label();
            labelByte0.Text = "Byte0";

            labelByte1 = new Label();
            labelByte1.Text = "Byte1";

            labelByte2 = new Label();
            labelByte2.Text = "Byte2";

            labelByte3 = new Label();
            labelByte3.Text = "Byte3";

            labelCHSUM = new Label();
            labelCHSUM.Text = "CHSUM";

            comboID = new ComboBox();
            comboByte0 = new ComboBox();
            comboByte1 = new ComboBox();
            comboByte2 = new ComboBox();
            comboByte3 = new ComboBox();
            comboCHSUM = new ComboBox();

            buttonSend = new Button();
            buttonSend.Text = "Send Message";
            buttonSend.Click += new System.EventHandler(ButtonSend_Click);

            for (int i = 0; i < 256; i++)
            {
                comboID.Items.Add(Convert.ToString(i));
                comboByte0.Items.Add(Convert.ToString(i));
                comboByte1.Items.Add(Convert.ToString(i));
                comboByte2.Items.Add(Convert.ToString(i));
                comboByte3.Items.Add(Convert.ToString(i));
                comboCHSUM.Items.Add(Convert.ToString(i));
            }

            comboID.SelectedIndex = 0;
            comboByte0.SelectedIndex = 0;
            comboByte1.SelectedIndex = 0;
            comboByte2.SelectedIndex = 0;
            comboByte3.SelectedIndex = 0;
            comboCHSUM.SelectedIndex = 0;

            textBoxDebug = new TextBox();
            textBoxDebug.Text = "ID \tbyte0 \tbyte1 \tbyte2 \tbyte3 \tchsum" + Environment.NewLine;

            textBoxDebug.Multiline = true;
            textBoxDebug.ScrollBars = ScrollBars.Vertical;
            textBoxDebug.Dock = DockStyle.Fill;

            /////////////////

            layoutPanelDebug.Controls.Add(labelID, 1, 0);
            layoutPanelDebug.Controls.Add(labelByte0, 1, 1);
            layoutPanelDebug.Controls.Add(labelByte1, 1, 2);
            layoutPanelDebug.Controls.Add(labelByte2, 1, 3);
            layoutPanelDebug.Controls.Add(labelByte3, 1, 4);
            layoutPanelDebug.Controls.Add(labelCHSUM, 1, 5);

            layoutPanelDebug.Controls.Add(comboID, 2, 0);
            layoutPanelDebug.Controls.Add(comboByte0, 2, 1);
            layoutPanelDebug.Controls.Add(comboByte1, 2, 2);
            layoutPanelDebug.Controls.Add(comboByte2, 2, 3);
            layoutPanelDebug.Controls.Add(comboByte3, 2, 4);
            layoutPanelDebug.Controls.Add(comboCHSUM, 2, 5);

            layoutPanelDebug.Controls.Add(textBoxDebug, 0, 0);
            layoutPanelDebug.SetRowSpan(textBoxDebug, 6);

            layoutPanelDebug.Controls.Add(buttonSend, 1, 6);
            layoutPanelDebug.SetColumnSpan(buttonSend, 2);



            winDebug.Controls.Add(layoutPanelDebug);

            winDebug.Show();
        }



        /// <summary>
        /// Each combo lists 0 to 255, so SelectedIndex equals the byte value. The CHSUM combo is
        /// not read because SendConfigMessage computes the checksum, and all-zero choices give the
        /// 100 ms pause instead of a write. The UI thread sleeps for the send delay.
        /// </summary>
        private void ButtonSend_Click(object sender, EventArgs e)
        {
            message msg;

            msg.id = Convert.ToByte(comboID.SelectedIndex);
            msg.byte0 = Convert.ToByte(comboByte0.SelectedIndex);
            msg.byte1 = Convert.ToByte(comboByte1.SelectedIndex);
            msg.byte2 = Convert.ToByte(comboByte2.SelectedIndex);
            msg.byte3 = Convert.ToByte(comboByte3.SelectedIndex);

            SendConfigMessage(msg.id, msg.byte0, msg.byte1, msg.byte2, msg.byte3);
        }

        /// <summary>
        /// Undoes the packing made in DataReceivedHandler; each masked and shifted value is 0 to
        /// 255, so Convert.ToByte cannot throw. Appending reassigns the whole Text, so each line
        /// costs more as the log grows.
        /// </summary>
        internal void SetReceivedTextDebugTextBox(long rxData)
        {

            message rxMsg;

            rxMsg.id = Convert.ToByte((rxData & 0x0000FF0000000000) >> 40);
            rxMsg.byte0 = Convert.ToByte((rxData & 0x000000FF00000000) >> 32);
            rxMsg.byte1 = Convert.ToByte((rxData & 0x00000000FF000000) >> 24);
            rxMsg.byte2 = Convert.ToByte((rxData & 0x0000000000FF0000) >> 16);
            rxMsg.byte3 = Convert.ToByte((rxData & 0x000000000000FF00) >> 8);
            rxMsg.chsum = Convert.ToByte((rxData & 0x00000000000000FF) >> 0);

            string strMsg = rxMsg.id.ToString() + '\t' + rxMsg.byte0.ToString() + '\t' + rxMsg.byte1.ToString() + '\t' + rxMsg.byte2.ToString() + '\t' + rxMsg.byte3.ToString() + '\t' + rxMsg.chsum.ToString() + Environment.NewLine;

            textBoxDebug.Text += strMsg;
        }

        internal void SetReceivedTextDebug(long rxData)
        {
            // The frame reaches the text box only through this branch, as a blocking Invoke to
            // SetReceivedTextDebugTextBox.
            if (textBoxDebug.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetReceivedTextDebugTextBox);
                textBoxDebug.Invoke(d, new object[] { rxData });
            }
        }
        //////////////
        // Declaring the Delegate and Event:
        public delegate void ConverterReceivedHandler(object sender, RxEventArgs tag);
        public event ConverterReceivedHandler ConverterReceived;
        
        /// <summary>
        /// Raised from DataReceivedHandler on the receive thread for each SPI word, with its bytes
        /// lowest first, so handlers that touch controls need to marshal to the UI thread.
        /// </summary>
        protected virtual void OnConverterReceived(RxEventArgs e)
        {
            if (ConverterReceived != null)
                ConverterReceived(this, e);
        }

        // Declaring the Delegate and Event:
        public delegate void ConverterConnectedHandler(object sender, object tag);
        public event ConverterConnectedHandler ConverterConnected;

        /// <summary>
        /// Passes the tag on unchanged, with this object as the sender.
        /// </summary>
        internal virtual void OnConverterConnected(object e)
        {
            if (ConverterConnected != null)

            {
                ConverterConnected(this, e);
            }
        }



        /// <summary>
        /// Splits nbToSend into bufLength bytes, most significant first, logs the number in hex,
        /// decimal and binary on the SPI tab, then sends the bytes raw. Example: 0x1234 with
        /// bufLength 3 sends 00 12 34; with bufLength 1 only 34 is sent, though the log shows 1234.
        /// </summary>
        public void SendNbAndRecordSPI(ulong nbToSend, int bufLength)
        {
            string nbInDecimal = "";
            string nbInHex = "";
            string nbInBin = "";
            string revAsChar = "";

            ulong mask = 0;

            byte[] sentBuffer = new byte[bufLength];

            for (int i = 0; i < bufLength; i++)
            {
                mask = 0xFF;
                sentBuffer[bufLength - 1 - i] = Convert.ToByte((mask) & (nbToSend >> (i * 8)));
            }

            // Convert.ToInt64 throws OverflowException for values above long.MaxValue, so a number
            // with its top bit set cannot go through this method.
            Int64 nbValue = Convert.ToInt64(nbToSend);

            nbInHex += (nbValue.ToString("X2")); //  For uppercase ¨H¨.

            // X2 pads only to two digits, so an odd digit count gets one leading zero to show
            // whole bytes; ABC becomes 0ABC.
            if ((nbInHex.Count()) % 2 == 1)
            {
                nbInHex = "0" + nbInHex;
            }

            nbInDecimal = nbValue.ToString();
            nbInBin = (Convert.ToString(nbValue, 2));

            char[] charArray = revAsChar.ToCharArray();
            Array.Reverse(charArray);
            string revString = new string(charArray);

            // The tab text box is written directly, so this method has to run on the UI thread.
            tabPageSPI.groupBoxNb.textBoxSent.Text += nbInHex + "\t" + nbInDecimal + "\t" + revString + "\t" + nbInBin + Environment.NewLine;

            SendBytes(sentBuffer);

        }



        /// <summary>
        /// Packs every number into nbLength bytes, most significant first and in list order, logs
        /// each one on the SPI tab, and sends them all in one raw write. Example: [0x0102, 0x0304]
        /// with nbLength 2 sends 01 02 03 04.
        /// </summary>
        public void SendNbsAndRecordSPI(List<ulong> nbsToSend, int nbLength)
        {
            string nbInDecimal = "";
            string nbInHex = "";
            string nbInBin = "";
            string revAsChar = "";

            ulong mask = 0;
            int nbCounter = 0;

            int bufLength = nbLength * nbsToSend.Count;
            List<string> nbText = new List<string>();

            byte[] sentBuffer = new byte[bufLength];

            // The list is walked backwards and the buffer filled from its end. With bufLength 4,
            // the last number (nbCounter 0) fills indexes 3 and 2, and the first (nbCounter 1)
            // fills 1 and 0.
            foreach (ulong nb in nbsToSend.Reverse<ulong>())
            {

                nbInDecimal = "";
                nbInHex = "";
                nbInBin = "";
                revAsChar = "";

                mask = 0xFF;

                for (int i = 0; i < nbLength; i++)
                {

                    sentBuffer[bufLength - (nbCounter * nbLength + i) - 1] = Convert.ToByte((mask) & (nb >> (i * 8)));
                }
                nbCounter++;

                Int64 nbValue = Convert.ToInt64(nb);
                nbInHex += (nbValue.ToString("X2")); //  For uppercase ¨H¨.

                if ((nbInHex.Count()) % 2 == 1)
                {
                    nbInHex = "0" + nbInHex;
                }

                nbInDecimal = nbValue.ToString();
                nbInBin = (Convert.ToString(nbValue, 2));

                char[] charArray = revAsChar.ToCharArray();
                Array.Reverse(charArray);
                string revString = new string(charArray);

                nbText.Add(nbInHex + "\t" + nbInDecimal + "\t" + revString + "\t" + nbInBin + Environment.NewLine);
            }
            // The texts were collected in reverse list order, so reversing them puts the log back
            // in list order.
            nbText.Reverse();

            foreach (string str in nbText)
            {
                // Log lines are marshalled with Invoke when called off the UI thread and written
                // directly otherwise.
                if (tabPageSPI.InvokeRequired)
                {
                    tabPageSPI.Invoke((MethodInvoker)delegate
                    {
                        tabPageSPI.groupBoxNb.textBoxSent.Text += str;
                    });
                }
                else
                {
                    tabPageSPI.groupBoxNb.textBoxSent.Text += str;
                }
            }
            SendBytes(sentBuffer);
        }


        /// <summary>
        /// Field order matches wire order in SendMessage and DataReceivedHandler. As a struct it is
        /// copied on assignment, so a method that changes a passed message does not change the
        /// caller's copy.
        /// </summary>
        internal struct message
        {
            internal byte id;
            internal byte byte0;
            internal byte byte1;
            internal byte byte2;
            internal byte byte3;
            internal byte chsum;
        }

        internal struct ADCinputsMCU
        {
            internal double AN_IN_0;
            internal double AN_IN_1;
            internal double AN_IN_2;
            internal double AN_IN_3;
            internal double AN_IN_4;
            internal double AN_IN_5;
            internal double AN_IN_6;
            internal double AN_IN_7;
            internal double AN_IN_8;
            internal double AN_IN_9;
        }

        /// <summary>
        /// Each field holds only byte0 of the matching echo, speed included.
        /// </summary>
        internal struct UARTconfMCU
        {
            internal byte parity;
            internal byte handshake;
            internal byte length;
            internal byte stopBits;
            internal byte speed;
        }

        internal struct SPIconfMCU
        {
            internal byte CPOL;
            internal byte CPHA;
            internal byte length;
            internal byte startBit;
            internal byte speed;
        }

        internal struct GPIOconfMCU
        {
            internal int GPIO_0_DIR;
            internal int GPIO_1_DIR;
            internal int GPIO_2_DIR;
            internal int GPIO_3_DIR;
            internal int GPIO_4_DIR;
            internal int GPIO_5_DIR;
            internal int GPIO_6_DIR;
            internal int GPIO_7_DIR;
            internal int GPIO_8_DIR;

            internal int GPIO_0_STATE;
            internal int GPIO_1_STATE;
            internal int GPIO_2_STATE;
            internal int GPIO_3_STATE;
            internal int GPIO_4_STATE;
            internal int GPIO_5_STATE;
            internal int GPIO_6_STATE;
            internal int GPIO_7_STATE;
            internal int GPIO_8_STATE;
        }

        /// <summary>
        /// Matches the tab SetReceivedText methods and SetReceivedTextDebugTextBox, so Invoke can
        /// pass the long as the only argument.
        /// </summary>
        private delegate void SetTextCallback(long rxWord);
    }
}
