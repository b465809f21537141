/*
 * Base for the view models. It holds the shared ConnectedDevices model and the ProductID, derives
 * the product name and the device image paths from that ID, and raises PropertyChanged for derived
 * classes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZenviZo.Models;

namespace ZenviZo.ViewModels
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		protected ViewModelBase(ConnectedDevices model, ProductID pid)
		{
			Model = model;
			ProductID = pid;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ConnectedDevices Model { get; private set; }

		public ProductID ProductID { get; private set; }

		public virtual string ProductName { get { return ProductIDHelper.GetProductNameFromPID(ProductID); } }

		public virtual ObservableCollection<string> DeviceImageResources
		{
			get
			{
				// A new collection is built on every read; KBP_C664 and KBP_C668 share one image,
				// and an unknown ID throws NotSupportedException.
				var pngs = new ObservableCollection<string>();

				switch(ProductID)
				{
					case ProductID.CMW:
						pngs.Add("/Resources/CMW_Head.png");
						break;
					case ProductID.UR:
						pngs.Add("/Resources/UR_Head.png");
						break;
					case ProductID.CMPW:
						pngs.Add("/Resources/C654_Head.png");
						break;
					case ProductID.CMPWL:
						pngs.Add("/Resources/C657_Head.png");
						break;
					case ProductID.CMCW:
						pngs.Add("/Resources/C658_Head.png");
						break;
					case ProductID.KBP_C664:
					case ProductID.KBP_C668:
						pngs.Add("/Resources/C664_Head.png");
						break;
					case ProductID.NPP:
						pngs.Add("/Resources/C665_Head.png");
						break;
					default:
						throw new System.NotSupportedException($"Unknown device type ({ProductID}).");
				}

				return pngs;
			}
		}

		/// <summary>
		/// CallerMemberName fills in the calling property's name when none is passed.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
