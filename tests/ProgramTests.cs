/*
 * Drives the register GUI end to end through one shared, connected program instance and checks
 * either the controls' state or the SPI words that the board log records. The tests get that
 * instance through the "board" collection, so several of them put back what they change: tab
 * selections, ticks, refresh settings and form size. Before an action, board-log checks take a
 * mark and then wait for lines after it, so only the traffic that the action causes is counted.
 * The static helpers Bits, Tick and SetBits are also used by RuleTests. Tests that need a failing
 * setup build a fresh App rather than changing the shared one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using FS6500_2;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the register GUI does, through the program connected to the board stand-in.
    /// </summary>
    [Collection("board")]
    public class ProgramTests
    {
        /// <summary>
        /// The shared connected program from the collection fixture, so the register and connection
        /// state one test leaves behind is what the next test starts from.
        /// </summary>
        ConnectedApp app;
        /// <summary>
        /// Cached from app.interf; registers, tab controls, menu and COM layer are all reached
        /// through it.
        /// </summary>
        Interface interf;

        public ProgramTests(ConnectedApp app)
        {
            this.app = app;
            this.interf = app.interf;
        }

        /// <summary>
        /// The bit buttons' states, first button (most significant bit) first.
        /// </summary>
        internal static string Bits(IEnumerable<CheckBox> buttons)
        {
            // The string follows the list order, so a register showing 0xA5 gives "10100101" only
            // because index 0 is the top bit.
            return string.Concat(buttons.Select(b => b.Checked ? "1" : "0"));
        }

        /// <summary>
        /// Ticks exactly the given registers' check boxes.
        /// </summary>
        internal static void Tick(IEnumerable<RegRead> regs, params int[] ticked)
        {
            // The index counts registers across all tab pages, not within one page, so Tick(regs,
            // 1, 2) ticks regs[1] and regs[2] wherever they sit.
            int i = 0;
            foreach (RegRead reg in regs)
            {
                // Every box is set, ticked or not, so calling with no indices clears all ticks.
                reg.checkBox.Checked = ticked.Contains(i++);
            }
        }

        /// <summary>
        /// Clicks the enabled buttons whose state differs from value, the first being the top bit.
        /// </summary>
        internal static void SetBits(RegRead reg, int value)
        {
            // Button j is compared with bit Count - 1 - j of value, so with eight buttons and 0x5B
            // (01011011) buttons 1, 3, 4, 6 and 7 end up checked.
            for (int j = 0; j < reg.buttons.Count; j++)
            {
                // Only buttons that differ are clicked, because a click changes the state.
                // Disabled (read-only) buttons are skipped and keep their state, so the register
                // may not end up equal to value.
                if (reg.buttons[j].Enabled && reg.buttons[j].Checked != (((value >> (reg.buttons.Count - 1 - j)) & 1) == 1))
                {
                    App.Click(reg.buttons[j]);
                }
            }
        }

        [Fact]
        public void StartShowsTheConnectPanel()
        {
            // Runs the program's own entry point on a background thread, so a second Form1 starts
            // with its own message loop; as a background thread it can't keep the test process
            // alive.
            Thread main = new Thread(() => typeof(Form1).Assembly.EntryPoint.Invoke(null, null));
            main.IsBackground = true;
            main.Start();
            // Waits for a visible Form1 other than the shared one, which is the form the entry
            // point opened.
            Form1 started = App.WaitFor(() => app.Get(() => Application.OpenForms.OfType<Form1>().FirstOrDefault(f => f != app.form && f.Visible)));
            Assert.NotNull(started);
            // The started form belongs to the other thread, so its controls are read through its
            // own Invoke.
            started.Invoke((Action)(() =>
            {
                Assert.Equal("Register GUI", started.Text);
                Assert.Same(started.interf.panelSelectDevice, started.Controls[0]);
                Assert.Equal("Connect", started.interf.panelSelectDevice.buttonConnect.Text);
                // Closing the form ends that thread's message loop, so the entry point returns and
                // Join succeeds within five seconds.
                started.Close();
            }));
            Assert.True(main.Join(5000));
        }

        [Fact]
        public void ConnectBuildsTheRegisterGui()
        {
            app.Do(() =>
            {
                // After connecting, the title carries the device name and the main layout panel
                // has replaced the select-device panel as the first control.
                Assert.Equal("Register GUI - DEMO-REG-16", app.form.Text);
                Assert.Same(interf.layoutPanelMain, app.form.Controls[0]);
                Assert.Equal(new[] { "Read 1", "Read 2" }, interf.tabControlRead.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal(new[] { "Write 1", "Write 2" }, interf.tabControlWrite.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal("R_CTRL_1", interf.regsRead[1].regLabel.Text);
                // regsRead[4] sits on the second read page (index 1), so register indexes run on
                // across pages.
                Assert.Same(interf.tabControlRead.tabPagesRead[1].tableLayoutPanel, interf.regsRead[4].regLabel.Parent);
            });
            Assert.Equal(1, app.com.conStatus);
        }

        [Fact]
        public void ReadShowsTheTickedRegistersAndTheStatusAsBits()
        {
            // Status (register 0) 0x81 and registers 1 and 2 0xA5 and 0x3C are written over SPI
            // first, and their replies handled before the Read queues its registers.
            int mark = BoardLog.Mark();
            // Each byte pair is one 16-bit word, high byte first: 0x80 | address << 1, then data.
            // So 0x82, 0xA5 is the word 0x82A5, which writes 0xA5 to address 1.
            app.Do(() => app.com.SendBytes(new byte[] { 0x80, 0x81, 0x82, 0xA5, 0x84, 0x3C }));
            BoardLog.WaitFor(mark, "write address 0", "write address 1", "write address 2");
            // Gives the three write replies time to arrive, so they are not paired with the read
            // registers queued next.
            Thread.Sleep(300);
            mark = BoardLog.Mark();
            app.Do(() =>
            {
                interf.tabControlRead.SelectedIndex = 0;
                Tick(interf.regsRead, 1, 2);
                App.Click(interf.commonButtonsRead.buttonSend);
            });
            // Read words carry the address from bit 9 up with bit 15 clear: 1 << 9 is 0x0200 and 2
            // << 9 is 0x0400.
            string[] lines = BoardLog.WaitFor(mark, "SPI word 0x0200: read address 1", "SPI word 0x0400: read address 2");
            // Only two words go out, so the status register is not read on its own; its bits come
            // from the replies.
            Assert.Equal(2, lines.Length);
            // The GUI updates after the replies arrive, so the check is polled until the status
            // shows 0x81 as written.
            Assert.True(App.WaitFor(() => app.Get(() => Bits(interf.regsRead[1].buttons) == "10100101" && Bits(interf.regsRead[2].buttons) == "00111100" && Bits(interf.regStatus.buttons) == "10000001")));
        }

        [Fact]
        public void WriteSendsAddressMaskSecureBitsAndParity()
        {
            int mark = BoardLog.Mark();
            app.Do(() =>
            {
                // Ticks only register 1 on write page 0, so the send produces a single word.
                interf.tabControlWrite.SelectedIndex = 0;
                Tick(interf.regsWrite, 1);
                SetBits(interf.regsWrite[1], 0x5B);
                App.Click(interf.commonButtonsWrite.buttonSend);
            });
            // 0x8000 write mask, address 1 << 9, data 0x5B: seven ones, already odd, so parity
            // bit 8 stays clear.
            BoardLog.WaitFor(mark, "SPI word 0x825B: write address 1");

            app.Do(() =>
            {
                interf.tabControlWrite.SelectedIndex = 1;
                Tick(interf.regsWrite, 3);
                SetBits(interf.regsWrite[3], 0);
                App.Click(interf.regsWrite[3].buttons[0]);
                App.Click(interf.commonButtonsWrite.buttonSend);
                // Puts write page 0 back for the next step and for later tests.
                interf.tabControlWrite.SelectedIndex = 0;
            });
            // Address 3, top nibble 1000 and its secure low nibble 1110: seven ones, no parity bit.
            // W_CTRL_1 with its initial bits 2 and 0 has four ones, so parity bit 8 is set.
            BoardLog.WaitFor(mark, "SPI word 0x825B: write address 1", "SPI word 0x868E: write address 3");
            app.Do(() =>
            {
                // Ticking only register 1 also unticks register 3, so just one word is sent.
                Tick(interf.regsWrite, 1);
                // 0x05 has two ones; with bit 15 and address bit 9 that makes four, so parity bit
                // 8 is added, giving 0x8305.
                SetBits(interf.regsWrite[1], 0x05);
                App.Click(interf.commonButtonsWrite.buttonSend);
            });
            BoardLog.WaitFor(mark, "SPI word 0x868E: write address 3", "SPI word 0x8305: write address 1");
        }

        [Fact]
        public void SecureBitsMirrorWhileClicked()
        {
            // Write register 3's lower four buttons follow its upper four, as the comment below
            // describes.
            RegRead secure = interf.regsWrite[3];
            app.Do(() =>
            {
                // Clearing first means each expected string follows from the upper four buttons
                // alone.
                SetBits(secure, 0);
                // Buttons 4 and 5 show buttons 2 and 3 inverted, buttons 6 and 7 copy buttons 0 and 1.
                App.Click(secure.buttons[2]);
                // Buttons 0-3 are 0010, so buttons 4 and 5 invert bits 2 and 3 to 01 and buttons 6
                // and 7 copy bits 0 and 1 as 00, giving 00100100.
                Assert.Equal("00100100", Bits(secure.buttons));
                App.Click(secure.buttons[1]);
                Assert.Equal("01100101", Bits(secure.buttons));
                App.Click(secure.buttons[3]);
                Assert.Equal("01110001", Bits(secure.buttons));
                App.Click(secure.buttons[2]);
                Assert.Equal("01011001", Bits(secure.buttons));
            });
        }

        [Fact]
        public void CheckAllTicksTheSelectedPageOnly()
        {
            app.Do(() =>
            {
                // Clears every tick on both sides, so only what checkBoxAll does is seen.
                Tick(interf.regsRead);
                Tick(interf.regsWrite);
                interf.tabControlRead.SelectedIndex = 1;
                App.Click(interf.commonButtonsRead.checkBoxAll);
                // Read page 1 holds registers 3 and 4, so only those are ticked.
                Assert.Equal(new[] { false, false, false, true, true }, interf.regsRead.Select(r => r.checkBox.Checked));
                // A second click unticks that page again.
                App.Click(interf.commonButtonsRead.checkBoxAll);
                Assert.DoesNotContain(true, interf.regsRead.Select(r => r.checkBox.Checked));

                interf.tabControlWrite.SelectedIndex = 1;
                App.Click(interf.commonButtonsWrite.checkBoxAll);
                // Write page 1 holds write registers 2 and 3.
                Assert.Equal(new[] { false, false, true, true }, interf.regsWrite.Select(r => r.checkBox.Checked));
                App.Click(interf.commonButtonsWrite.checkBoxAll);
                Assert.DoesNotContain(true, interf.regsWrite.Select(r => r.checkBox.Checked));

                interf.tabControlRead.SelectedIndex = 0;
                interf.tabControlWrite.SelectedIndex = 0;
            });
        }

        [Fact]
        public void PeriodicRefreshReadsAtThePeriodUntilStopped()
        {
            FS6500_2.MainMenu menu = interf.mainMenu;
            app.Do(() =>
            {
                Tick(interf.regsRead, 1);
                // Index 0 selects the 100 ms period that the check below counts against.
                menu.comboRefreshPeriod.SelectedIndex = 0;
                App.Click(menu.checkBoxPeriodicRefresh);
            });
            try
            {
                int mark = BoardLog.Mark();
                // 1.5 s at 100 ms allows about fifteen reads, so at least six leaves room for
                // timing jitter.
                Thread.Sleep(1500);
                string[] lines = BoardLog.Since(mark);
                // 100 ms period: well over the three reads the default 500 ms would give.
                Assert.True(lines.Count(l => l.Contains("read address 1,")) >= 6, string.Join(" | ", lines));
                // Register 3 is not ticked, and refresh-all is still off, so it is not read.
                Assert.DoesNotContain(lines, l => l.Contains("read address 3,"));

                // Refresh-all reads unticked registers too, including the status at address 0.
                app.Do(() => App.Click(menu.checkBoxRefreshAll));
                BoardLog.WaitFor(BoardLog.Mark(), "read address 0,", "read address 3,", "read address 4,");

                // A manual Read stops the periodic reads.
                app.Do(() => App.Click(interf.commonButtonsRead.buttonSend));
                // The timer itself is checked, not the board log, to show that the manual Read
                // stopped it.
                Assert.False(interf.automaticRefresh.timerRefresh.Enabled);
            }
            finally
            {
                app.Do(() =>
                {
                    // Runs even if an assertion fails, so the shared program doesn't keep polling
                    // into later tests; index 2 is put back as the period the other tests expect.
                    menu.checkBoxRefreshAll.Checked = false;
                    menu.checkBoxPeriodicRefresh.Checked = false;
                    menu.comboRefreshPeriod.SelectedIndex = 2;
                });
            }
            // Lets any read already in flight finish, then expects a full second with no board
            // traffic.
            Thread.Sleep(300);
            int stopped = BoardLog.Mark();
            Thread.Sleep(1000);
            Assert.Empty(BoardLog.Since(stopped));
        }

        [Fact]
        public void BitsShowHelpOnHoverAndReadOnlyState()
        {
            // The ToolTip is read from the interface's field, and its shown text from the
            // tooltip's own window field.
            ToolTip tips = App.Field<ToolTip>(interf, "toolTipButtons");
            app.Do(() =>
            {
                // Raising the hover event directly shows the tooltip without moving the mouse.
                App.Raise(interf.regsRead[1].buttons[0], "OnMouseHover", EventArgs.Empty);
                Assert.Equal("Control 1, bit 7", App.Field<Control>(tips, "tooltip_window").Text);
                App.Raise(interf.regsWrite[3].buttons[1], "OnMouseHover", EventArgs.Empty);
                Assert.Equal("Mode select A", App.Field<Control>(tips, "tooltip_window").Text);

                // R_CTRL_2's low bits and W_CTRL_2's bit 0 are read-only.
                Assert.Equal(new[] { true, true, true, true, false, false, false, false }, interf.regsRead[2].bitEnabled);
                // A read-only bit is shown in gray as well as being marked disabled in bitEnabled.
                Assert.Equal(Color.Gray, interf.regsRead[2].buttons[7].ForeColor);
                Assert.Equal(new[] { true, true, true, true, true, true, true, false }, interf.regsWrite[2].buttons.Select(b => b.Enabled));
            });

            // W_CTRL_1 starts with its initial bits 2 and 0 set, in the buttons and in its state.
            Form1 form = new Form1();
            form.interf.CreateInterface(Converter.DefaultConfig.GUI_XML_FILE_PATH);
            form.interf.automaticRefresh.timerRefresh.Stop();
            form.interf.automaticRefresh.timerRefreshGUI.Stop();
            Assert.Equal("00000101", Bits(form.interf.regsWrite[1].buttons));
            // The buttons show 00000101 while the register's stored state for the same bits is
            // 0xA0.
            Assert.Equal(0xA0UL, form.interf.regsWrite[1].regState);
        }

        [Fact]
        public void ResizeScalesTheReadPages()
        {
            Size before = app.Get(() => app.form.Size);
            Size last = interf.formSize;
            Size button = app.Get(() => interf.regsRead[0].buttons[0].Size);
            // Width grows by a quarter and height halves, so the two axes scale in opposite
            // directions.
            Size after = new Size(before.Width * 5 / 4, before.Height / 2);
            app.Do(() => app.form.Size = after);
            try
            {
                // In proportion to the change since the last size the interface knew.
                Size scaled = app.Get(() => interf.regsRead[0].buttons[0].Size);
                // Expected size is button × after / last. For example, a 40-wide button, last
                // width 800 and new width 1000 give 50, accepted from 48 to 52 to allow for
                // rounding.
                Assert.InRange(scaled.Width, button.Width * after.Width / last.Width - 2, button.Width * after.Width / last.Width + 2);
                Assert.InRange(scaled.Height, button.Height * after.Height / last.Height - 2, button.Height * after.Height / last.Height + 2);
            }
            finally
            {
                // Puts the size back even on failure, so later tests see the original layout.
                app.Do(() => app.form.Size = before);
            }
        }

        [Fact]
        public void ConverterButtonOpensTheConverterWindowWhichOnlyHides()
        {
            app.Do(() => App.Click(interf.mainMenu.buttonConverter));
            Assert.True(app.Get(() => app.conv.Visible));
            // Closing only hides the converter window, so the second click shows the same
            // instance, neither disposed nor rebuilt.
            app.Do(() => app.conv.Close());
            Assert.False(app.Get(() => app.conv.Visible || app.conv.IsDisposed));
            app.Do(() => App.Click(interf.mainMenu.buttonConverter));
            Assert.True(app.Get(() => app.conv.Visible));
        }

        [Fact]
        public void ConnectWithoutBoardSaysSo()
        {
            // Opens the registered device's parameters for writing and points its port at a path
            // with no board behind it, so a fresh program's connect finds nothing.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB\VID_2504&PID_0300\STANDIN_ttyUSB9\Device Parameters", true);
            key.SetValue("PortName", "/dev/ttyUSB_absent");
            try
            {
                // A separate App keeps the shared connection untouched; using disposes it before
                // the port is restored.
                using (App fresh = new App())
                {
                    fresh.Connect();
                    fresh.Do(() =>
                    {
                        Assert.Equal("No converter board found.", fresh.interf.panelSelectDevice.labelStatus.Text);
                        Assert.Same(fresh.interf.panelSelectDevice, fresh.form.Controls[0]);
                    });
                }
            }
            finally
            {
                // Restored in finally, so a failed assertion doesn't leave later tests without a
                // board.
                key.SetValue("PortName", "/dev/ttyUSB9");
                key.Close();
            }
        }

        [Fact]
        public void BadConfigFileShowsOneMessageAndStays()
        {
            // A unique temporary tree with bin and ConfigFiles side by side; the test relies on
            // the program finding ConfigFiles/ConverterConfig.xml from the bin working directory.
            string top = Path.Combine(Path.GetTempPath(), "badconfig" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(top, "bin"));
            Directory.CreateDirectory(Path.Combine(top, "ConfigFiles"));
            XmlDocument doc = new XmlDocument();
            doc.Load(Converter.DefaultConfig.GUI_XML_FILE_PATH);
            XmlNode spi = doc.SelectSingleNode("/device/configuration/parameters/configSPI");
            // The copy lacks the configSPI section, which makes it invalid when loaded on connect.
            spi.ParentNode.RemoveChild(spi);
            doc.Save(Path.Combine(top, "ConfigFiles", "ConverterConfig.xml"));

            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.Combine(top, "bin");
            try
            {
                using (App fresh = new App())
                {
                    // The click is started with Begin, and the error message box it raises is then
                    // closed by CloseMessageBox, which returns its text.
                    fresh.Begin(() => App.Click(fresh.interf.panelSelectDevice.buttonConnect));
                    Assert.Equal("XML Format deviation - Error 257!", fresh.CloseMessageBox());
                    Thread.Sleep(500);
                    fresh.Do(() =>
                    {
                        // After the pause no modal form is left, so only one message was shown; no
                        // converter was created, and the connect panel is still in front.
                        Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.Modal);
                        Assert.Null(fresh.interf.conv);
                        Assert.Same(fresh.interf.panelSelectDevice, fresh.form.Controls[0]);
                    });
                }
            }
            finally
            {
                // The working directory is restored before the temporary tree is deleted.
                Environment.CurrentDirectory = cwd;
                Directory.Delete(top, true);
            }
        }
    }
}
