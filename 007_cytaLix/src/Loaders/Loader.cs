using System.ComponentModel;

namespace cytaLix.Loaders
{
    /// <summary>
    /// Reads a model file on a worker thread. Result is set once the worker has finished.
    /// </summary>
    public abstract class Loader
    {
        protected readonly BackgroundWorker worker = new BackgroundWorker { WorkerSupportsCancellation = true };

        private volatile float progress;
        private volatile RunWorkerCompletedEventArgs result;

        protected Loader()
        {
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += (sender, e) => result = e;
        }

        public string Path { get; private set; }

        /// <summary>
        /// From 0 to 1.
        /// </summary>
        public float Progress
        {
            get { return progress; }
            protected set { progress = value; }
        }

        public RunWorkerCompletedEventArgs Result { get { return result; } }

        public void Load(string path)
        {
            Path = path;
            worker.RunWorkerAsync();
        }

        public void Cancel()
        {
            worker.CancelAsync();
        }

        protected abstract void Worker_DoWork(object sender, DoWorkEventArgs e);
    }
}
