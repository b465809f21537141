using System;

namespace BriteZa
{
	public partial class ProfileManager
	{
		/// <summary>
		/// Raised when the server's state changes, e.g. another application got the focus. The
		/// server's event is hooked while anyone listens.
		/// </summary>
		public event EventHandler StateChanged
		{
			add
			{
				if (stateChanged == null)
				{
					manager.StateChanged += Server_StateChanged;
				}
				stateChanged += value;
			}
			remove
			{
				stateChanged -= value;
				if (stateChanged == null)
				{
					manager.StateChanged -= Server_StateChanged;
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				EnableRaisingEvents = false;
				if (stateChanged != null)
				{
					manager.StateChanged -= Server_StateChanged;
					stateChanged = null;
				}
				manager.ReleaseComObject();

				disposed = true;
			}
		}
	}
}
