using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace cytaLix
{
	/// <summary>
	/// Static state lets the native window handle and rect be shared by static callers; the
	/// instance only supplies serialized assets and Unity callbacks.
	/// </summary>
	public class Window : Singleton<Window>
	{
		private static int topPanelHeight = 0;
		private static int bottomPanelHeight = 0;
		private static int minHeight = 0;
		private static int minWidth = 0;

		private static bool isDefaultCursor = true;
		private static bool isResizing = false;
		private static bool isWindowActive = false;
		private static bool isWindowResizable = false;
		private static bool isFullscreen = false;

		[SerializeField]
		private GameObject[] objectsToHide;
		[SerializeField]
		private GameObject borders;

		[SerializeField]
		private GameObject maximizeButton;
		[SerializeField]
		private Sprite restoreSprite;
		[SerializeField]
		private Sprite restoreHoverSprite;
		[SerializeField]
		private Sprite maximizeSprite;
		[SerializeField]
		private Sprite maximizeHoverSprite;

		[SerializeField]
		private Texture2D cursorImage;

		private static IntPtr handle;
		/// <summary>
		/// Holds the windowed rect to restore to: Initialize, StartMovingWindow, resizing,
		/// ButtonMaximizeClick and SaveWindowSize overwrite it, so ButtonRestoreClick returns to
		/// whichever of these ran last.
		/// </summary>
		private static NativeMethods.RECT rect;
		private static NativeMethods.POINT cursorPos;

		private static UnityEngine.Vector2 windowPositionForMoving;
		private static UnityEngine.Vector2 windowPositionForResizing;
		private static UnityEngine.Vector2 cursorHotspot;

		private const int borderWidth = 1;

		// Border colors for the active and the inactive window state.
		private static Color darkGreyColor = new Color32(102, 102, 102, 255);
		private static Color greyColor = new Color32(217, 217, 217, 255);

		// Strings used to store window state in the player preferences.
		private const string sIsFullscreen = "WindowIsFullscreen";
		private const string sPosX = "WindowPositionX";
		private const string sPosY = "WindowPositionY";
		private const string sWidth = "WindowWidth";
		private const string sHeight = "WindowHeight";

		// A dummy value for undefined window positions.
		private const int undefinedPos = int.MaxValue;

		protected Window() { }

		public static bool IsWindowActive { get { return isWindowActive; } }
		public static bool IsFullscreen { get { return isFullscreen; } }
		public static IntPtr Handle { get { return handle; } }
		public static int TopPanelHeight { get { return topPanelHeight; } set { topPanelHeight = value; } }
		public static int BottomPanelHeight { get { return bottomPanelHeight; } set { bottomPanelHeight = value; } }
		public static bool IsWindowResizable { get { return isWindowResizable; } set { isWindowResizable = value; } }

		public static void SetCameraRect(int width = -1, int height = -1)
		{
			if (width < 0)
				width = Screen.width;
			if (height < 0)
				height = Screen.height;

			// Leaves a 1 px border on every side and the top panel above the view. For example a
			// 800x600 window with a 30 px top panel gives a 798x568 rect at (1,1).
			Camera.main.pixelRect = new Rect(borderWidth, borderWidth, width - borderWidth * 2, height - topPanelHeight - borderWidth * 2);
		}


		public static void Initialize()
		{
			// Initialize the window handle, fullscreen flag, and last known windowed screen dimensions.
			handle = NativeMethods.GetActiveWindow();
			isFullscreen = PlayerPrefs.GetInt(sIsFullscreen, 0) > 0;
			// Until SetMinimumWindowSize runs, the minimums are 0, so a first launch with no
			// stored size starts from a zero size; SetWindowPosAndSize then clamps it up to the
			// minimums.
			int width = PlayerPrefs.GetInt(sWidth, minWidth);
			int height = PlayerPrefs.GetInt(sHeight, minHeight);
			int posX = PlayerPrefs.GetInt(sPosX, undefinedPos);
			int posY = PlayerPrefs.GetInt(sPosY, undefinedPos);

			// Keep the monitor bounds for later reset operations or fullscreen movements.
			NativeMethods.RECT monitorBounds = GetDefaultMonitorRect();

			// Make sure our stored window dimensions fit into the current monitor area.
			if (width > monitorBounds.Width) width = monitorBounds.Width;
			if (height > monitorBounds.Height) height = monitorBounds.Height;

			// Create a window rect from either stored or newly calculated values.
			rect = new NativeMethods.RECT(posX, posY, posX + width, posY + height);

			// Set the window position to the center of the screen on the default monitor if no previous values exist or the window position is outside of the visible area on any monitor.
			if ((posX == undefinedPos) || (posY == undefinedPos) || !IsVisibleOnAnyScreen(rect))
			{
				// Centres on the work area of the monitor under the cursor. For example a
				// 1920x1040 work area at (0,0) and a 800x600 window give (560, 220).
				posX = monitorBounds.left + (monitorBounds.Width - width) / 2;
				posY = monitorBounds.top + (monitorBounds.Height - height) / 2;
				rect = new NativeMethods.RECT(posX, posY, posX + width, posY + height);
			}

			// Apply window position and size.
			SetWindowPosAndSize(isFullscreen ? monitorBounds : rect);

			if (Singleton<Window>.Instance.cursorImage)
			{
				// Set the properties for the custom cursor.
				cursorHotspot = new Vector2(Singleton<Window>.Instance.cursorImage.width / 2, Singleton<Window>.Instance.cursorImage.height / 2);
			}

			// Do all necessary UI changes (e.g. sprite swapping)
			Singleton<Window>.Instance.VerifyUI();
		}


		void Start()
		{
			Initialize();
		}


		public static void SetMinimumWindowSize(int minimumWidth, int minimumHeight)
		{
			if (minimumWidth > 0) minWidth = minimumWidth;
			if (minimumHeight > 0) minHeight = minimumHeight;
		}

		public static void ActivateMainWindow()
		{
			NativeMethods.ShowWindow(handle, NativeMethods.SW_SHOW);
		}


		public static void StartMovingWindow()
		{
			// Dont't move fullscreen windows.
			if (isFullscreen) return;

			// Get cursor and window position for moving relatively to each other.
			NativeMethods.GetCursorPos(out cursorPos);
			NativeMethods.GetWindowRect(handle, out rect);
			// Stores the window offset from the cursor, so the window keeps the point that was
			// grabbed. For example window at (100,50) and cursor at (130,60) give (-30,-10).
			windowPositionForMoving = new Vector2(rect.left - cursorPos.X, rect.top - cursorPos.Y);
		}


		public static void MoveWindow()
		{
			// Don't move fullscreen windows.
			if (isFullscreen) return;

			// Calculate new position relative to cursor position and set it.
			NativeMethods.GetCursorPos(out cursorPos);
			SetWindowPosition((int)windowPositionForMoving.x + cursorPos.X, (int)windowPositionForMoving.y + cursorPos.Y);
		}


		void OnGUI()
		{
			// Skip all resizing actions in fullscreen mode.
			if (isFullscreen) return;

			Event e = Event.current;

			// User wants to resize the window (this simple example uses the lower right corner).
			if (e.type == EventType.MouseDown)
			{
				if (isWindowResizable)
				{
					// The 20 px square in the lower right corner of the client area is the only
					// resize handle.
					if ((e.mousePosition.x > Screen.width - 20) && (e.mousePosition.y > Screen.height - 20))
					{
						NativeMethods.GetCursorPos(out cursorPos);
						NativeMethods.GetWindowRect(handle, out rect);
						// Stores size minus cursor position, so the new size is this value plus
						// the current cursor position: dragging 10 px right widens the window by
						// 10 px.
						windowPositionForResizing = new Vector2(rect.right - rect.left - cursorPos.X, rect.bottom - rect.top - cursorPos.Y);
						isResizing = true;
					}
				}
			}
			else if (e.type == EventType.MouseDrag)
			{
				if (isResizing)
				{
					// Calculate new position relative to cursor position and set it.
					NativeMethods.GetCursorPos(out cursorPos);
					SetWindowSize((int)windowPositionForResizing.x + cursorPos.X, (int)windowPositionForResizing.y + cursorPos.Y);
				}
			}
			else if (e.type == EventType.MouseUp)
			{
				// Any mouse-up ends resizing, including one outside the corner.
				isResizing = false;
			}

			// Set the cursor texture depending on the mouse position.
			if (isWindowResizable)
			{
				if ((e.mousePosition.x > Screen.width - 20 && e.mousePosition.y > Screen.height - 20) || isResizing)
				{
					// isDefaultCursor keeps SetCursor from being called on every GUI event; it is
					// called only when the state changes.
					if (cursorImage && isDefaultCursor)
					{
						Cursor.SetCursor(cursorImage, cursorHotspot, CursorMode.Auto);
						isDefaultCursor = false;
					}
				}
				else
				{
					if (!isDefaultCursor)
					{
						Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
						isDefaultCursor = true;
					}
				}
			}
		}


		/// <summary>
		/// Also called when focus is lost; window buttons check IsWindowActive and do nothing while
		/// it is false.
		/// </summary>
		void OnApplicationFocus(bool focusStatus)
		{
			isWindowActive = focusStatus;

			// Set the borders to the current window activity state
			foreach (Image image in borders.GetComponentsInChildren<Image>())
			{
				image.color = isWindowActive ? darkGreyColor : greyColor;
			}
		}


		private class MonitorEnumCallback
		{
			public IList<IntPtr> screens = new List<IntPtr>();

			/// <summary>
			/// Returning true keeps EnumDisplayMonitors going, so every monitor gets collected.
			/// </summary>
			public virtual bool Callback(IntPtr monitor, IntPtr hdc, IntPtr lprcMonitor, IntPtr lparam)
			{
				screens.Add(monitor);
				return true;
			}
		}


		private static bool IsVisibleOnAnyScreen(NativeMethods.RECT windowRect)
		{
			MonitorEnumCallback MonitorEnum = new MonitorEnumCallback();
			// The delegate is held in a local for the whole synchronous enumeration, so the
			// garbage collector cannot collect it while native code calls it.
			NativeMethods.MonitorEnumProc del = new NativeMethods.MonitorEnumProc(MonitorEnum.Callback);
			NativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, del, IntPtr.Zero);

			// Get the middle position of the window to determine if it is on any monitor regardless how small the offset is.
			NativeMethods.POINT midPoint = new NativeMethods.POINT((windowRect.left + windowRect.right) / 2, (windowRect.top + windowRect.bottom) / 2);

			foreach (IntPtr screen in MonitorEnum.screens)
			{
				NativeMethods.MONITORINFO mi = new NativeMethods.MONITORINFO();

				if (NativeMethods.GetMonitorInfo(screen, mi))
				{
					// Check if the monitor work area contains the mid point of the window.
					if (mi.work.Contains(midPoint))
					{
						return true;
					}
				}
			}

			return false;
		}


		private static void SetWindowPosition(int posX, int posY)
		{
			NativeMethods.SetWindowPos(handle, 0, posX, posY, 0, 0, NativeMethods.SWP_NOSIZE);
		}


		private static void SetWindowSize(int width, int height)
		{
			width = Mathf.Max(minWidth, width);
			height = Mathf.Max(minHeight, height);

			// Size only changes from the lower right corner, so the top-left position stays fixed
			// through SWP_NOMOVE.
			NativeMethods.SetWindowPos(handle, 0, 0, 0, width, height, NativeMethods.SWP_NOMOVE);

			SetCameraRect(width, height);
		}


		private static void SetWindowPosAndSize(NativeMethods.RECT rect)
		{
			SetWindowPosAndSize(rect.Width, rect.Height, rect.left, rect.top);
		}


		private static void SetWindowPosAndSize(int width, int height, int posX, int posY)
		{
			width = Mathf.Max(minWidth, width);
			height = Mathf.Max(minHeight, height);

			NativeMethods.SetWindowPos(handle, 0, posX, posY, width, height, 0);

			SetCameraRect(width, height);
		}


		private static NativeMethods.RECT GetDefaultMonitorRect()
		{
			// Get current cursor position to determine the monitor that the window is mostly on.
			NativeMethods.GetCursorPos(out cursorPos);

			// Get the monitor depending on the cursor position.
			IntPtr monitor = NativeMethods.MonitorFromPoint(cursorPos, NativeMethods.MONITOR_DEFAULTTONEAREST);
			NativeMethods.MONITORINFO monitorInfo = new NativeMethods.MONITORINFO();

			// If the monitor was found return the work area.
			if (NativeMethods.GetMonitorInfo(monitor, monitorInfo))
			{
				return monitorInfo.work;
			}

			// Return the current resolution (even if not necessarily ideal) as fallback.
			return new NativeMethods.RECT(0, 0, Screen.currentResolution.width, Screen.currentResolution.height);
		}


		private static void SaveWindowSize()
		{
			// In fullscreen the rect from before maximizing is saved, not the rect of the monitor,
			// so the next launch restores the windowed size and the fullscreen flag.
			if (!isFullscreen)
			{
				NativeMethods.GetWindowRect(handle, out rect);
			}

			// Save the current window state (rect or fullscreen flag) to player preferences.
			PlayerPrefs.SetInt(sIsFullscreen, isFullscreen ? 1 : 0);
			PlayerPrefs.SetInt(sPosX, rect.left);
			PlayerPrefs.SetInt(sPosY, rect.top);
			PlayerPrefs.SetInt(sWidth, rect.Width);
			PlayerPrefs.SetInt(sHeight, rect.Height);
		}


		void VerifyUI()
		{
			if (maximizeButton != null)
			{
				// Swap sprites for maximize button.
				Sprite normal = isFullscreen ? restoreSprite : maximizeSprite;
				Sprite hover = isFullscreen ? restoreHoverSprite : maximizeHoverSprite;

				maximizeButton.GetComponent<Image>().sprite = normal;
				maximizeButton.GetComponent<Button>().spriteState = new SpriteState() { highlightedSprite = hover, pressedSprite = hover };
			}
		}


		// Callback for pressing the minimize button.
		public void ButtonMinimizeClick()
		{
			if (!IsWindowActive) return;

			NativeMethods.ShowWindow(handle, NativeMethods.SW_MINIMIZE);
		}


		// Callback for toggling maximize / restore by pressing either toggle button.
		public void ButtonMaximizeOrRestoreClick()
		{
			if (!IsWindowActive) return;

			if (isFullscreen)
				ButtonRestoreClick();
			else
				ButtonMaximizeClick();
		}


		// Callback for pressing the restore button.
		public void ButtonRestoreClick()
		{
			if (!IsWindowActive || !isFullscreen) return;

			// Returns to the rect captured in ButtonMaximizeClick before going fullscreen.
			SetWindowPosAndSize(rect);

			isFullscreen = !isFullscreen;
			VerifyUI();
		}


		// Callback for pressing the maximize button.
		public void ButtonMaximizeClick()
		{
			if (!IsWindowActive || isFullscreen) return;

			// Save the window rect for restoration.
			NativeMethods.GetWindowRect(handle, out rect);

			// Resize the window fullscreen filling the work area of the current monitor.
			SetWindowPosAndSize(GetDefaultMonitorRect());

			isFullscreen = !isFullscreen;
			VerifyUI();
		}


		// Callback for pressing the close button.
		public void ButtonCloseClick()
		{
			// Save the window rect and close the application.
			SaveWindowSize();
			Application.Quit();
		}

	}
}
