/*
 * Turns a native profile-server device profile into a ProfileData snapshot for derived profiles
 * such as FocusAppProfile. Read builds the info line from the profile title and an optional icon
 * stream. It then walks the button assignments in parallel into a concurrent dictionary keyed by
 * virtual key, wrapping each image in an IStreamWrapper. Image lookups that fail with cast, COM or
 * argument errors are ignored, which leaves that image null.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace BriteZa
{
	public abstract class DeviceProfile : ProfileBase
	{
		protected DeviceProfile()
		{
		}

		public abstract string ProductID { get; set; }

		/// <summary>
		/// Leaves deviceData null when profile is null. If fetching the button enumerator throws a
		/// COMException, deviceData is still returned, but with Buttons unset.
		/// </summary>
		protected void Read(ProfileServer.DeviceProfile profile, out ProfileData deviceData)
		{
			deviceData = null;

			if (profile != null)
			{
				ConcurrentDictionary<string, ButtonData> buttons;

				InfoLineData infoLineData = new InfoLineData()
				{
					Text = profile.Title
				};

				try
				{
					if (profile[(int)DesiredIconSize.Height] is System.Runtime.InteropServices.ComTypes.IStream infoLineStream)
					{
						infoLineData.ImageStream = new IStreamWrapper(infoLineStream);
					}
				}
				catch (InvalidCastException)
				{
				}
				catch (System.Runtime.InteropServices.COMException)
				{
				}
				catch (System.ArgumentException)
				{
				}

				deviceData = new ProfileData(infoLineData)
				{
					HashCode = profile.HashCode,
					Name = profile.Id,
					ProductID = this.ProductID
				};

				System.Collections.Generic.IEnumerable<ProfileServer.Button> enumerable;
				try
				{
					// GetEnumerator runs at this point, so a COMException it throws is caught here
					// and Read ends early.
					enumerable = EnumerateButtons(profile.ButtonAssignments.GetEnumerator());
				}
				catch (System.Runtime.InteropServices.COMException)
				{
					return;
				}

				try
				{
					// as this can be a long operation, split it over parallel threads while using a concurrent collection to add to
					int capacity = 41;
					int concurrencyLevel = Environment.ProcessorCount * 2;

					buttons = new ConcurrentDictionary<String, ButtonData>(capacity: capacity, concurrencyLevel: concurrencyLevel);
					// Each assignment is handled on a pool thread, and the concurrent dictionary
					// lets the threads add entries at the same time. When two assignments share a
					// key, whichever thread writes last wins.
					Parallel.ForEach(enumerable, (assignment) => {
						ButtonData buttonData = new ButtonData()
						{
							V3DK = assignment.V3DK,
							Text = assignment.Text,
							ActionID = assignment.ActionID,
						};

						try
						{
							if (assignment[(int)DesiredImageSize.Height] is System.Runtime.InteropServices.ComTypes.IStream buttonStream)
							{
								buttonData.ImageStream = new IStreamWrapper(buttonStream);
							}
						}
						catch (InvalidCastException)
						{ }
						catch (System.Runtime.InteropServices.COMException)
						{ }
						catch (System.ArgumentException)
						{ }
						finally
						{
							// Every assignment is disposed once its image lookup finishes, whether
							// or not the lookup succeeded.
							assignment.Dispose();
						}

						// Entries whose key is V3DK_INVALID are dropped.
						if (buttonData.VKey != "V3DK_INVALID")
						{
							buttons[buttonData.VKey] = buttonData;
						}
					});
					deviceData.Buttons = buttons;
				}
				finally
				{
					enumerable.Dispose();
				}
			}
		}

		// Must be a separate function so that exceptions may be caught.
		private static IEnumerable<ProfileServer.Button> EnumerateButtons(IEnumerator enumerator)
		{
			while (enumerator.MoveNext())
			{
				// Items that are not Button objects are skipped.
				if (enumerator.Current is ProfileServer.Button button)
				{
					yield return button;
				}
			}
		}

		/// <summary>
		/// The height of each desired size, cast to int, is the index used to ask the server for an
		/// icon or button image.
		/// </summary>
		public Size DesiredIconSize { get; set; } = new Size(24, 24);
		public Size DesiredImageSize { get; set; } = new Size(24, 24);
	}
}
