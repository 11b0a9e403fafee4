/*
 * Checks the lower-level rules under the GUI through the shared connected program: how the COM
 * layer pairs replies with its two parallel queues, parity on periodic read words, how order lists
 * place registers, which configuration sections are optional, frame checksums and byte order, and
 * the trigger's edge detection. Some tests call internal methods such as ConverterReceived,
 * CheckFrame and CheckEvent directly with built inputs. Others take a board-log mark and wait for
 * the words sent after it. ConfigWith writes changed copies of the shipped configuration to
 * temporary files for DefaultConfig or CreateInterface to load.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Converter;
using FS6500_2;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the program and the converter rest on: reply pairing, command words, the
    /// register map, the configuration file, frames, and the trigger's edges.
    /// </summary>
    [Collection("board")]
    public class RuleTests
    {
        /// <summary>
        /// The shared connected program, whose COM layer and register state these tests change
        /// directly.
        /// </summary>
        ConnectedApp app;
        Interface interf;

        public RuleTests(ConnectedApp app)
        {
            this.app = app;
            this.interf = app.interf;
        }

        /// <summary>
        /// The shipped configuration file with a change, saved to a file of its own.
        /// </summary>
        static string ConfigWith(Action<XmlDocument> change)
        {
            XmlDocument doc = new XmlDocument();
            // The shipped file is loaded again on each call, so one test's change never reaches
            // another's copy.
            doc.Load(DefaultConfig.GUI_XML_FILE_PATH);
            change(doc);
            // A new unique name for each call, so tests never overwrite each other's files.
            string path = Path.Combine(Path.GetTempPath(), "config" + Guid.NewGuid().ToString("N") + ".xml");
            doc.Save(path);
            return path;
        }

        static void Remove(XmlDocument doc, string xpath)
        {
            // The node list is copied first, so removing nodes doesn't disturb the enumeration.
            foreach (XmlNode node in doc.SelectNodes(xpath).Cast<XmlNode>().ToList())
            {
                node.ParentNode.RemoveChild(node);
            }
        }

        [Fact]
        public void RepliesPairWithTheFirstQueuedRegister()
        {
            COMlayer layer = interf.comLayer;
            app.Do(() =>
            {
                // The two lists run in parallel, register index and 'r' or 'w'; both are cleared
                // so only this test's entries are pending.
                layer.regSendBuffer.Clear();
                layer.regSendBufferRegType.Clear();

                // Replies come in send order; the status is bits 15..8 of every two-byte reply.
                layer.regSendBuffer.AddRange(new[] { 3, 4 });
                // AddRange on a string adds its characters, one type per queued register.
                layer.regSendBufferRegType.AddRange("rr");
                // The bytes 0x34, 0x12 make 0x1234, second byte high. Register 3, the first
                // queued, takes the whole value, and the status takes 0x12.
                layer.ConverterReceived(null, new RxEventArgs(new byte[] { 0x34, 0x12 }));
                Assert.Equal(0x1234UL, interf.regsRead[3].regState);
                Assert.Equal(0x12UL, interf.regStatus.regState);
                // The reply consumed only the head entry.
                Assert.Equal(new[] { 4 }, layer.regSendBuffer);
                layer.ConverterReceived(null, new RxEventArgs(new byte[] { 0x78, 0x56 }));
                Assert.Equal(0x5678UL, interf.regsRead[4].regState);

                // A write's reply only takes its entry off.
                layer.regSendBuffer.AddRange(new[] { 2, 3 });
                layer.regSendBufferRegType.AddRange("wr");
                // The write reply sets the status to 0x56 but leaves read register 3 at 0x1234.
                layer.ConverterReceived(null, new RxEventArgs(new byte[] { 0x00, 0x56 }));
                Assert.Equal(0x1234UL, interf.regsRead[3].regState);
                Assert.Equal(0x56UL, interf.regStatus.regState);
                Assert.Equal(new[] { 3 }, layer.regSendBuffer);

                // Lists of different lengths have lost their pairing: both are dropped.
                layer.regSendBuffer.Add(4);
                layer.ConverterReceived(null, new RxEventArgs(new byte[] { 0x00, 0x00 }));
                Assert.Empty(layer.regSendBuffer);
                Assert.Empty(layer.regSendBufferRegType);
                Assert.Equal(0x5678UL, interf.regsRead[4].regState);

                // More than 256 still pending after a reply: both are cleared.
                layer.regSendBuffer.AddRange(Enumerable.Repeat(0, 257));
                layer.regSendBufferRegType.AddRange(Enumerable.Repeat('w', 257));
                layer.ConverterReceived(null, new RxEventArgs(new byte[] { 0x00, 0x00 }));
                Assert.Equal(256, layer.regSendBuffer.Count);
                layer.regSendBuffer.AddRange(new[] { 0, 0 });
                layer.regSendBufferRegType.AddRange("ww");
                layer.ConverterReceived(null, new RxEventArgs(new byte[] { 0x00, 0x00 }));
                Assert.Empty(layer.regSendBuffer);
                Assert.Empty(layer.regSendBufferRegType);
            });
        }

        [Fact]
        public void PeriodicReadWordsTakeParityOverTheTickedDataBitsOnly()
        {
            int mark = BoardLog.Mark();
            app.Do(() =>
            {
                ProgramTests.Tick(interf.regsRead, 1, 2);
                // Setting regState and calling UpdateReadGUI puts these values on the buttons,
                // which the read words then carry as data.
                interf.regsRead[1].regState = 0x07;
                interf.regsRead[2].regState = 0x03;
                interf.automaticRefresh.UpdateReadGUI();
                interf.automaticRefresh.SendReadRegs(false);
                // Leaves no read register ticked for later tests.
                ProgramTests.Tick(interf.regsRead);
            });
            // Three data ones: odd, no parity bit (address bit 9 not counted). Two: parity bit 8.
            BoardLog.WaitFor(mark, "SPI word 0x0207: read address 1", "SPI word 0x0503: read address 2");
        }

        [Fact]
        public void RegisterMapPlacesNamesAndBitsByTheOrderList()
        {
            // The first three register nodes of each side go to indexes 1, 2 and 0.
            string path = ConfigWith(doc =>
            {
                foreach (string name in new[] { "readRegistersOrder", "writeRegistersOrder" })
                {
                    XmlNodeList order = doc.GetElementsByTagName(name);
                    // Each side's first three register nodes are given indexes 1, 2 and 0.
                    order[0].InnerText = "1";
                    order[1].InnerText = "2";
                    order[2].InnerText = "0";
                }
            });
            app.Do(() =>
            {
                // Built inside Do so the new form's controls are created on the UI thread; it is
                // never connected.
                Interface loaded = new Form1().interf;
                loaded.CreateInterface(path);
                loaded.automaticRefresh.timerRefresh.Stop();
                loaded.automaticRefresh.timerRefreshGUI.Stop();
                Assert.Equal("R_CTRL_2", loaded.regsRead[0].name[0]);
                // The address travels with the register, so R_CTRL_2 keeps address 2 at index 0.
                Assert.Equal(2U, loaded.regsRead[0].address);
                Assert.Equal("R_FLAGS", loaded.regsRead[1].name[0]);
                // Labels run from the top bit down: bits[0] is bit7.
                Assert.Equal(new[] { "B7", "B6", "B5", "B4", "B3", "B2", "B1", "B0" }, loaded.regsRead[0].bits);
                Assert.Equal("F7", loaded.regsRead[1].bits[0]);
                Assert.Equal("A7", loaded.regsRead[2].bits[0]);
                Assert.Equal(new[] { "W_CTRL_2", "W_FLAGS", "W_CTRL_1" }, loaded.regsWrite.Take(3).Select(r => r.name[0]));
                Assert.Equal(new[] { "B7", "F7", "A7" }, loaded.regsWrite.Take(3).Select(r => r.bits[0]));
                // Help, read-only bits and initial write bits go with the name too.
                Assert.Equal("Control 2, bit 7", loaded.regsRead[0].bitsHelp[0]);
                Assert.Equal("Flag, bit 7", loaded.regsWrite[1].bitsHelp[0]);
                Assert.Equal(new[] { true, true, true, true, false, false, false, false }, loaded.regsRead[0].bitEnabled);
                Assert.False(loaded.regsWrite[0].buttons[7].Enabled);
                Assert.Equal("00000101", ProgramTests.Bits(loaded.regsWrite[2].buttons));
                // Three registers per read page, as the earlier tests' page layout also shows.
                Assert.Equal(3, loaded.readRegsParameters.nbRegsReadOnTabPage);
            });
        }

        [Fact]
        public void ConfigurationSectionsAreOptionalOrRequiredAndNumbersAreFrench()
        {
            DefaultConfig shipped = new DefaultConfig(DefaultConfig.GUI_XML_FILE_PATH);
            // The shipped file has no sequence section, so the default sequence fields are 0.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { shipped.defaultConfigSeq.triggGPIO, shipped.defaultConfigSeq.triggEvent, shipped.defaultConfigSeq.sequence });
            Assert.Equal(3.3f, shipped.defaultBoardConfig.ADC_REF);
            Assert.Equal("GPIO 8", shipped.defaultTabPageIOsText.GPIO_8);

            DefaultConfig changed = new DefaultConfig(ConfigWith(doc =>
            {
                XmlNode parameters = doc.SelectSingleNode("/device/configuration/parameters");
                XmlElement sequence = doc.CreateElement("configSequence");
                sequence.InnerXml = "<triggGPIO>2</triggGPIO><triggEvent>1</triggEvent><sequence>2</sequence>";
                parameters.AppendChild(sequence);
                // Without GPIO_8, the direction is 0 and the tab text falls back to the element
                // name.
                Remove(doc, "//configGPIOs/*/GPIO_8 | //tabPageIOs/GPIO_8");
                // "3.3" reads as 0 while "2,5" reads as 2.5: only the comma form is parsed as a
                // decimal.
                doc.SelectSingleNode("//boardConfig/ADC_REF").InnerText = "3.3";
                doc.SelectSingleNode("//boardConfig/DAC_REF").InnerText = "2,5";
            }));
            Assert.Equal(new[] { 2, 1, 2 }, new[] { changed.currentConfigSeq.triggGPIO, changed.currentConfigSeq.triggEvent, changed.currentConfigSeq.sequence });
            Assert.Equal(0, changed.defaultConfigGPIOs.GPIO_8_DIR);
            Assert.Equal("GPIO_8", changed.defaultTabPageIOsText.GPIO_8);
            Assert.Equal(0f, changed.defaultBoardConfig.ADC_REF);
            Assert.Equal(2.5f, changed.defaultBoardConfig.DAC_REF);

            // A present sequence section must be whole.
            string incomplete = ConfigWith(doc =>
            {
                XmlElement sequence = doc.CreateElement("configSequence");
                sequence.InnerXml = "<triggGPIO>2</triggGPIO><triggEvent>1</triggEvent>";
                doc.SelectSingleNode("/device/configuration/parameters").AppendChild(sequence);
            });
            Exception thrown = null;
            // Begin is used because the error message box holds the constructor until
            // CloseMessageBox closes it; the exception is recorded once the constructor returns.
            app.Begin(() => thrown = Record.Exception(() => new DefaultConfig(incomplete)));
            Assert.Equal("XML Format deviation - Error 321!", app.CloseMessageBox());
            Assert.IsType<ArgumentException>(App.WaitFor(() => thrown));
        }

        [Fact]
        public void FramesAreCheckedAndValuesReadBigEndian()
        {
            COM com = app.com;
            // The numbers fit a checksum equal to the low byte of the field sum: 200 + 100 = 300,
            // whose low byte is 44.
            COM.message frame = new COM.message { id = 200, byte0 = 100, chsum = 44 };
            Assert.True(com.CheckFrame(frame));
            frame.chsum = 45;
            Assert.False(com.CheckFrame(frame));

            frame = new COM.message { id = 70, byte2 = 0x08 };
            // byte2 0x08 gives 0x0800 = 2048, so later bytes are lower. The voltage fits 2048 /
            // 4096 × 3.3 = 1.65.
            Assert.Equal(2048U, com.GetInt(frame));
            Assert.Equal(1.65, com.GetVoltage(frame), 5);
            // 0x3FC00000 read big-endian as an IEEE single-precision float is 1.5.
            Assert.Equal(1.5, com.GetDouble(new COM.message { byte0 = 0x3F, byte1 = 0xC0 }));

            // A frame cut across two reads is joined: the board echoes these odd-sized pieces of
            // its interface confirmation.
            int mark = BoardLog.Mark();
            try
            {
                // With conStatus 4, three bytes are echoed first; the next three complete the
                // six-byte confirmation, after which conStatus returns to 1.
                app.Do(() => { com.conStatus = 4; com.SendBytes(new byte[] { 1, 1, 0 }); });
                BoardLog.WaitFor(mark, "01-01-00, echoed");
                Thread.Sleep(200);
                app.Do(() => com.SendBytes(new byte[] { 0, 0, 2 }));
                Assert.True(App.WaitFor(() => com.conStatus == 1));
            }
            finally
            {
                // Reset in finally, so a failed join doesn't leave the shared connection in state
                // 4.
                com.conStatus = 1;
            }
        }

        [Fact]
        public void TriggerSeesOnlyTheChosenEdge()
        {
            TabPageSequence seqTab = app.conv.tabPageSeq;
            COM com = app.com;
            int mark = BoardLog.Mark();
            // Saved so the GPIO state can be put back and re-checked at the end.
            int state = com.GPIOconfigMCU.GPIO_0_STATE;
            app.Do(() =>
            {
                seqTab.groupBoxTrigger.comboGPIO.SelectedIndex = 0;
                seqTab.groupBoxTrigger.comboEvent.SelectedIndex = 0;
                // Returns whether the trigger label changed colour after GPIO 0 moved to next.
                Func<int, bool> flips = next =>
                {
                    Color before = seqTab.labelTrigger.BackColor;
                    com.GPIOconfigMCU.GPIO_0_STATE = next;
                    seqTab.CheckEvent();
                    return seqTab.labelTrigger.BackColor != before;
                };
                // The first call only sets the previous state, so its result is not checked.
                flips(1);
                Assert.False(flips(1));
                // Event 0 reacts to the 1-to-0 edge only; event 1 below reacts to 0-to-1 only.
                Assert.True(flips(0));
                Assert.False(flips(0));
                Assert.False(flips(1));

                seqTab.groupBoxTrigger.comboEvent.SelectedIndex = 1;
                Assert.False(flips(0));
                Assert.True(flips(1));
                Assert.False(flips(1));

                com.GPIOconfigMCU.GPIO_0_STATE = state;
                seqTab.CheckEvent();
            });
            // Not armed: an edge sends nothing.
            Assert.Empty(BoardLog.Since(mark));
        }
    }
}
