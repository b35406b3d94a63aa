using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using Map__text;

namespace Map_text.Tests
{
    /// <summary>
    /// Form1 as Program starts it, shown, with its map's tile cache in a folder of its own. Every
    /// window lives on one thread, as Mono's Windows Forms wants: Window.Run hands a test to it.
    /// </summary>
    sealed class Window : IDisposable
    {
        static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        static Window()
        {
            var ui = new Thread(() => { foreach (var work in Work.GetConsumingEnumerable()) work(); }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
        }

        public static void Run(Action<Window> test)
        {
            Exception failure = null;
            var done = new ManualResetEventSlim();
            Work.Add(() =>
            {
                try { using (var window = new Window()) test(window); }
                catch (Exception e) { failure = e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (failure != null) ExceptionDispatchInfo.Capture(failure is TargetInvocationException ? failure.InnerException : failure).Throw();
        }

        public readonly Form1 Form = new Form1();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "map_text_" + Guid.NewGuid().ToString("N"));

        Window()
        {
            Directory.CreateDirectory(Folder);
            Map.CacheLocation = Folder;
            Form.Show();
            Pump();
        }

        public GMapControl Map => Get<GMapControl>("MainMap");
        public GMapOverlay Objects => Get<GMapOverlay>("objects");
        public int CentreX => Map.Width / 2;
        public int CentreY => Map.Height / 2;

        public T Get<T>(string field) => (T)typeof(Form1).GetField(field, Hidden).GetValue(Form);

        public string Text(string field) => Get<Control>(field).Text;

        /// <summary>PerformClick on a button or menu item of Form1's.</summary>
        public void Click(string field)
        {
            object item = typeof(Form1).GetField(field, Hidden).GetValue(Form);
            item.GetType().GetMethod("PerformClick").Invoke(item, null);
        }

        /// <summary>A map mouse event through the control's own On… method.</summary>
        public void Mouse(string name, int x, int y, MouseButtons button = MouseButtons.Left, int delta = 0)
        {
            typeof(Control).GetMethod("On" + name, Hidden).Invoke(Map, new object[] { new MouseEventArgs(button, 1, x, y, delta) });
        }

        /// <summary>Double-click at a point, then the context-menu item that takes it.</summary>
        public void Pick(int x, int y, string item = null)
        {
            Mouse("MouseDoubleClick", x, y);
            if (item != null) Click(item);
        }

        /// <summary>
        /// Does the action while a timer answers the modal dialogs it opens: a file dialog gets the
        /// next of the file names (in Folder), a message box is read and closed. Returns the messages.
        /// </summary>
        public List<string> Answer(Action action, params string[] files)
        {
            var messages = new List<string>();
            var next = new Queue<string>(files);
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var modal in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        var dialog = modal.GetType().GetField("owner", Hidden)?.GetValue(modal);
                        if (dialog is FileDialog)
                        {
                            Field<ComboBox>(dialog, "fileNameComboBox").Text = Path.Combine(Folder, next.Dequeue());
                            Field<Button>(dialog, "openSaveButton").PerformClick();
                        }
                        else
                        {
                            messages.Add(Field<string>(modal, "msgbox_text"));
                            modal.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return messages;
        }

        static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Hidden).GetValue(owner);

        /// <summary>Lets the window handle what is queued for it, for about the given time.</summary>
        public void Pump(int milliseconds = 100)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < until);
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
