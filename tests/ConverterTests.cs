/*
 * Drives the converter window end to end against the board shared by the "board" collection
 * fixture. Each test works its controls on the UI thread through ConnectedApp, then checks what
 * the window shows and, through BoardLog, the frames and data words the board printed. A test
 * takes a BoardLog mark before acting, so only lines printed afterwards are matched, in order,
 * with other lines allowed between them. Tests that switch interface or change the word length
 * restore SPI and length index 1 in finally blocks, because later tests use the same window.
 * Actions that may open a modal dialog go through Begin, because Do would block until the dialog
 * closed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClosedXML.Excel;
using Converter;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the converter window does, opened from the program connected to the board stand-in.
    /// </summary>
    [Collection("board")]
    public class ConverterTests
    {
        /// <summary>
        /// After Clear, the sent and received logs hold just this header line. Each word then
        /// follows on its own line as hex, decimal, ASCII and binary, separated by tabs.
        /// </summary>
        const string HEADER = "HEX\tDEC\tASCII\tBIN\t";

        ConnectedApp app;
        /// <summary>
        /// Taken once from the shared fixture, so every test here works on the same converter
        /// window and its leftover state.
        /// </summary>
        Conv conv;

        public ConverterTests(ConnectedApp app)
        {
            this.app = app;
            this.conv = app.conv;
        }

        /// <summary>
        /// Each call makes a new folder with a unique name under the temp path, so a fixed name
        /// such as "seq.txt" cannot collide between tests or runs.
        /// </summary>
        static string TempFile(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), "convertertests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// Fills the decimal boxes from the first, one value per box, then clicks Send. Boxes past
        /// the given values keep their old text. It touches controls, so callers run it on the UI
        /// thread through Do or Begin.
        /// </summary>
        void Send(GroupBoxNumberX numbers, params string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                numbers.groupBoxesNumbers[i].textBoxDEC.Text = values[i];
            }
            App.Click(numbers.buttonSend);
        }

        [Fact]
        public void SpiSettingsAreSentToTheBoard()
        {
            int mark = BoardLog.Mark();
            app.OpenConverter(DefaultConfig.TABPAGE_INDEX_SPI);
            GroupBoxConfigSPI config = conv.tabPageSPI.groupBoxConfig;
            app.Do(() =>
            {
                // Each combo change is expected on the board as its own frame, with the chosen
                // index as its first byte.
                config.comboCPOL.SelectedIndex = 1;
                config.comboSpeed.SelectedIndex = 3;
                config.comboLength.SelectedIndex = 2;
                // Length index 2 leaves the first three of the four number boxes enabled.
                Assert.Equal(new[] { true, true, true, false }, conv.tabPageSPI.groupBoxNb.groupBoxesNumbers.Select(b => b.Enabled));
                // Putting length, speed and polarity back to indexes 1, 5 and 0 leaves the shared
                // window as the other tests expect it.
                config.comboLength.SelectedIndex = 1;
                config.comboSpeed.SelectedIndex = 5;
                config.comboCPOL.SelectedIndex = 0;
            });
            BoardLog.WaitFor(mark, "frame 20: 1 0 0 0", "frame 24: 3 0 0 0", "frame 22: 2 0 0 0", "frame 22: 1 0 0 0", "frame 24: 5 0 0 0", "frame 20: 0 0 0 0");
        }

        [Fact]
        public void ToSendBytesAreSentLoggedAndRangeChecked()
        {
            app.OpenConverter(DefaultConfig.TABPAGE_INDEX_SPI);
            TabPageSPI spi = conv.tabPageSPI;
            app.Do(() =>
            {
                // Clearing both logs first means the sent log holds only the header and the new
                // word, so it can be compared exactly.
                App.Click(spi.groupBoxSent.buttonClear);
                App.Click(spi.groupBoxReceived.buttonClear);
            });
            int mark = BoardLog.Mark();
            // With length index 1, two boxes form one word. 65 (0x41) and 66 (0x42) give 0x4142,
            // which is 16706, binary 100000101000010, shown in ASCII as "BA".
            app.Do(() => Send(spi.groupBoxNb, "65", "66"));
            // The board's line for the word carries the value it answered after "answer 0x". That
            // hex text is kept to check the received log.
            string answer = BoardLog.WaitFor(mark, "SPI word 0x4142")[0].Split(new[] { "answer 0x" }, StringSplitOptions.None)[1];
            app.Do(() => Assert.Equal(HEADER + "\n4142\t16706\tBA\t100000101000010\n", spi.groupBoxSent.textBox.Text));
            // Three lines: the header, the one received word, and the empty string after the last
            // newline.
            Assert.Equal(3, App.WaitFor(() => app.Get(() => spi.groupBoxReceived.textBox.Lines.Length)));
            Assert.Equal(Convert.ToInt32(answer, 16).ToString(), app.Get(() => spi.groupBoxReceived.textBox.Lines[1]).Split('\t')[1]);

            // 255 fits a byte and goes out without a message; 256 or no number, in any active box,
            // gets the wrong-value messages and nothing goes out.
            mark = BoardLog.Mark();
            // For 255 only the first box changes and the second still holds 66, so 0xFF42 goes
            // out. Begin is used because a bad value would open a modal box.
            app.Begin(() => Send(spi.groupBoxNb, "255"));
            BoardLog.WaitFor(mark, "SPI word 0xFF42");
            app.Do(() => Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Modal));
            // The last case puts the bad value in the second box, so a valid first box does not
            // let the send through.
            foreach (string[] values in new[] { new[] { "256" }, new[] { "x" }, new[] { "65", "256" } })
            {
                app.Begin(() => Send(spi.groupBoxNb, values));
                // Each rejected send opens two message boxes in turn, closed here one after the
                // other.
                Assert.Equal("Please use correct DECimal value!", app.CloseMessageBox());
                Assert.Equal("Incorrect number format!", app.CloseMessageBox());
            }
            // After the pause, the one line since mark must be the 0xFF42 word, so none of the
            // three rejected sends reached the board.
            Thread.Sleep(300);
            Assert.Single(BoardLog.Since(mark));

            // One box takes 0..255 too; four boxes make one unsigned number.
            GroupBoxConfigSPI config = conv.tabPageSPI.groupBoxConfig;
            try
            {
                // Length index 0 sends a single byte, which the board logs as a data line rather
                // than as an SPI word.
                app.Begin(() => { config.comboLength.SelectedIndex = 0; Send(spi.groupBoxNb, "65"); });
                BoardLog.WaitFor(mark, "data (mode 1): 41, echoed");
                app.Do(() =>
                {
                    Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Modal);
                    config.comboLength.SelectedIndex = 3;
                    // Boxes 200, 0, 0, 1 form 0xC8000001. Read unsigned this is 3355443201; a
                    // signed 32-bit reading would be negative.
                    Send(spi.groupBoxNb, "200", "0", "0", "1");
                    Assert.Contains("C8000001\t3355443201\t", spi.groupBoxSent.textBox.Text);
                });
            }
            finally
            {
                // Restores the two-box length that the shared window is expected to keep.
                app.Do(() => config.comboLength.SelectedIndex = 1);
            }

            // A word cut across two reads waits for its last byte.
            mark = BoardLog.Mark();
            // Three bytes sent straight through the COM interface make one full word and half of a
            // second one.
            app.Do(() => { App.Click(spi.groupBoxReceived.buttonClear); app.com.SendBytes(new byte[] { 0x12, 0x34, 0x56 }); });
            BoardLog.WaitFor(mark, "12-34-56, echoed");
            // The pause lets the first three bytes come back before the last byte goes, so the
            // second word really arrives across two reads.
            Thread.Sleep(200);
            app.Do(() => app.com.SendBytes(new byte[] { 0x78 }));
            // Four lines means the header, 0x1234 = 4660, 0x5678 = 22136 and the trailing empty
            // line. So 0x56 waited for 0x78 and was not shown alone.
            Assert.Equal(4, App.WaitFor(() => app.Get(() => spi.groupBoxReceived.textBox.Lines.Length)));
            Assert.Equal(new[] { "4660", "22136" }, app.Get(() => spi.groupBoxReceived.textBox.Lines.Skip(1).Take(2).Select(l => l.Split('\t')[1]).ToArray()));
        }

        [Fact]
        public void LogsClearSaveAndExportToExcel()
        {
            app.OpenConverter(DefaultConfig.TABPAGE_INDEX_SPI);
            TabPageSPI spi = conv.tabPageSPI;
            app.Do(() =>
            {
                App.Click(spi.groupBoxSent.buttonClear);
                App.Click(spi.groupBoxReceived.buttonClear);
                Assert.Equal(HEADER + "\n", spi.groupBoxSent.textBox.Text);
                // 2 and 0 form 0x0200, which is 512, binary 1000000000. Its ASCII cell comes out
                // empty in the export.
                Send(spi.groupBoxNb, "2", "0");
            });
            Assert.Equal(3, App.WaitFor(() => app.Get(() => spi.groupBoxReceived.textBox.Lines.Length)));

            string path = TempFile("sent.txt");
            app.Begin(() => App.Click(spi.groupBoxSent.buttonSave));
            app.AnswerFileDialog(path);
            // The saved file must match the sent log's text character for character.
            Assert.Equal(app.Get(() => spi.groupBoxSent.textBox.Text), File.ReadAllText(path));

            // Starting one second early lets a workbook written within the same second still pass
            // the LastWriteTime filter.
            DateTime start = DateTime.Now.AddSeconds(-1);
            string[] received = app.Get(() => spi.groupBoxReceived.textBox.Lines[1]).Split('\t');
            app.Do(() => App.Click(spi.groupBoxReceived.buttonSaveExcel));
            // The export writes Book_*.xlsx into the temp folder without a dialog. The newest such
            // file written since start is taken, and Last throws if there is none.
            FileInfo saved = new DirectoryInfo(Path.GetTempPath()).GetFiles("Book_*.xlsx").Where(f => f.LastWriteTime >= start).OrderBy(f => f.LastWriteTime).Last();
            using (XLWorkbook book = new XLWorkbook(saved.FullName))
            {
                IXLWorksheet log = book.Worksheet(1);
                Assert.Equal("Converter_log", log.Name);
                // Sent words sit in columns A to D and received words in G to J. Row 1 holds
                // headers and row 2 the first word.
                Assert.Equal(new[] { "HEX - TX", "DEC - TX", "ASCII - TX", "BIN - TX" }, "ABCD".Select(c => log.Cell(1, c.ToString()).GetString()));
                Assert.Equal(new[] { "0200", "512", "", "1000000000" }, "ABCD".Select(c => log.Cell(2, c.ToString()).GetString()));
                Assert.Equal(new[] { "HEX - RX", "DEC - RX", "ASCII - RX", "BIN - RX" }, "GHIJ".Select(c => log.Cell(1, c.ToString()).GetString()));
                Assert.Equal(received, "GHIJ".Select(c => log.Cell(2, c.ToString()).GetString()));
                IXLWorksheet data = book.Worksheet("Log_data");
                // The second sheet labels the firmware and the time. Only the firmware's value is
                // checked.
                Assert.Equal("Firmware:", data.Cell(1, "A").GetString());
                Assert.Equal("0.9", data.Cell(1, "B").GetString());
                Assert.Equal("TimeDate:", data.Cell(2, "A").GetString());
            }
        }

        [Fact]
        public void SequencesLoadFromTextOrExcelAndAreSent()
        {
            app.OpenConverter(DefaultConfig.TABPAGE_INDEX_SPI);
            GroupBoxSequence seq = conv.tabPageSPI.groupBoxSeq;
            string text = TempFile("seq.txt");
            // Text lines are loaded as they stand, including text after the hex value.
            File.WriteAllText(text, "0200 first\n0400\n");
            string excel = TempFile("seq.xlsx");
            using (XLWorkbook book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.Worksheets.Add("Sequence");
                sheet.Cell(1, "A").SetValue("0600");
                sheet.Cell(2, "A").SetValue("0800");
                // Row 3 is left empty, and the loaded sequence holds only 0600 and 0800, so
                // loading stops at the first empty cell.
                sheet.Cell(4, "A").SetValue("0A00");
                book.SaveAs(excel);
            }

            app.Begin(() => App.Click(seq.buttonLoadSeq));
            app.AnswerFileDialog(text);
            Assert.Equal(new[] { "0200 first", "0400" }, app.Get(() => seq.textBox.Lines));
            app.Begin(() => App.Click(seq.buttonLoadSeq));
            app.AnswerFileDialog(excel);
            app.Do(() =>
            {
                Assert.Equal(new[] { "0600", "0800" }, seq.textBox.Lines);
                // The recent list ends with the two files in load order, and the list view shows
                // recentPaths in the same order.
                Assert.Equal(new[] { text, excel }, seq.recentPaths.Skip(seq.recentPaths.Count - 2));
                Assert.Equal(seq.recentPaths, seq.listViewFiles.Items.Cast<ListViewItem>().Select(i => i.Text));

                seq.listViewFiles.Items[seq.recentPaths.IndexOf(text)].Selected = true;
                // Double-clicking the text file's entry loads its lines again.
                App.Raise(seq.listViewFiles, "OnDoubleClick", EventArgs.Empty);
                Assert.Equal(new[] { "0200 first", "0400" }, seq.textBox.Lines);
            });

            int mark = BoardLog.Mark();
            app.Do(() => App.Click(seq.buttonSendSequence));
            // The first line goes out as 0x0200, so the text after the value is not sent.
            BoardLog.WaitFor(mark, "SPI word 0x0200", "SPI word 0x0400");

            // Send in loop opens the period chooser as a modal dialog, so it is started with
            // Begin.
            app.Begin(() => App.Click(seq.buttonSendInLoop));
            Assert.Same(seq.formChoosePeriod, app.WaitForDialog());
            mark = BoardLog.Mark();
            app.Do(() => App.Click(seq.buttonPeriod));
            // Three rounds of both words show that the loop repeats.
            BoardLog.WaitFor(mark, "0x0200", "0x0400", "0x0200", "0x0400", "0x0200", "0x0400");
            app.Do(() => seq.formChoosePeriod.Close());
            // The first pause lets words already under way arrive. Nothing printed in the next 500
            // ms shows that closing the chooser stopped the loop.
            Thread.Sleep(300);
            mark = BoardLog.Mark();
            Thread.Sleep(500);
            Assert.Empty(BoardLog.Since(mark));
        }

        [Fact]
        public void UartSendsAStringAndShowsTheCharactersReceived()
        {
            int mark = BoardLog.Mark();
            // The mark is taken before switching, so the check at the end also sees the frames
            // from both interface switches.
            app.SelectInterface(DefaultConfig.TABPAGE_INDEX_UART);
            TabPageUART uart = conv.tabPageUART;
            try
            {
                app.Do(() =>
                {
                    uart.groupBoxString.textBoxString.Text = "Hi";
                    App.Click(uart.groupBoxString.buttonSend);
                    // One line per character: "H" is 0x48 = 72 = 1001000, and "i" is 0x69 = 105 =
                    // 1101001.
                    Assert.EndsWith("48\t72\tH\t1001000\n69\t105\ti\t1101001\n", uart.groupBoxSent.textBox.Text);
                });
                BoardLog.WaitFor(mark, "data (mode 2): 48-69, echoed");
                // The board echoes both bytes, and the received log shows them the same way.
                Assert.True(App.WaitFor(() => app.Get(() => uart.groupBoxReceived.textBox.Text.EndsWith("48\t72\tH\t1001000\n69\t105\ti\t1101001\n"))));

                // A character that does not fit a byte sends nothing.
                int sent = BoardLog.Mark();
                // The euro sign is U+20AC, above 255, so the whole string is refused. The board
                // log and the sent log both stay unchanged.
                app.Begin(() => { uart.groupBoxString.textBoxString.Text = "H\u20AC"; App.Click(uart.groupBoxString.buttonSend); });
                Assert.Equal("Please use characters with codes 0 to 255!", app.CloseMessageBox());
                Thread.Sleep(300);
                Assert.Empty(BoardLog.Since(sent));
                Assert.EndsWith("i\t1101001\n", app.Get(() => uart.groupBoxSent.textBox.Text));
            }
            finally
            {
                // Returning to SPI in finally keeps the shared window on the interface the other
                // tests expect.
                app.SelectInterface(DefaultConfig.TABPAGE_INDEX_SPI);
            }
            BoardLog.WaitFor(mark, "frame 2: 10 20 30 40", "frame 1: 1 2 3 4");
        }

        [Fact]
        public void IOsTabDrivesAndShowsThePins()
        {
            app.OpenConverter(DefaultConfig.TABPAGE_INDEX_IOs);
            TabPageIOs ios = conv.tabPageIOs;
            COM com = app.com;
            int mark = BoardLog.Mark();
            // The pin's current state is read first, so the toggle is checked against 1 - state
            // whatever state the board started in.
            int state = com.GPIOconfigMCU.GPIO_2_STATE;
            app.Do(() =>
            {
                // Combo 5 sets pin 5's direction and button 2 toggles pin 2. In both expected
                // frames the pin number is the first byte.
                ios.groupBoxGPIOs.combos[5].SelectedIndex = 1;
                App.Click(ios.groupBoxGPIOs.buttons[2]);
            });
            BoardLog.WaitFor(mark, "frame 40: 5 1 0 0", "frame 41: 2 " + (1 - state) + " 0 0");
            // The text box shows the new state only once the board has reported it, hence the
            // wait.
            Assert.True(App.WaitFor(() => app.Get(() => ios.groupBoxGPIOs.textBoxes[2].Text == (1 - state).ToString())));
            Assert.Equal(1, com.GPIOconfigMCU.GPIO_5_DIR);

            // Slider 0 at 2048: its tooltip gives the volts, its release sends the value, and a
            // single measurement reads it back on analog input 0.
            TrackBar slider = ios.groupBoxAnOUT.sliders[0];
            app.Do(() =>
            {
                // 2048 of 4096 steps at 3.3 V is 1.65 V. The expected tooltip uses the same float
                // expression, so its formatting matches.
                slider.Value = 2048;
                App.Raise(slider, "OnScroll", EventArgs.Empty);
                Assert.Equal("2048" + Environment.NewLine + (2048 * (3.3f / 4096)).ToString() + " V", ios.groupBoxAnOUT.toolTip.GetToolTip(slider));
                // The value goes to the board on mouse release, not while scrolling. The single
                // measurement then asks for a reading.
                App.Raise(slider, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                App.Click(App.Field<Button>(ios.groupBoxConfig, "buttonSingleMeasurement"));
            });
            BoardLog.WaitFor(mark, "frame 60: 0 0 8 0", "frame 82: 0 0 0 0");
            // Analog input 0 must show the same voltage rounded to three decimals.
            Assert.True(App.WaitFor(() => app.Get(() => ios.groupBoxAnIN.textBoxes[0].Text == Math.Round(2048 * (3.3f / 4096) * 1.0, 3).ToString())));

            app.Do(() =>
            {
                // Each of these steps is expected as its own frame, in order. Refresh periods and
                // pin 5 are put back to index 0, so the window ends as it was found.
                App.Click(ios.groupBoxSquareOUT.buttonONOFF);
                ios.groupBoxSquareOUT.comboFrequency.SelectedIndex = 0;
                App.Click(ios.groupBoxSquareOUT.buttonONOFF);
                ios.groupBoxSquareOUT.comboFrequency.SelectedIndex = 2;
                ios.groupBoxConfig.comboRefreshPeriodAnalog.SelectedIndex = 3;
                ios.groupBoxConfig.comboRefreshPeriodDigital.SelectedIndex = 4;
                ios.groupBoxConfig.comboRefreshPeriodAnalog.SelectedIndex = 0;
                ios.groupBoxConfig.comboRefreshPeriodDigital.SelectedIndex = 0;
                App.Click(App.Field<Button>(ios.groupBoxConfig, "buttonPurgeBuffers"));
                ios.groupBoxGPIOs.combos[5].SelectedIndex = 0;
            });
            BoardLog.WaitFor(mark, "frame 42: 1 0 0 0", "frame 43: 0 0 0 0", "frame 42: 0 0 0 0", "frame 43: 2 0 0 0",
                "frame 80: 3 0 0 0", "frame 81: 4 0 0 0", "frame 80: 0 0 0 0", "frame 81: 0 0 0 0", "frame 10: 0 0 0 0");
        }

        [Fact]
        public void TriggerSendsTheChosenSequenceAndShowsTheSpiTab()
        {
            app.OpenConverter(DefaultConfig.TABPAGE_INDEX_SEQ);
            TabPageSequence seqTab = conv.tabPageSeq;
            Button toggle = conv.tabPageIOs.groupBoxGPIOs.buttons[3];
            // Pin 3 must start low so that the toggle below gives a rising edge. If it is high, it
            // is toggled once and the test waits for the board to report 0.
            if (app.com.GPIOconfigMCU.GPIO_3_STATE == 1)
            {
                app.Do(() => App.Click(toggle));
                Assert.True(App.WaitFor(() => app.com.GPIOconfigMCU.GPIO_3_STATE == 0));
            }
            app.Do(() =>
            {
                seqTab.groupBoxTrigger.comboGPIO.SelectedIndex = 3;
                seqTab.groupBoxTrigger.comboEvent.SelectedIndex = 1;
                // Sequence index 1 together with text in the second sequence box means the trigger
                // should send 0x0600.
                seqTab.groupBoxTrigger.comboSequence.SelectedIndex = 1;
                seqTab.groupBoxSeq2.textBox.Text = "0600";
                App.Click(seqTab.buttonActivate);
            });
            // The trigger light changes on the UI thread, as the tab does.
            int uiThread = app.Get(() => Thread.CurrentThread.ManagedThreadId);
            int changedOn = 0;
            // Records the thread each BackColorChanged runs on, to compare with the UI thread's
            // id.
            EventHandler changed = (s, e) => changedOn = Thread.CurrentThread.ManagedThreadId;
            seqTab.labelTrigger.BackColorChanged += changed;
            try
            {
                // The pin rises, as the board reports it after a toggle from the hidden IOs tab.
                int mark = BoardLog.Mark();
                app.Do(() => App.Click(toggle));
                // The toggle's frame must come first, followed by the frames the trigger sets off
                // and the 0x0600 word.
                BoardLog.WaitFor(mark, "frame 41: 3 1 0 0", "frame 1: 1 2 3 4", "SPI word 0x0600");
                // The window switches to the SPI tab within three seconds.
                Assert.Equal(DefaultConfig.TABPAGE_INDEX_SPI, App.WaitFor(() => app.Get(() => conv.tabControl.SelectedIndex), 3000));
                Assert.Equal(uiThread, changedOn);
            }
            finally
            {
                seqTab.labelTrigger.BackColorChanged -= changed;
                // Clicking Activate again turns the trigger off for later tests.
                app.Do(() => App.Click(seqTab.buttonActivate));
            }
        }

        [Fact]
        public void I2cTabHasTheSpiPanelsOnItsOwnInterface()
        {
            int mark = BoardLog.Mark();
            app.SelectInterface(DefaultConfig.TABPAGE_INDEX_I2C);
            TabPageI2C i2c = conv.tabPageI2C;
            try
            {
                app.Do(() =>
                {
                    Assert.Equal("I2C Converter", i2c.Text);
                    // Each CPHA selection must reach the board as its own frame, with the chosen
                    // index.
                    i2c.groupBoxConfig.comboCPHA.SelectedIndex = 0;
                    i2c.groupBoxConfig.comboCPHA.SelectedIndex = 1;
                    Send(i2c.groupBoxNb, "7", "9");
                    // 7 and 9 form 0x0709 = 1801, binary 11100001001, with an empty ASCII column.
                    Assert.EndsWith("0709\t1801\t\t11100001001\n", i2c.groupBoxSent.textBox.Text);
                });
                BoardLog.WaitFor(mark, "frame 3: 2 4 6 8", "frame 21: 0 0 0 0", "frame 21: 1 0 0 0", "data (mode 3): 07-09, echoed");
            }
            finally
            {
                app.SelectInterface(DefaultConfig.TABPAGE_INDEX_SPI);
            }
        }

        [Fact]
        public void DebugWindowSendsAHandMadeFrame()
        {
            app.OpenConverter(DefaultConfig.TABPAGE_INDEX_SPI);
            COM com = app.com;
            app.Do(() => App.Click(conv.buttonDebug));
            Form debug = App.WaitFor(() => app.Get(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Debug" && f.Visible)));
            int mark = BoardLog.Mark();
            app.Do(() =>
            {
                // The debug controls are private fields of COM, read by reflection. The ID and
                // byte indexes selected here show up as the frame ID and first byte in the board
                // log.
                App.Field<ComboBox>(com, "comboID").SelectedIndex = 43;
                App.Field<ComboBox>(com, "comboByte0").SelectedIndex = 1;
                App.Click(App.Field<Button>(com, "buttonSend"));
                App.Field<ComboBox>(com, "comboByte0").SelectedIndex = 2;
                App.Click(App.Field<Button>(com, "buttonSend"));
                App.Field<ComboBox>(com, "comboID").SelectedIndex = 100;
                App.Field<ComboBox>(com, "comboByte0").SelectedIndex = 4;
                App.Click(App.Field<Button>(com, "buttonSend"));
            });
            BoardLog.WaitFor(mark, "frame 43: 1 0 0 0", "frame 43: 2 0 0 0", "frame 100: 4 0 0 0");
            TextBox received = App.Field<TextBox>(com, "textBoxDebug");
            // On failure the assertion message shows the whole debug text.
            Assert.True(App.WaitFor(() => app.Get(() => received.Lines.Contains("1\t1\t0\t0\t0\t2"))), received.Text);
            // Frames that arrive after the window is closed are still processed.
            app.Do(() => { debug.Close(); com.conStatus = 4; com.SendConfigMessage(100, 4, 0, 0, 0); });
            Assert.True(App.WaitFor(() => app.Get(() => com.conStatus == 1)));
        }

        [Fact]
        public void SeveralBoardsLetTheUserChooseThePort()
        {
            // The program finds board ports under this registry path. The added entry's PortName
            // points at the new pseudo-terminal.
            string key = @"SYSTEM\CurrentControlSet\Enum\USB\VID_2504&PID_0300\STANDIN_ttyUSB8";
            // socat joins two raw pseudo-terminals, one linked at /dev/ttyUSB8. Nothing on the
            // other end answers.
            Process socat = Process.Start("socat", "pty,raw,echo=0,link=/dev/ttyUSB8 pty,raw,echo=0,link=" + TempFile("second-board"));
            Assert.True(App.WaitFor(() => File.Exists("/dev/ttyUSB8")));
            Registry.LocalMachine.CreateSubKey(key + @"\Device Parameters").SetValue("PortName", "/dev/ttyUSB8");
            try
            {
                // A separate App, apart from the shared fixture, is disposed at the end, so its
                // port and timers are closed.
                using (App fresh = new App())
                {
                    int mark = BoardLog.Mark();
                    fresh.Begin(() => App.Click(fresh.interf.panelSelectDevice.buttonConnect));
                    // With two matching devices the program first shows a message box, then opens
                    // the port chooser.
                    Assert.StartsWith("More devices with the same PID/VID detected.", fresh.CloseMessageBox());
                    Form chooser = fresh.WaitForDialog();
                    fresh.Do(() =>
                    {
                        ComboBox ports = chooser.Controls.OfType<ComboBox>().Single();
                        Assert.Equal(new[] { "/dev/ttyUSB8", "/dev/ttyUSB9" }, ports.Items.Cast<string>().OrderBy(p => p));
                        ports.SelectedItem = "/dev/ttyUSB8";
                        App.Click(chooser.Controls.OfType<Button>().Single(b => b.Text == "Choose Port"));
                    });
                    // The main layout panel becomes the form's first control once a port has been
                    // chosen.
                    Assert.True(App.WaitFor(() => fresh.Get(() => fresh.form.Controls[0] == fresh.interf.layoutPanelMain)));
                    Assert.Equal("/dev/ttyUSB8", fresh.interf.comInterface.serPort.PortName);
                    // The program stays at conStatus 2 on the chosen port. The board log stays
                    // empty because the board is not on that port.
                    Assert.Equal(2, fresh.interf.comInterface.conStatus);
                    Thread.Sleep(300);
                    Assert.Empty(BoardLog.Since(mark));
                }
            }
            finally
            {
                // Removes the registry entry and the extra port, even when an assertion has
                // failed.
                Registry.LocalMachine.DeleteSubKeyTree(key);
                socat.Kill();
            }
        }
    }
}
