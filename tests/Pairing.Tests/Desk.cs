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
    /// The person at the desk: starts dorbeTo's overview on its own UI thread against the receiver
    /// stand-in (state file of stubs/libdfu/devstate.h), acts on the panels and answers alerts.
    /// </summary>
    internal sealed class Desk : IDisposable
    {
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int flock(int fd, int operation);
        [DllImport("libc")] private static extern int close(int fd);

        private readonly string _state = Path.GetTempFileName();
        private readonly Thread _ui;
        private Control _marshal;
        public readonly List<string> Alerts = new List<string>();
        public readonly List<Exception> Errors = new List<Exception>();
        public OverviewPanel Overview { get; private set; }

        /// <param name="args">dorbeTo's command line</param>
        /// <param name="state">the device, as key=value pairs separated by blanks</param>
        public Desk(string args, string state)
        {
            File.WriteAllText(_state, state.Replace(' ', '\n') + "\n");
            Environment.SetEnvironmentVariable("RECEIVER_STATE", _state);
            var ready = new ManualResetEventSlim();
            _ui = new Thread(() =>
            {
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += (s, e) => Errors.Add(e.Exception);
                _marshal = new Control();
                _marshal.CreateControl();
                var alerts = new System.Windows.Forms.Timer { Interval = 100 };
                alerts.Tick += AnswerAlerts;
                alerts.Start();
                typeof(OverviewPanel).GetProperty("Instance").SetValue(null, null);
                CmdLineArgs.Parse(args.Split(' '));
                var devices = new List<DevicePathEx>();
                DevicePathEx.EnumerateDevices(devices);
                Overview = new OverviewPanel(devices);
                Overview.Show();
                ready.Set();
                Application.Run();
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.IsBackground = true;
            _ui.Start();
            ready.Wait(20000);
        }

        /// <summary>
        /// (Forms of earlier desks may still be open on their own threads, so only this desk's
        /// thread's forms count.) Clicks the button that closes the alert: OK, Yes, Close or Back.
        /// </summary>
        private void AnswerAlerts(object sender, EventArgs e)
        {
            foreach (var alert in Application.OpenForms.OfType<AlertPanel>().Where(a => a.Visible && a.Tag == null && !a.InvokeRequired).ToList())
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
        public T Panel<T>() where T : Form => Get(() => Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && !f.InvokeRequired));

        public T WaitPanel<T>() where T : Form
        {
            Until(() => Application.OpenForms.OfType<T>().Any(f => f.Visible && !f.InvokeRequired), typeof(T).Name);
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

        public void Dispose()
        {
            if (_ui.IsAlive)
            {
                _marshal.BeginInvoke((Action)(() =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).Reverse().ToList())
                        form.Close();
                    Application.ExitThread();
                }));
                _ui.Join(20000);
            }
            File.Delete(_state);
        }
    }
}
