using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using _dorbeTo;

namespace Pairing.Tests
{
    /// <summary>
    /// The person at the desk: starts dorbeTo's overview on the desks' UI thread against the receiver
    /// stand-in (state file of stubs/libdfu/devstate.h), acts on the panels and answers alerts.
    /// </summary>
    internal sealed class Desk : IDisposable
    {
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int flock(int fd, int operation);
        [DllImport("libc")] private static extern int close(int fd);

        private readonly string _state = Path.GetTempFileName();
        private readonly System.Windows.Forms.Timer _alerts = new System.Windows.Forms.Timer { Interval = 100 };
        public readonly List<string> Alerts = new List<string>();
        public readonly List<Exception> Errors = new List<Exception>();
        public OverviewPanel Overview { get; private set; }

        /// <summary>
        /// All desks share one UI thread: Mono posts a thread's quit message to the window of the
        /// first thread that ran a message loop, so no later UI thread could end.
        /// </summary>
        private static Control _marshal;
        private static Desk _current;

        private static void StartUiThread()
        {
            var ready = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += (s, e) => _current.Errors.Add(e.Exception);
                _marshal = new Control();
                _marshal.CreateControl();
                ready.Set();
                Application.Run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.Wait();
        }

        /// <param name="args">dorbeTo's command line</param>
        /// <param name="state">the device, as key=value pairs separated by blanks</param>
        public Desk(string args, string state)
        {
            File.WriteAllText(_state, state.Replace(' ', '\n') + "\n");
            Environment.SetEnvironmentVariable("RECEIVER_STATE", _state);
            if (_marshal == null)
                StartUiThread();
            _current = this;
            var ready = new ManualResetEventSlim();
            _marshal.BeginInvoke((Action)(() =>
            {
                _alerts.Tick += AnswerAlerts;
                _alerts.Start();
                typeof(OverviewPanel).GetProperty("Instance").SetValue(null, null);
                CmdLineArgs.Parse(args.Split(' '));
                var devices = new List<DevicePathEx>();
                DevicePathEx.EnumerateDevices(devices);
                Overview = new OverviewPanel(devices);
                ready.Set();
                // With adddevice the overview opens the device selection as a dialog when shown.
                Overview.Show();
            }));
            ready.Wait(20000);
        }

        /// <summary>
        /// Clicks the button that closes the alert: OK, Yes, Close or Back.
        /// </summary>
        private void AnswerAlerts(object sender, EventArgs e)
        {
            foreach (var alert in Application.OpenForms.OfType<AlertPanel>().Where(a => a.Visible && a.Tag == null).ToList())
            {
                alert.Tag = true;
                Alerts.Add(alert.Controls["MessageLbl"].Text);
                alert.Controls.OfType<Button>().First(b => b.Visible && new[] { "OkBtn", "YesBtn", "ClsBtn", "BackBtn" }.Contains(b.Name)).PerformClick();
            }
        }

        public T Get<T>(Func<T> read) => (T)_marshal.Invoke(read);

        /// <summary>
        /// Acts on the UI thread without waiting, as a dialog the action opens keeps that thread.
        /// </summary>
        public void Do(Action action) => _marshal.BeginInvoke((Action)(() =>
        {
            try { action(); }
            catch (Exception e) { Errors.Add(e); }
        }));

        public void Until(Func<bool> condition, string what, int timeout = 15000)
        {
            var end = DateTime.Now.AddMilliseconds(timeout);
            while (!Get(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Waited for " + what + "; alerts: " + string.Join(" | ", Alerts) + "; errors: " + string.Join(" | ", Errors)
                        + "; visible: " + Get(() => string.Join(", ", Application.OpenForms.Cast<Form>().Where(f => f.Visible).Select(f => f.Name))));
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The visible panel of type T, or null.
        /// </summary>
        public T Panel<T>() where T : Form => Get(() => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible));

        public T WaitPanel<T>() where T : Form
        {
            Until(() => Application.OpenForms.OfType<T>().Any(f => f.Visible), typeof(T).Name);
            return Panel<T>();
        }

        public static TField Field<TField>(object owner, string name) =>
            (TField)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        public void Click(Form panel, string button) => Do(() => Field<Button>(panel, button).PerformClick());

        public string Text(Form panel, string control) => Get(() => Field<Control>(panel, control).Text);

        /// <summary>
        /// Reads or changes the device under the same lock the stand-in takes.
        /// </summary>
        public string Device(string key, string value = null)
        {
            int fd = open(_state, 2);
            flock(fd, 2);
            try
            {
                var lines = File.ReadAllLines(_state).Where(l => l.Contains('=')).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1));
                if (value != null)
                {
                    lines[key] = value;
                    File.WriteAllLines(_state, lines.Select(p => p.Key + "=" + p.Value));
                }
                return lines.TryGetValue(key, out var result) ? result : null;
            }
            finally
            {
                flock(fd, 8);
                close(fd);
            }
        }

        /// <summary>
        /// Closes every panel of this desk, open dialogs included, before the next desk starts.
        /// Mono ignores closing a form that an open dialog has disabled, so this repeats until the
        /// dialogs' loops have ended (a form disposed while hidden stays listed in OpenForms).
        /// </summary>
        public void Dispose()
        {
            _marshal.Invoke((Action)_alerts.Dispose);
            var end = DateTime.Now.AddSeconds(20);
            while (Get(() =>
            {
                Overview?.CloseAllPanels();
                return Application.OpenForms.Cast<Form>().Count(f => !f.IsDisposed);
            }) > 0 && DateTime.Now < end)
                Thread.Sleep(100);
            File.Delete(_state);
        }
    }
}
