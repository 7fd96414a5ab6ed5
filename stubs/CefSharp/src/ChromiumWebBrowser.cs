// Stands in for the embedded browser (CefSharp): the WPF browser control. The stand-in renders no
// page: it shows the address it holds and gives each loaded address a new main frame; with no page,
// it writes no console messages.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control
    {
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register(nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnAddressChanged));

        public static readonly DependencyProperty ZoomLevelProperty =
            DependencyProperty.Register(nameof(ZoomLevel), typeof(double), typeof(ChromiumWebBrowser),
                new FrameworkPropertyMetadata(0d));

        private readonly BrowserHost m_Host = new BrowserHost();
        private Frame m_MainFrame = new Frame();
        private bool m_PopupOpen;
        private Structs.Rect m_PopupRect;

        public ChromiumWebBrowser()
        {
            Template = CreateTemplate();
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public double ZoomLevel
        {
            get => (double)GetValue(ZoomLevelProperty);
            set => SetValue(ZoomLevelProperty, value);
        }

        public double ZoomLevelIncrement { get; set; } = 0.10;

        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;

        public event DependencyPropertyChangedEventHandler AddressChanged;

        public IFrame GetMainFrame() => m_MainFrame;

        public IBrowserHost GetBrowserHost() => m_Host;

        /// <summary>Loads the current address again: a new main frame replaces the old one.</summary>
        public void Reload() => m_MainFrame = new Frame();

        protected virtual void OnPopupShow(bool isOpen) => m_PopupOpen = isOpen;

        protected virtual void OnPopupSize(Structs.Rect rect) => m_PopupRect = rect;

        private static void OnAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var browser = (ChromiumWebBrowser)d;
            browser.m_MainFrame = new Frame();
            browser.AddressChanged?.Invoke(browser, e);
        }

        private static ControlTemplate CreateTemplate()
        {
            var grid = new FrameworkElementFactory(typeof(Grid));
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(Address)) { RelativeSource = RelativeSource.TemplatedParent });
            grid.AppendChild(text);
            var popup = new FrameworkElementFactory(typeof(Image), "PART_popupImage");
            popup.SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
            grid.AppendChild(popup);
            return new ControlTemplate(typeof(ChromiumWebBrowser)) { VisualTree = grid };
        }
    }
}
