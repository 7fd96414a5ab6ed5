/*
 * Extension helpers that build ribbon buttons for command types; each button names the executing
 * assembly and the command's full type name so Revit can create the command, push buttons also use
 * that type as availability class, and images load from URIs with an optional small variant.
 */
using Autodesk.Revit.UI;
using MibeRio.Revit.Plugin.Shared.Helper;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace MibeRio.Revit.Plugin
{
    public static class RevitHelper
    {
        public static PushButton AddRibbonPushButton<TCmd>(this RibbonPanel RibbonPanel, string Name, string Text, string ToolTip, Uri Image) where TCmd : IExternalCommand, IExternalCommandAvailability
        {
            var button = RibbonPanel.AddItem(GetRibbonPushButton<TCmd>(Name, Text, ToolTip, Image)) as PushButton;
            if (button != null)
            {
                button.Enabled = true;
                // Pointing availability at the command type itself makes Revit call that command's
                // IsCommandAvailable to enable or grey out the button, which is why TCmd must
                // implement both interfaces.
                button.AvailabilityClassName = typeof(TCmd).FullName;
            }
            return button;
        }

        public static PushButtonData GetRibbonPushButton<TCmd>(string Name, string Text, string ToolTip, Uri Image) where TCmd : IExternalCommand, IExternalCommandAvailability
        {
            Uri SmallUri = null;
            // Only file URIs are probed for a small variant: for C:\icons\site.png the helper
            // looks for C:\icons\site_small.png, and if that file is missing or the URI is not a
            // file, the large image is reused for the small slot.
            if (Image.IsFile)
            {
                string fullPath = Image.LocalPath;
                string name = Path.GetFileNameWithoutExtension(fullPath);
                string small_full_path = Path.Combine(Path.GetDirectoryName(fullPath), $"{name}_small" + Path.GetExtension(fullPath));
                if (File.Exists(small_full_path))
                {
                    SmallUri = new Uri(small_full_path);
                }
            }

            // Create the button and add it to the panel
            PushButtonData buttonData = new PushButtonData(
                name: Name,
                text: Text,
                assemblyName: Assembly.GetExecutingAssembly().Location,
                className: typeof(TCmd).FullName)
            {
                ToolTip = ToolTip,
                LargeImage = LoadImage(Image),
                Image = SmallUri != null ? LoadImage(SmallUri) : LoadImage(Image)
            };
            return buttonData;
        }

        /// <summary>
        /// Unlike push buttons, the same bitmap fills both image sizes and no availability class is
        /// assigned.
        /// </summary>
        public static ToggleButtonData GetToggleButton<TCmd>(string Name, string Text, string ToolTip, BitmapImage Image) where TCmd : IExternalCommand, IExternalCommandAvailability
        {
            var toggleButtonData = new ToggleButtonData(
                        name: Name,
                        text: Text,
                        assemblyName: Assembly.GetExecutingAssembly().Location,
                        className: typeof(TCmd).FullName)
            {
                ToolTip = ToolTip,
                Image = Image,
                LargeImage = Image
            };
            return toggleButtonData;
        }

        /// <summary>
        /// Load image
        /// </summary>
        /// <param name="path">Path</param>
        /// <returns>Return BitmapSource</returns>
        private static BitmapSource LoadImage(Uri path)
        {
            BitmapImage image = new BitmapImage();
            // BitmapImage properties may only be set between BeginInit and EndInit; EndInit starts
            // loading from UriSource.
            image.BeginInit();
            image.UriSource = path;
            image.EndInit();
            return (BitmapSource)image;
        }
    }
}
