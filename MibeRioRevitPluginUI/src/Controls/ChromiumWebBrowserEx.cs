/*
 * Shows the CEF popup widget in a separate WPF Popup rather than inside the control, and moves it
 * above its anchor when its bottom would pass the monitor's work area. OnApplyTemplate wraps the
 * template's popup image in a transparent Border inside that Popup. OnPopupSize sizes and places
 * it and stores the CEF rectangle, and OnPopupShow opens or closes it; both are queued to the
 * dispatcher. Mouse input on the Popup is mapped back to CEF coordinates and sent to the browser
 * host, while input on the control inside the CEF rectangle of a flipped popup is swallowed.
 */
using CefSharp;
using CefSharp.Wpf;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Point = System.Windows.Point;

namespace MibeRio.Revit.Plugin.UI.Controls
{
    public class ChromiumWebBrowserEx : ChromiumWebBrowser
    {
        private Popup? _floatingPopup;
        private Image? _popupImage;
        private Border? _hitTarget;   // hosts _popupImage as direct child

        /// <summary>
        /// Unlike VerticalOffset, it holds the unflipped rect.Y, which BrowserCoords adds so that
        /// clicks reach the place CEF assigned to the popup.
        /// </summary>
        private int _popupCefY;       // CEF pixel Y of the popup
        /// <summary>
        /// Set in OnPopupSize when the popup is drawn above its anchor; the phantom zone checks act
        /// only while it is true.
        /// </summary>
        private bool _popupIsFlipped;

        // _mouseInPhantomZone tracks whether the cursor is currently inside the
        // phantom popup zone, so the cursor is only set when entering or leaving it.
        private bool _mouseInPhantomZone;

        /// <summary>
        /// Last rectangle CEF reported for the popup, in this control's coordinates;
        /// IsPhantomZoneActive tests mouse positions against it.
        /// </summary>
        private CefSharp.Structs.Rect _popupCefRect;

        #region Monitor work area via Win32

        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint { public int X, Y; }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect { public int Left, Top, Right, Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeMonitorInfo
        {
            public int Size;
            public NativeRect Monitor;
            public NativeRect Work;
            public uint Flags;
        }

        private const uint MONITOR_DEFAULTTONEAREST = 2;

        [DllImport("user32.dll")]
        private static extern System.IntPtr MonitorFromPoint(NativePoint pt, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(System.IntPtr hMon, ref NativeMonitorInfo lpmi);

        /// <summary>
        /// Returns the bottom of the work area (the monitor area less the taskbar) of the monitor
        /// nearest the given screen point. If GetMonitorInfo fails, it falls back to
        /// SystemParameters.WorkArea.Bottom.
        /// </summary>
        private static int GetMonitorWorkAreaBottom(int x, int y)
        {
            var pt     = new NativePoint { X = x, Y = y };
            var hMon   = MonitorFromPoint(pt, MONITOR_DEFAULTTONEAREST);
            var info   = new NativeMonitorInfo { Size = Marshal.SizeOf<NativeMonitorInfo>() };
            if (GetMonitorInfo(hMon, ref info))
                return info.Work.Bottom;
            return (int)SystemParameters.WorkArea.Bottom;
        }

        #endregion

        #region Template

        /// <summary>
        /// Without PART_popupImage no Popup is built, so the popup overrides below keep deferring
        /// to the base class.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _popupImage = Template.FindName("PART_popupImage", this) as Image;
            if (_popupImage is null) return;

            // An element can have only one parent, so the image must leave its template panel
            // before it can become the Border's child.
            if (_popupImage.Parent is Panel parent)
                parent.Children.Remove(_popupImage);

            _popupImage.Visibility = Visibility.Visible;
            _popupImage.Stretch    = Stretch.Fill;

            // HitTarget is a Border with a TRANSPARENT background — WPF uses the
            // background for hit testing, so "Transparent" (not "null") is required.
            _hitTarget = new Border
            {
                Background = Brushes.Transparent,
                Child      = _popupImage
            };

            _hitTarget.MouseMove  += HitTarget_MouseMove;
            _hitTarget.MouseDown  += HitTarget_MouseDown;
            _hitTarget.MouseUp    += HitTarget_MouseUp;
            _hitTarget.MouseLeave += HitTarget_MouseLeave;
            _hitTarget.MouseWheel += HitTarget_MouseWheel;

            // Relative placement measures HorizontalOffset and VerticalOffset from this control's
            // top-left corner. StaysOpen keeps outside clicks from closing it, so IsOpen follows
            // OnPopupShow.
            _floatingPopup = new Popup
            {
                AllowsTransparency = true,
                PlacementTarget    = this,
                Placement          = PlacementMode.Relative,
                StaysOpen          = true,
                IsOpen             = false,
                Child              = _hitTarget
            };
        }

        #endregion

        #region Popup Show / Size

        /// <summary>
        /// The open state is set on the dispatcher at Render priority, where the WPF Popup may be
        /// touched; the cast gives the lambda, whose assignment yields a bool, a delegate type.
        /// </summary>
        protected override void OnPopupShow(bool isOpen)
        {
            if (_floatingPopup is null)
            {
                base.OnPopupShow(isOpen);
                return;
            }
            Dispatcher.BeginInvoke((System.Func<bool>)(() => _floatingPopup.IsOpen = isOpen),
                                   DispatcherPriority.Render);
        }

        protected override void OnPopupSize(CefSharp.Structs.Rect rect)
        {
            if (_floatingPopup is null || _popupImage is null)
            {
                base.OnPopupSize(rect);
                return;
            }

            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                _popupImage.Width  = rect.Width;
                _popupImage.Height = rect.Height;

                double dpiScaleY = VisualTreeHelper.GetDpi(this).DpiScaleY;

                var screenPos = PointToScreen(new Point(0, 0));
                // Screen pixel of the popup's bottom is the control's screen top plus the
                // rectangle's bottom scaled by DPI. Example: top 200, rect.Y 500, Height 300 and
                // scale 1.5 give 200 + 800 × 1.5 = 1400.
                int absoluteCefBottom = (int)(screenPos.Y + (rect.Y + rect.Height) * dpiScaleY);
                // The monitor is picked by the control's top-left corner, not by the popup; with a
                // work area bottom of 1040, the example above is flipped and placed at 500 − 300 =
                // 200.
                int workBottom        = GetMonitorWorkAreaBottom((int)screenPos.X, (int)screenPos.Y);

                // The popup does not fit below on this monitor: show it above its anchor.
                _popupIsFlipped = absoluteCefBottom > workBottom;

                int popupY = _popupIsFlipped ? rect.Y - rect.Height : rect.Y;

                _floatingPopup.HorizontalOffset = rect.X;
                _floatingPopup.VerticalOffset   = popupY;

                _popupCefY    = rect.Y;
                _popupCefRect = rect;
            }), DispatcherPriority.Render);
        }

        #endregion

        #region Mouse events via HitTarget (member of visual tree, not logical tree)

        /// <summary>
        /// Forwards moves over the popup to the browser host with the pressed buttons as flags,
        /// marking the event handled so it goes no further.
        /// </summary>
        private void HitTarget_MouseMove(object sender, MouseEventArgs e)
        {
            CefEventFlags flags = (CefEventFlags)0;
            if (e.LeftButton  == MouseButtonState.Pressed)  flags |= CefEventFlags.LeftMouseButton;
            if (e.RightButton == MouseButtonState.Pressed)  flags |= CefEventFlags.RightMouseButton;
            if (e.MiddleButton== MouseButtonState.Pressed)  flags |= CefEventFlags.MiddleMouseButton;

            var (relX, relY) = BrowserCoords(e.GetPosition(_hitTarget));
            this.GetBrowserHost()?.SendMouseMoveEvent(new MouseEvent(relX, relY, flags), false);
            e.Handled = true;
        }

        private void HitTarget_MouseLeave(object sender, MouseEventArgs e)
        {
            var (absX, absY) = BrowserCoords(e.GetPosition(_hitTarget));
            this.GetBrowserHost()?.SendMouseMoveEvent(new MouseEvent(absX, absY, (CefEventFlags)0), true);
        }

        private void HitTarget_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capture keeps MouseUp arriving here even if the button is released outside the
            // popup; MouseUp releases it.
            _hitTarget?.CaptureMouse();
            var (relX, relY) = BrowserCoords(e.GetPosition(_hitTarget));
            // Every button other than Left, the middle one included, is sent as Right, always as a
            // single click.
            var btn = e.ChangedButton == MouseButton.Left ? MouseButtonType.Left : MouseButtonType.Right;
            this.GetBrowserHost()?.SendMouseClickEvent(new MouseEvent(relX, relY, (CefEventFlags)0), btn, false, 1);
            e.Handled = true;
        }

        private void HitTarget_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _hitTarget?.ReleaseMouseCapture();
            var (relX, relY) = BrowserCoords(e.GetPosition(_hitTarget));
            var btn = e.ChangedButton == MouseButton.Left ? MouseButtonType.Left : MouseButtonType.Right;
            this.GetBrowserHost()?.SendMouseClickEvent(new MouseEvent(relX, relY, (CefEventFlags)0), btn, true, 1);
            e.Handled = true;
        }

        private void HitTarget_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var (relX, relY) = BrowserCoords(e.GetPosition(_hitTarget));
            this.GetBrowserHost()?.SendMouseWheelEvent(new MouseEvent(relX, relY, (CefEventFlags)0), 0, e.Delta);
            e.Handled = true;
        }

        #endregion

        #region Phantom zone interception (CEF popup buffer coordinates, NOT screen)

        /// <summary>
        /// While a flipped popup is open, moves inside the CEF popup rectangle are marked handled,
        /// which also stops the bubbling MouseMove, and the base handler is skipped. The cursor is
        /// switched to an arrow only on entering the zone and cleared only on leaving it.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (IsPhantomZoneActive(e.GetPosition(this)))
            {
                e.Handled = true;
                if (!_mouseInPhantomZone)
                {
                    _mouseInPhantomZone = true;
                    Cursor = Cursors.Arrow;
                }
            }
            else
            {
                if (_mouseInPhantomZone)
                {
                    _mouseInPhantomZone = false;
                    Cursor = null;
                }
                base.OnPreviewMouseMove(e);
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (IsPhantomZoneActive(e.GetPosition(this)))
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewMouseDown(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            if (IsPhantomZoneActive(e.GetPosition(this)))
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewMouseUp(e);
        }

        /// <summary>
        /// True when a flipped popup is open and the position lies inside the
        /// area CEF reported for it.
        /// </summary>
        private bool IsPhantomZoneActive(Point pos)
        {
            // Bounds are inclusive on every side; with a closed or unflipped popup the result is
            // false wherever the position lies.
            return _popupIsFlipped
                && (_floatingPopup?.IsOpen ?? false)
                && pos.X >= _popupCefRect.X
                && pos.X <= _popupCefRect.X + _popupCefRect.Width
                && pos.Y >= _popupCefRect.Y
                && pos.Y <= _popupCefRect.Y + _popupCefRect.Height;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps a point on the WPF Popup to CEF coordinates: X adds the popup's horizontal offset,
        /// and Y adds the unflipped CEF Y rather than VerticalOffset. Example: with a rect at (100,
        /// 500) flipped to offset 200, a click at (10, 20) in the popup goes to CEF as (110, 520).
        /// Returns (0, 0) before the Popup exists.
        /// </summary>
        private (int x, int y) BrowserCoords(Point posInPopup)
        {
            if (_floatingPopup is null) return (0, 0);

            int cefX = (int)(_floatingPopup.HorizontalOffset + posInPopup.X);
            int cefY = (int)(_popupCefY + posInPopup.Y);
            return (cefX, cefY);
        }

        #endregion
    }
}
