using System.Xml.Serialization;
using Azure.Storage.Blobs;
using Microsoft.Win32;
using System.Text.Json;
using System.IO.Compression;
using System.Diagnostics;

class Program
{
	/// <summary>
	/// Main driver for this service program.
	/// </summary>
	static void Main(string[] args)
	{
		_solneLioNS._solneLio _solneLio = new _solneLioNS._solneLio();

		_solneLio.Run();

        _solneLio.LogMessage("solneLio: Exiting\n", false);
		// Kill ends the process at once without running finally blocks or disposal, so the exit
		// message must be logged before it.
		Process thisProcess = Process.GetCurrentProcess();
		thisProcess.Kill();
        // Reached only if Kill fails to stop the process.
        _solneLio.LogMessage("solneLio: Exited (should never be written)\n", false); // Will not normally see this
    }
}
