using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Converter;
using FS6500_2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The program's main window on a UI thread of its own, as Program.Main runs it. Tests act on
    /// it on that thread, wait for what it shows, and answer the dialogs it opens.
    /// </summary>
    public class App : IDisposable
    {
        public Form1 form;
        public Interface interf { get { return form.interf; } }
        public Conv conv { get { return interf.conv; } }

        static Control ui;

        /// <summary>
        /// Starts the one UI thread all test windows live on, from 002_FS65002/bin beside
        /// ConfigFiles, where the README starts the program.
        /// </summary>
        static App()
        {
            Environment.CurrentDirectory = Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "..", "..", "002_FS65002", "bin");
            ManualResetEventSlim started = new ManualResetEventSlim();
            Control created = null;
            Thread thread = new Thread(() =>
            {
                created = new Control();
                created.CreateControl();
                started.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.Start();
            started.Wait();
            ui = created;
        }

        public App()
        {
            form = (Form1)ui.Invoke((Func<Form1>)(() =>
            {
                Form1 created = new Form1();
                created.Show();
                return created;
            }));
        }

        public void Do(Action action)
        {
            form.Invoke(action);
        }

        public T Get<T>(Func<T> probe)
        {
            return (T)form.Invoke(probe);
        }

        /// <summary>
        /// Starts an action that opens a modal dialog, without waiting for it.
        /// </summary>
        public void Begin(Action action)
        {
            form.BeginInvoke(action);
        }

        /// <summary>
        /// Raises a control's Click as a mouse click does: a check box toggles, a button acts.
        /// </summary>
        public static void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        public static void Raise(Control control, string method, EventArgs args)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static T WaitFor<T>(Func<T> probe, int timeoutMs = 8000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            T value = probe();
            while (Equals(value, default(T)) && watch.ElapsedMilliseconds < timeoutMs)
            {
                Thread.Sleep(50);
                value = probe();
            }
            return value;
        }

        public Form WaitForDialog()
        {
            Form dialog = WaitFor(() => Get(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal)));
            Assert.NotNull(dialog);
            return dialog;
        }

        /// <summary>
        /// Closes the next message box and gives its text.
        /// </summary>
        public string CloseMessageBox()
        {
            Form box = WaitForDialog();
            string text = Field<string>(box, "msgbox_text");
            Do(() => box.Close());
            WaitFor(() => !Get(() => box.Visible));
            return text;
        }

        /// <summary>
        /// Types a path into the open file dialog and presses its Open or Save button.
        /// </summary>
        public void AnswerFileDialog(string path)
        {
            Form dialog = WaitForDialog();
            Do(() =>
            {
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                dialog.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
            WaitFor(() => !Get(() => dialog.Visible));
        }

        public void Connect()
        {
            Do(() => Click(interf.panelSelectDevice.buttonConnect));
        }

        public void Dispose()
        {
            Do(() =>
            {
                interf.automaticRefresh.timerRefresh.Stop();
                interf.automaticRefresh.timerRefreshGUI.Stop();
                if (interf.comInterface != null && interf.comInterface.serPort != null)
                {
                    interf.comInterface.serPort.Close();
                }
                form.Close();
            });
        }
    }

    /// <summary>
    /// One program connected to the board stand-in, shared by the tests of the "board"
    /// collection. Each test leaves it on the SPI interface, as it found it.
    /// </summary>
    public class ConnectedApp : App
    {
        public ConnectedApp()
        {
            Connect();
            Assert.Equal(1, WaitFor(() => interf.comInterface.conStatus == 1 ? 1 : 0));
        }

        public COM com { get { return interf.comInterface; } }

        /// <summary>
        /// Opens the converter window from the menu, on the given tab.
        /// </summary>
        public void OpenConverter(int tab)
        {
            Do(() =>
            {
                Click(interf.mainMenu.buttonConverter);
                conv.tabControl.SelectedIndex = tab;
            });
        }

        /// <summary>
        /// Selects an interface's tab and waits, as ConnectToDevice does, for the board to confirm
        /// the interface.
        /// </summary>
        public void SelectInterface(int tab)
        {
            com.conStatus = 4;
            OpenConverter(tab);
            Assert.Equal(1, WaitFor(() => com.conStatus == 1 ? 1 : 0));
        }
    }

    [CollectionDefinition("board")]
    public class BoardCollection : ICollectionFixture<ConnectedApp>
    {
    }

    /// <summary>
    /// What the board stand-in printed: every frame and data word it received.
    /// </summary>
    public static class BoardLog
    {
        static string path = Environment.GetEnvironmentVariable("BOARD_LOG") ?? "/tmp/converter-board.log";

        static string[] Lines()
        {
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd().Split('\n');
            }
        }

        public static int Mark()
        {
            return Lines().Length - 1;
        }

        public static string[] Since(int mark)
        {
            return Lines().Skip(mark).Where(l => l.Length > 0).ToArray();
        }

        /// <summary>
        /// Waits until the lines printed since mark hold each expected text, in order.
        /// </summary>
        public static string[] WaitFor(int mark, params string[] expected)
        {
            App.WaitFor(() => Contains(Since(mark), expected));
            string[] lines = Since(mark);
            Assert.True(Contains(lines, expected), "board did not print " + string.Join(" | ", expected) + "; it printed " + string.Join(" | ", lines));
            return lines;
        }

        static bool Contains(string[] lines, string[] expected)
        {
            int next = 0;
            foreach (string line in lines)
            {
                if (next < expected.Length && line.Contains(expected[next]))
                {
                    next++;
                }
            }
            return next == expected.Length;
        }
    }
}
