using System;
using System.IO;
using System.Windows.Forms;

namespace AlbumDownloader.App.SingleInstancing
{
    /// <summary>
    /// The window of the first instance, told when another instance starts.
    /// </summary>
    public interface ISingleInstanceEnforcer
    {
        void OnMessageReceived(MessageEventArgs e);

        void OnNewInstanceCreated(EventArgs e);
    }

    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(object message)
        {
            this.Message = message;
        }

        public object Message { get; private set; }
    }

    /// <summary>
    /// One instance a user: the first holds a lock on a file in the temp folder; a later one
    /// leaves its arguments there as a message file and exits. The first reads the messages on
    /// its UI thread.
    /// </summary>
    public class SingleInstanceTracker : IDisposable
    {
        private readonly string folder;
        private readonly FileStream lockFile;
        private Timer timer;

        public SingleInstanceTracker(string name)
        {
            this.folder = Path.Combine(Path.GetTempPath(), name + "-" + Environment.UserName);
            Directory.CreateDirectory(this.folder);
            this.lockFile = new FileStream(Path.Combine(this.folder, "instance.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                this.lockFile.Lock(0, 1);
                this.IsFirstInstance = true;
            }
            catch (IOException)
            {
                this.IsFirstInstance = false;
            }
        }

        public bool IsFirstInstance { get; private set; }

        /// <summary>
        /// Starts passing the messages of later instances to the enforcer.
        /// </summary>
        public void Listen(ISingleInstanceEnforcer enforcer)
        {
            this.timer = new Timer();
            this.timer.Interval = 500;
            this.timer.Tick += delegate
            {
                foreach (string file in Directory.GetFiles(this.folder, "*.msg"))
                {
                    string[] args = File.ReadAllLines(file);
                    File.Delete(file);
                    enforcer.OnNewInstanceCreated(EventArgs.Empty);
                    enforcer.OnMessageReceived(new MessageEventArgs(args));
                }
            };
            this.timer.Start();
        }

        public void SendMessageToFirstInstance(string[] args)
        {
            string file = Path.Combine(this.folder, Guid.NewGuid().ToString("N"));
            File.WriteAllLines(file, args);
            File.Move(file, file + ".msg");
        }

        public void Dispose()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
            }
            this.lockFile.Dispose();
        }
    }
}
