// Stands in for the embedded browser (CefSharp): the host that takes input for the page. The
// stand-in has no page to pass input to; it keeps the last mouse input it was sent.
using System;

namespace CefSharp
{
    [Flags]
    public enum CefEventFlags
    {
        LeftMouseButton = 1 << 4,
        MiddleMouseButton = 1 << 5,
        RightMouseButton = 1 << 6
    }

    public enum MouseButtonType
    {
        Left,
        Right
    }

    public struct MouseEvent
    {
        public MouseEvent(int x, int y, CefEventFlags modifiers)
        {
            X = x;
            Y = y;
            Modifiers = modifiers;
        }

        internal int X { get; }
        internal int Y { get; }
        internal CefEventFlags Modifiers { get; }
    }

    public interface IBrowserHost
    {
        void SendMouseMoveEvent(MouseEvent mouseEvent, bool mouseLeave);
        void SendMouseClickEvent(MouseEvent mouseEvent, MouseButtonType mouseButtonType, bool mouseUp, int clickCount);
        void SendMouseWheelEvent(MouseEvent mouseEvent, int deltaX, int deltaY);
    }

    internal class BrowserHost : IBrowserHost
    {
        internal MouseEvent LastMouseEvent { get; private set; }
        internal bool MouseInside { get; private set; }
        internal MouseButtonType? PressedButton { get; private set; }
        internal int ScrollX { get; private set; }
        internal int ScrollY { get; private set; }

        public void SendMouseMoveEvent(MouseEvent mouseEvent, bool mouseLeave)
        {
            LastMouseEvent = mouseEvent;
            MouseInside = !mouseLeave;
        }

        public void SendMouseClickEvent(MouseEvent mouseEvent, MouseButtonType mouseButtonType, bool mouseUp, int clickCount)
        {
            LastMouseEvent = mouseEvent;
            PressedButton = mouseUp ? null : mouseButtonType;
        }

        public void SendMouseWheelEvent(MouseEvent mouseEvent, int deltaX, int deltaY)
        {
            LastMouseEvent = mouseEvent;
            ScrollX += deltaX;
            ScrollY += deltaY;
        }
    }
}

namespace CefSharp.Structs
{
    public struct Rect
    {
        public int X { get; }
        public int Y { get; }
        public int Width { get; }
        public int Height { get; }
    }
}
