/*
 * Keeps the visible Appbar windows in a list sorted by Left edge and pushes apart any that overlap
 * a newly placed one. LayoutAppbar reinserts a window at its sorted slot. LayoutLeft and
 * LayoutRight then walk outward from that slot, with each window in turn acting as the reference
 * for those beyond it. A window that would leave the virtual screen is pinned to the edge and
 * moved above its reference, or below it. Any vertical move re-enters LayoutAppbar, so shifts
 * cascade. Screen bounds are read once at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace BriteZa.VirtualLCD
{
	public class AppbarManager : IDisposable
	{
		private bool disposedValue;
		private double inflateWidth;
		private double inflateHeight;
		private Size margin;
		private Rect virtualScreen;
		private readonly List<Window> windows = new List<Window>();

		public AppbarManager()
		{
			Margin = new Size(8, 0);
			virtualScreen = new Rect(
				SystemParameters.VirtualScreenLeft,
				SystemParameters.VirtualScreenTop,
				SystemParameters.VirtualScreenWidth,
				SystemParameters.VirtualScreenHeight);

		}

		~AppbarManager()
		{
			Dispose(disposing: false);
		}

		public Size Margin 
		{  
			get => margin;
			set 
			{
				// With the default 8 by 0 margin, inflateWidth is 16. Reference rects then grow 15
				// px per side horizontally and shrink 1 px vertically.
				inflateWidth = value.Width * 2;
				inflateHeight = value.Height * 2;
				margin = value;
			} 
		}


		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		internal void Clear() => windows.Clear();

		internal bool Remove(Appbar window) => windows.Remove(window);

		internal void LayoutAppbar(Appbar window)
		{
			// Removing first means a moved or hidden window is never listed twice or left at a
			// stale index. A hidden window stays out of the list.
			windows.Remove(window);

			if (window.Visibility != System.Windows.Visibility.Visible)
			{
				return;
			}

			var idx = windows.FindIndex(x => x.Left > window.Left);
			if (idx == -1)
			{
				idx = windows.Count;
			}

			windows.Insert(idx, window);

			LayoutLeft(idx);
			LayoutRight(idx);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					windows.Clear();
				}

				disposedValue = true;
			}
		}

		private void LayoutLeft(int idx)
		{
			var ref_window = windows[idx];
			idx -= 1;
			if (ref_window.Visibility == Visibility.Visible)
			{
				var ref_rect = ref_window.RestoreBounds;
				ref_rect.Inflate(inflateWidth - 1, inflateHeight - 1);

				for (int i = idx; i > -1; --i)
				{
					var window = windows[i];
					if (window.Visibility == Visibility.Visible && ref_rect.IntersectsWith(window.RestoreBounds))
					{
						// The window goes left of the inflated reference. With margin 8, a
						// reference at Left 500 and a 100-wide window, x is 500-15-1-100-8 = 376.
						var x = ref_rect.Left - 1 - window.ActualWidth - margin.Width;
						var y = window.Top;
						if (x < virtualScreen.Left)
						{
							x = virtualScreen.Left;
							y = ref_rect.Top - 1 - window.Height - margin.Height;
							if (y < virtualScreen.Top)
							{
								y = ref_rect.Bottom + 1 + margin.Height;
							}
						}

						window.Left = x;
						if (window.Top != y)
						{
							window.Top = y;
							LayoutAppbar(window as Appbar);
						}
					}
				}
			}

			// The next window to the left becomes the reference. Index 0 has nothing further left,
			// so it never becomes one.
			if (idx > 0)
			{
				LayoutLeft(idx);
			}
		}

		private void LayoutRight(int idx)
		{
			var ref_window = windows[idx];
			idx += 1;
			if (ref_window.Visibility == Visibility.Visible)
			{
				var ref_rect = ref_window.RestoreBounds;
				ref_rect.Inflate(inflateWidth - 1, inflateHeight - 1);

				for (int i = idx; i < windows.Count; ++i)
				{
					var window = windows[i];
					if (window.Visibility == Visibility.Visible && ref_rect.IntersectsWith(window.RestoreBounds))
					{
						var y = window.Top;
						var x = ref_rect.Right + 1 + margin.Width;
						// Past the right edge the window sits flush against it and is stacked
						// above the reference, or below if above would cross the top.
						if ((x + window.ActualWidth) > virtualScreen.Right)
						{
							x = virtualScreen.Right - window.ActualWidth;
							y = ref_rect.Top - 1 - window.Height - margin.Height;
							if (y < virtualScreen.Top)
							{
								y = ref_rect.Bottom + 1 + margin.Height;
							}
						}

						window.Left = x;
						if(window.Top != y)
						{
							window.Top = y;
							LayoutAppbar(window as Appbar);
						}
					}
				}
			}

			if (idx < windows.Count - 1)
			{
				LayoutRight(idx);
			}
		}
	}
}
