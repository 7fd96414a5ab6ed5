/*
 * Builds Revit ribbon items for command classes that also implement their own availability check.
 * Push buttons are created from PushButtonData with an optional small icon found next to the large
 * one. Toggle buttons are returned as data for the caller to add, for example to a radio group.
 * Each button is bound by full type name to the command class in this assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

using Autodesk.Revit.UI;

namespace MibeRio.Revit.Plugin
{
    public static class RevitHelper
    {
        /// <summary>
        /// Adds the push button to the panel and then points its availability check at the same
        /// command class. The cast yields null if the panel returns another item type, and in that
        /// case no properties are set.
        /// </summary>
        public static PushButton AddRibbonPushButton<TCmd>(this RibbonPanel RibbonPanel, string Name, string Text, string ToolTip, Uri Image)
            where TCmd : IExternalCommand, IExternalCommandAvailability
        {
            PushButton pushButton = RibbonPanel.AddItem(GetRibbonPushButton<TCmd>(Name, Text, ToolTip, Image)) as PushButton;
            if (pushButton != null)
            {
                pushButton.Enabled = true;
                // Revit resolves this name in the command's assembly and calls the class's
                // IsCommandAvailable to enable or grey out the button.
                pushButton.AvailabilityClassName = typeof(TCmd).FullName;
            }
            return pushButton;
        }

        /// <summary>
        /// Creates push button data bound to TCmd in this assembly. The large image is always
        /// Image, and the small image is a sibling file with "_small" added to its name, or Image
        /// again when no such file exists.
        /// </summary>
        public static PushButtonData GetRibbonPushButton<TCmd>(string Name, string Text, string ToolTip, Uri Image)
            where TCmd : IExternalCommand, IExternalCommandAvailability
        {
            Uri ImageSmall = null;
            // Only file URIs can be checked on disk. Other URI kinds, such as pack resources, skip
            // the lookup and reuse the large image.
            if (Image.IsFile)
            {
                string BasePath = Image.LocalPath;
                string FileName = Path.GetFileNameWithoutExtension(BasePath);
                // Example: C:\icons\home.png gives FileName "home" and SmallPath
                // C:\icons\home_small.png.
                string SmallPath = Path.Combine(Path.GetDirectoryName(BasePath), FileName + "_small" + Path.GetExtension(BasePath));
                if (File.Exists(SmallPath))
                {
                    ImageSmall = new Uri(SmallPath);
                }
            }

            // основная кнопка в ленте
            PushButtonData result = new PushButtonData(Name, Text, Assembly.GetExecutingAssembly().Location, typeof(TCmd).FullName)
            {
                ToolTip = ToolTip,
                LargeImage = LoadImage(Image),
                Image = (ImageSmall != null) ? LoadImage(ImageSmall) : LoadImage(Image),
            };

            return result;
        }

        /// <summary>
        /// Toggle data uses the one bitmap for both sizes and sets AvailabilityClassName on the
        /// data itself, because the caller adds these items to a group rather than through
        /// AddRibbonPushButton.
        /// </summary>
        public static ToggleButtonData GetToggleButton<TCmd>(string Name, string Text, string ToolTip, BitmapImage Image)
            where TCmd : IExternalCommand, IExternalCommandAvailability
        {
            ToggleButtonData result = new ToggleButtonData(Name, Text, Assembly.GetExecutingAssembly().Location, typeof(TCmd).FullName)
            {
                ToolTip = ToolTip,
                Image = Image,
                LargeImage = Image,
                AvailabilityClassName = typeof(TCmd).FullName,
            };
            return result;
        }

        /// <summary>
        /// UriSource must be set between BeginInit and EndInit, because BitmapImage reads its
        /// settings when EndInit is called.
        /// </summary>
        private static BitmapSource LoadImage(Uri path)
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.UriSource = path;
            img.EndInit();
            return img;
        }
    }
}
