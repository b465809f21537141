/*
 * Shared base for the panel view models: each panel overrides the header, alert and message texts,
 * which are null by default, and the title depends on Model.ForcePair.
 */
using ZenviZo.Models;

namespace ZenviZo.ViewModels
{
	public class PanelViewModelBase : ViewModelBase
	{
		public PanelViewModelBase(ConnectedDevices model, ProductID pid) : base(model, pid) { }

		public virtual string TitleText
		{
			get
			{
				return StringsExtension.GetString(Model.ForcePair ? "MainWindow_TitleUpdate" : "MainWindow_Title");
			}
		}

		public virtual string HeaderText { get { return null; } }

		public virtual string AlertText { get { return null; } }

		public virtual string Message { get { return null; } }

		protected string ConvertBcdToVersionString(ushort bcd)
		{
			// High byte then low byte, both in hex: 0x0210 gives "2.10".
			return string.Format("{0:X}.{1:X2}", bcd / 256, bcd % 256);
		}
	}
}
