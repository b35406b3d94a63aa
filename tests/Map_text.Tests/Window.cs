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
            // Mono's file dialog falls back to the desktop when the folder it remembers is gone, and stops on a notice if that is missing too.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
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
        public GMapOverlay Routes => Get<GMapOverlay>("routes");
        public GMapOverlay PolyOverlay => Get<GMapOverlay>("polyOverlay");
        public int CentreX => Map.Width / 2;
        public int CentreY => Map.Height / 2;

        public T Get<T>(string field) => Field<T>(Form, field);

        public string Text(string field) => Get<Control>(field).Text;

        /// <summary>PerformClick on a button or menu item of Form1's.</summary>
        public void Click(string field)
        {
            object item = Get<object>(field);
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

        /// <summary>Picks points (x, y offsets from the centre) for 测距 and presses it; returns its message.</summary>
        public List<string> Line(params int[] offsets) => Shape("将当前标记作为测距起点ToolStripMenuItem", "button10", offsets);

        /// <summary>Picks points (x, y offsets from the centre) for 添加多边形 and presses it; returns its message.</summary>
        public List<string> Polygon(params int[] offsets) => Shape("将当前标记作为多边形点ToolStripMenuItem", "添加多边形", offsets);

        List<string> Shape(string item, string button, int[] offsets)
        {
            for (int i = 0; i < offsets.Length; i += 2) Pick(CentreX + offsets[i], CentreY + offsets[i + 1], item);
            return Answer(() => Click(button));
        }

        /// <summary>Moves the mouse, no button pressed, to an offset from the centre.</summary>
        public void Hover(int dx, int dy) => Mouse("MouseMove", CentreX + dx, CentreY + dy, MouseButtons.None);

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
                        try
                        {
                            var dialog = Field<object>(modal, "owner") as FileDialog;
                            if (dialog == null)
                            {
                                messages.Add(Field<string>(modal, "msgbox_text"));
                                modal.Close();
                                continue;
                            }
                            Field<ComboBox>(dialog, "fileNameComboBox").Text = Path.Combine(Folder, next.Dequeue());
                            // Clicked after this tick, so that a notice the dialog raises meets the next one.
                            modal.BeginInvoke((Action)Field<Button>(dialog, "openSaveButton").PerformClick);
                        }
                        catch (Exception error)
                        {
                            messages.Add(error.ToString());
                            modal.Close();
                        }
                    }
                };
                timer.Start();
                action();
            }
            return messages;
        }

        /// <summary>A field of the object's own class or of a class it derives from.</summary>
        static T Field<T>(object owner, string name)
        {
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, Hidden);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>Lets the window handle what is queued for it: until the condition holds (10 s at most), else 100 ms.</summary>
        public void Pump(Func<bool> until = null)
        {
            var end = DateTime.Now.AddMilliseconds(until == null ? 100 : 10000);
            do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end && !(until?.Invoke() ?? false));
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
