using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// Starts the program's main window once, as Main does, for the tests that run through it.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public frmTallySystem Form { get; private set; }

        public ProgramFixture()
        {
            Form = new frmTallySystem();
            Form.Show();
            Pump(500);
        }

        /// <summary>
        /// Lets the window handle its pending messages for a while.
        /// </summary>
        public static void Pump(int milliseconds = 100)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>
        /// Pumps the window's messages until the condition holds or the time is up; tells which.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Pump(50);
            }
            return true;
        }

        /// <summary>
        /// Loopback TCP ports that are free now.
        /// </summary>
        public static int[] FreePorts(int count)
        {
            System.Net.Sockets.TcpListener[] listeners = Enumerable.Range(0, count).Select(i => new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0)).ToArray();
            foreach (System.Net.Sockets.TcpListener l in listeners)
            {
                l.Start();
            }
            int[] ports = listeners.Select(l => ((System.Net.IPEndPoint)l.LocalEndpoint).Port).ToArray();
            foreach (System.Net.Sockets.TcpListener l in listeners)
            {
                l.Stop();
            }
            return ports;
        }

        /// <summary>
        /// Writes a value of the program's registry settings (null removes it) and reads the
        /// settings again as the main window does when it starts.
        /// </summary>
        public static void Setting(string name, object value)
        {
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Config.SUBKEY))
            {
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
            }
            Config.LoadAppRegistrySettings();
            Config.LoadConfigRegistrySettings();
        }

        /// <summary>
        /// Clicks a menu item of the main window, given its path of menu texts ("&" ignored).
        /// </summary>
        public void ClickMenu(params string[] path)
        {
            ToolStripItemCollection items = Form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "").TrimEnd('.') == text);
                items = item.DropDownItems;
            }
            item.PerformClick();
            Pump();
        }

        /// <summary>
        /// Opens a table's editor, adds a row with Insert > Row and returns the new row's object.
        /// </summary>
        public T AddRow<T>(TableType table, string param = null)
        {
            Form.NavigateToTable(table, param);
            // The Edit and Insert menus follow the open editor every half second.
            Pump(600);
            IList rows = Form.GetTableDatasource(table, param);
            int count = rows.Count;
            ClickMenu("Insert", "Row");
            Assert.Equal(count + 1, rows.Count);
            return (T)rows[count];
        }

        /// <summary>
        /// Types a value into the open editor's cell of the given row, in the column bound to the
        /// given property.
        /// </summary>
        public void SetCell(object row, string property, object value)
        {
            DataGridView grid = frmTallySystem.GetGridViewList().First(g => g != null && g.DataSource is IList && ((IList)g.DataSource).Contains(row));
            int rowIndex = ((IList)grid.DataSource).IndexOf(row);
            DataGridViewColumn column = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == property);
            grid[column.Index, rowIndex].Value = value;
            Pump(20);
        }

        /// <summary>
        /// Answers the next modal window (a dialog or a message box) whose title contains the given
        /// text, while the code under test waits on it: the action runs on that window, e.g.
        /// ClickButton(dialog, "OK"). Returns a check that tells whether it was answered.
        /// </summary>
        public Func<bool> Answer(string titleContains, Action<Form> action)
        {
            return Answer(f => f.Text.Contains(titleContains), action);
        }

        /// <summary>
        /// Answers the next modal window that the given test picks out.
        /// </summary>
        public Func<bool> Answer(Func<Form, bool> match, Action<Form> action)
        {
            bool answered = false;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Visible && match(f));
                if (dialog != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    answered = true;
                    action(dialog);
                }
            };
            timer.Start();
            return () => answered;
        }

        /// <summary>
        /// Clicks the button of a window (or of a control in it) with the given text.
        /// </summary>
        public static void ClickButton(Control window, string text)
        {
            Button button = FindControls<Button>(window).First(b => b.Text.Replace("&", "") == text);
            button.PerformClick();
        }

        /// <summary>
        /// Every control of the given type inside a window.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> FindControls<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T)
                    yield return (T)c;
                foreach (T inner in FindControls<T>(c))
                    yield return inner;
            }
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
