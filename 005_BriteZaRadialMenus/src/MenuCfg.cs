namespace BriteZa.RadialMenus
{
	using System.IO;
	using System;

	public class MenuCfg
	{
		private Reader reader;

		public event EventHandler<MenuCfgChangedEventArgs> MenuCfgChanged;

		public Reader Reader
		{
			get { return reader; }   // get method
			set
			{
				reader = value;
				// Any exception from Read is discarded here. Data then keeps its previous value
				// and no change event is raised.
				try
				{
					Read();
				}
				catch (Exception)
				{
				}
			}  // set method
		}

		public MenuCfgData Data { get; private set; }
		public int DeviceContext => Data?.DeviceContext ?? 0;
		/// <summary>
		/// This is null until a configuration has been read successfully.
		/// </summary>
		public MenuData ActiveMenu => Data is null ? null : Data[Data.CurrentMenu];

		/// <summary>
		/// Gets the folder MenuCfg.xml is located
		/// </summary>
		/// <param name="create">if true, the folder is automatically created</param>
		/// <returns>true on success, otherwise false</returns>
		public static bool GetDir(ref string menuCfgPath, bool create = true)
		{
			menuCfgPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			// Go into dravano
			menuCfgPath = menuCfgPath + @"\dravaNo";
			// With create false, nothing is created, and the method returns false if any folder in
			// the chain is missing.
			if (!Directory.Exists(menuCfgPath) & create)
			{
				Directory.CreateDirectory(menuCfgPath);
			}
			// Go into 3dxware
			menuCfgPath = menuCfgPath + @"\obviRoWare";
			if (!Directory.Exists(menuCfgPath) & create)
			{
				Directory.CreateDirectory(menuCfgPath);
			}
			// Go into Cfg
			menuCfgPath = menuCfgPath + @"\Cfg";
			if (!Directory.Exists(menuCfgPath) & create)
			{
				Directory.CreateDirectory(menuCfgPath);
			}
			// The result reports whether the final Cfg folder exists. menuCfgPath is set even when
			// it does not.
			return Directory.Exists(menuCfgPath);
		}

		/// <summary>
		/// Reads the menu configuration through the reader
		/// </summary>
		public void Read()
		{
			MenuCfgData rdr_data = null;
			this.reader?.Read(out rdr_data);
			// A missing reader, or a read that yields nothing, keeps the current Data and raises
			// no event.
			if (rdr_data is null)
			{
				return;
			}
			this.Data = rdr_data;
			OnMenuCfgChanged(new MenuCfgChangedEventArgs(this));
		}

		protected virtual void OnMenuCfgChanged(MenuCfgChangedEventArgs e)
		{
			// The handler is copied first, so a handler removed on another thread between the
			// check and the call cannot cause a null invocation.
			EventHandler<MenuCfgChangedEventArgs> handler = MenuCfgChanged;
			handler?.Invoke(this, e);
		}
	}
}
