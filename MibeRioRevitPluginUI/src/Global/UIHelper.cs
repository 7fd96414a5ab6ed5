/*
 * Converts between device pixels and WPF device-independent units using the scale of the visual's
 * PresentationSource. A visual not shown in any window gets the scale from a temporary HwndSource
 * that is disposed right away.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace MibeRio.Revit.Plugin.UI.Global
{
    public static class UIHelper
    {
        public static void TransformFromPixels(
            Visual visual, int pixelX, int pixelY,
            out double unitX, out double unitY)
        {
            Matrix matrix;
            var source = PresentationSource.FromVisual(visual);

            if (source != null)
            {
                matrix = source.CompositionTarget.TransformToDevice;
            }
            else
            {
                using var hwndSource = new HwndSource(new HwndSourceParameters());
                matrix = hwndSource.CompositionTarget.TransformToDevice;
            }

            // Pixels are divided by the scale, so at 150% a value of 300 pixels becomes 200 units.
            unitX = pixelX / matrix.M11;
            unitY = pixelY / matrix.M22;
        }

        public static void TransformToPixels(
            Visual visual, double unitX, double unitY,
            out int pixelX, out int pixelY)
        {
            Matrix matrix;
            var source = PresentationSource.FromVisual(visual);

            if (source != null)
            {
                matrix = source.CompositionTarget.TransformToDevice;
            }
            else
            {
                using var hwndSource = new HwndSource(new HwndSourceParameters());
                matrix = hwndSource.CompositionTarget.TransformToDevice;
            }

            // The int cast truncates: 101 units at 1.5 give 151.5, stored as 151.
            pixelX = (int)(matrix.M11 * unitX);
            pixelY = (int)(matrix.M22 * unitY);
        }
    }
}
