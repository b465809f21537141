using System;
using System.Xml;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace BriteZa.SmartUi {
  /// <summary>
  /// Single shared watcher for the driver's state file; it reloads the XML and raises Changed after
  /// each write.
  /// </summary>
  public sealed class ServiceState {

    private static readonly Lazy<ServiceState>
     Lazy = new Lazy<ServiceState>(() => new ServiceState());
    public static ServiceState File { get { return Lazy.Value; } }
    public static XmlDocument XmlDoc { get { return Lazy.Value.xmlDocument; } }

    private readonly FileSystemWatcher serviceStateFileWatcher;
    private int stateFileChangeCount;
    private int readingServiceStateFile;
    private readonly string serviceStatePath = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
      @"dravaNo\obviRoWare\obviRoServiceState.xml");
    private volatile XmlDocument xmlDocument = new XmlDocument();

    public event EventHandler Changed;

    public bool TrackState {
      get { return serviceStateFileWatcher?.EnableRaisingEvents ?? false; }
      set {
        if (serviceStateFileWatcher != null) {
          bool oldState = serviceStateFileWatcher.EnableRaisingEvents;
          if (value != oldState) {
            serviceStateFileWatcher.EnableRaisingEvents = value;
            if (value && !oldState) {
              // Turning tracking back on forces one read, since writes made while it was off were
              // missed.
              ServiceStateFile_Changed(
                serviceStateFileWatcher,
                new FileSystemEventArgs(WatcherChangeTypes.Changed, serviceStateFileWatcher.Path, serviceStateFileWatcher.Filter)
              );
            }
          }
        }
      } // set
    } // TrackState

    private ServiceState() {
      // Watches only last-write on the one file; the file-name filter is added while the file is
      // missing.
      this.serviceStateFileWatcher = new FileSystemWatcher {
        NotifyFilter = NotifyFilters.LastWrite,
        Path = Path.GetDirectoryName(this.serviceStatePath),
        Filter = Path.GetFileName(this.serviceStatePath),
        EnableRaisingEvents = true
      };

      this.serviceStateFileWatcher.Changed += this.ServiceStateFile_Changed;
      this.serviceStateFileWatcher.Created += this.ServiceStateFile_Created;
      this.serviceStateFileWatcher.Error += this.ServiceStateFile_Error;

      this.ReadServiceStateFile();
    }

    private void OnServiceStateChanged(EventArgs eventArgs) => Changed?.Invoke(this, eventArgs);

    private void ServiceStateFile_Changed(object source, FileSystemEventArgs e) {
      // The count is bumped before the busy check, so a running read sees it and loops again.
      Interlocked.Increment(ref this.stateFileChangeCount);
      if (this.readingServiceStateFile != 0) return;
      // Parallel.Invoke with one action runs it synchronously on the watcher thread.
      Parallel.Invoke( new Action(() => this.ReadServiceStateFile()) );
    }

    private void ServiceStateFile_Created(object source, FileSystemEventArgs e) {
      // Once the file exists again, name events are no longer needed.
      this.serviceStateFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
      this.ServiceStateFile_Changed(source, e);
    }

    private void ServiceStateFile_Error(object source, ErrorEventArgs e) => Log.Message($"FileSystemWatcher error : {e.GetException().Message}", true);

    private void ReadServiceStateFile() {
      // Starts one below the count so the loop always runs at least once.
      int messageCount = this.stateFileChangeCount - 1;
      while (messageCount < this.stateFileChangeCount) {
        // Only one reader at a time; a second caller returns and the current reader picks up its
        // change.
        if (Interlocked.Exchange(ref this.readingServiceStateFile, 1) != 0) return;
        try {
          this.serviceStateFileWatcher.EnableRaisingEvents = false;
          // Pauses events for 50 ms so the burst of writes from one save is merged.
          Thread.Sleep(50);
          this.serviceStateFileWatcher.EnableRaisingEvents = true;

          // Snapshot taken before loading; changes that arrive during the load make the loop run
          // again.
          messageCount = this.stateFileChangeCount;
          if (!System.IO.File.Exists(this.serviceStatePath)) {
            // While the file is missing, creation is watched through the file-name filter.
            this.serviceStateFileWatcher.NotifyFilter |= NotifyFilters.FileName;
            continue;
          }
          XmlDocument loadedDocument = new XmlDocument();
          loadedDocument.Load(this.serviceStatePath);
          this.xmlDocument = loadedDocument;
          this.OnServiceStateChanged(EventArgs.Empty);
        } catch (Exception ex) {
          Log.Message($"Exception: {ex.Message}", true);
        } finally {
          // Cleared on every path, including exceptions, so later events can start a read.
          this.readingServiceStateFile = 0;
        }
      }
    }
  }
}
