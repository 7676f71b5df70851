/*
 * Turns window messages sent on the creating thread into .NET events, using a Windows call-window
 * hook. The constructor installs the hook only on PowerPoint 16 or later and Windows 10 or later;
 * otherwise neither event ever fires. Messages for windows with all overlapped-window style bits
 * set are checked: a DPI change raises DpiChanged, and an ImmersiveColorSet setting change raises
 * ThemeChanged. Dispose removes the hook and frees the handle.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using Lantevex.QuataTor.AddIn.Ppt;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Native;

namespace Lantevex.QuataTor.AddIn.Utilities {
	public class WindowUpdateNotifier : IDisposable {
		private NativeMethods.CallWndHookProc callWndHookProc;
		private IntPtr hWndHookCallWnd = IntPtr.Zero;
		/// <summary>
		/// Keeps the hook delegate reachable so the garbage collector cannot collect it while
		/// native code still holds its pointer.
		/// </summary>
		private GCHandle hGCHandle;

		public WindowUpdateNotifier() {
			if (PptUtils.GetPowerPointMajorVersion() < 16 || Environment.OSVersion.Version.Major < 10) {
				return;
			}
			Initialize();
		}

		public void Dispose() {
			if (hWndHookCallWnd != IntPtr.Zero) {
				NativeMethods.UnhookWindowsHookEx(hWndHookCallWnd);
				hWndHookCallWnd = IntPtr.Zero;
			}
			if (hGCHandle.IsAllocated) {
				hGCHandle.Free();
			}
		}

		public event EventHandler<DpiChangedEventArgs> DpiChanged;

		protected void OnDpiChanged(IntPtr windowHandle, Int32 dpiX, Int32 dpiY) {
			if (this.DpiChanged != null) {
				this.DpiChanged(this, new DpiChangedEventArgs(windowHandle, dpiX, dpiY));
			}
		}

		public event EventHandler ThemeChanged;

		protected void OnThemeChanged() {
			if (this.ThemeChanged != null) {
				this.ThemeChanged(this, EventArgs.Empty);
			}
		}

		private static bool IsPowerPoint(IntPtr handle) {
			IntPtr style;
			// A pointer size of 4 means a 32-bit process, so GetWindowLong is used there instead
			// of GetWindowLongPtr.
			if ((IntPtr.Size == 4)) {
				style = NativeMethods.GetWindowLong(handle, -16);   // GWL_STYLE
			} else {
				style = NativeMethods.GetWindowLongPtr(handle, -16);
			}
			return (style.ToInt64() & 0x00CF0000) == 0x00CF0000; // WS_OVERLAPPEDWINDOW
		}

		private void Initialize() {
			// Free the previous hook, if there was one.
			if (hWndHookCallWnd != IntPtr.Zero) {
				NativeMethods.UnhookWindowsHookEx(hWndHookCallWnd);
				hWndHookCallWnd = IntPtr.Zero;
			}
			// Create an instance of HookProc.
			callWndHookProc = new NativeMethods.CallWndHookProc(CallWndHookProcedure);
			hGCHandle = GCHandle.Alloc(callWndHookProc);
			// The thread id ties the hook to the constructing thread, so event handlers run
			// synchronously on it, inside the hook.
			this.hWndHookCallWnd = NativeMethods.SetWindowsHookEx(
					NativeMethods.HookType.CallWndHook,
					callWndHookProc,
					// Only install for main thread.
					IntPtr.Zero,
					NativeMethods.GetCurrentThreadId()
			);
		}

		private IntPtr CallWndHookProcedure(Int32 nCode, IntPtr wParam, IntPtr lParam) {
			// By the hook convention, negative codes are passed on without being processed.
			if (nCode < 0) {
				return NativeMethods.CallNextHookEx(hWndHookCallWnd, nCode, wParam, lParam);
			}

			// Cast the lParam to the matching structure.
			NativeMethods.CWPSTRUCT callWnd = (NativeMethods.CWPSTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.CWPSTRUCT));

			if (callWnd.message == (uint)NativeMethods.WindowsMessage.DpiChanged) {
				if (!IsPowerPoint(callWnd.hwnd)) {
					return NativeMethods.CallNextHookEx(hWndHookCallWnd, nCode, wParam, lParam);
				}

				// wParam packs the new DPI as X in the low word and Y in the high word; 0x00600060
				// gives 96 and 96.
				OnDpiChanged(callWnd.hwnd, Utils.LoWord((Int32)callWnd.wParam), Utils.HiWord((Int32)callWnd.wParam));
			} else if (callWnd.message == (uint)NativeMethods.WindowsMessage.SettingChanged) {
				if (!IsPowerPoint(callWnd.hwnd)) {
					return NativeMethods.CallNextHookEx(hWndHookCallWnd, nCode, wParam, lParam);
				}
				// For a setting change, lParam points to a Unicode string that names the changed
				// setting.
				String szData = Marshal.PtrToStringUni(callWnd.lParam);
				if (szData == "ImmersiveColorSet") {
					OnThemeChanged();
				}
			}

			return NativeMethods.CallNextHookEx(hWndHookCallWnd, nCode, wParam, lParam);
		}
	}
}
