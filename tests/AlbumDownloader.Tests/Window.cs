using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace AlbumDownloader.Tests
{
    /// <summary>
    /// The program's window, created once as Program creates it and run on a UI thread of its own,
    /// driven as a user drives it: buttons clicked, boxes filled, message boxes answered.
    /// </summary>
    public sealed class Window
    {
        private static readonly Lazy<Window> instance = new Lazy<Window>(() => new Window());

        private Window()
        {
            StandIns.Server.ToString();
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                this.Main = new Main();
                this.Main.Shown += delegate { shown.Set(); };
                Application.Run(this.Main);
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            if (!shown.WaitOne(TimeSpan.FromSeconds(60)))
            {
                throw new TimeoutException("the window did not show");
            }
        }

        public static Window Instance
        {
            get { return instance.Value; }
        }

        public Main Main { get; private set; }

        public T Field<T>(string name)
        {
            return (T)typeof(Main).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.Main);
        }

        public T Do<T>(Func<T> func)
        {
            return (T)this.Main.Invoke(func);
        }

        public void Do(Action action)
        {
            this.Main.Invoke(action);
        }

        /// <summary>
        /// Clicks a toolbar button or menu item; a message box it opens waits for Answer.
        /// </summary>
        public void Click(string item)
        {
            this.Main.BeginInvoke((MethodInvoker)(() => this.Field<ToolStripItem>(item).PerformClick()));
        }

        /// <summary>
        /// Waits for a message box, closes it with the answer and returns the message.
        /// </summary>
        public string Answer(DialogResult answer)
        {
            Form box = null;
            this.WaitFor(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible)) != null, "a message box");
            return this.Do(() =>
            {
                string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.DialogResult = answer;
                return text;
            });
        }

        /// <summary>
        /// The open form of the type, e.g. a dialog a button opened.
        /// </summary>
        public T OpenForm<T>() where T : Form
        {
            T form = null;
            this.WaitFor(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null, typeof(T).Name);
            return form;
        }

        public void WaitFor(Func<bool> condition, string what)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!this.Do(condition))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("waited for " + what);
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The cells of each row of the list view.
        /// </summary>
        public List<string[]> Rows(string listView)
        {
            return this.Do(() => this.Field<ListView>(listView).Items.Cast<ListViewItem>()
                .Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text).ToArray()).ToList());
        }
    }
}
