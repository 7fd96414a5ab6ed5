/*
 * Input handling for a position view with X, Y and angle fields: typed and pasted text is tested
 * against one regex of disallowed characters and rejected if any appear. SetForeground and
 * SetBackground apply one brush to both buttons, their icon paths and the three labels.
 */
using MibeRio.Revit.Plugin.UI.ViewModels;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MibeRio.Revit.Plugin.UI.Views
{
    /// <summary>
    /// VwRevitPluginPosition.xaml 的互動邏輯
    /// </summary>
    public partial class VwRevitPluginPosition : UserControl
    {
        /// <summary>
        /// Built once, when the type is first used, from the UI culture of that thread; it matches
        /// any run of characters other than digits, that decimal separator and '-'. With a '.'
        /// separator the class is [^0-9.-]+.
        /// </summary>
        static readonly Regex _regex = new Regex("[^0-9" + System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator + "-]+");
        public VwRevitPluginPosition()
        {
            InitializeComponent();
        }

        #region 數值輸入
        /// <summary>
        /// Each call sees only the newly typed characters, not the text that results in the box.
        /// </summary>
        private void PreviewTextInput_OnlyNumbers(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed characters, e.g. 'a' is refused while '5'
            // or '-' goes through.
            e.Handled = !IsTextAllowed(e.Text);
        }
        private static bool IsTextAllowed(string text)
        {
            return !_regex.IsMatch(text);
        }

        #endregion


        /// <summary>
        /// 設置按鈕前景顏色
        /// </summary>
        /// <param name="ForegroundColor"></param>
        internal void SetForeground(Brush ForegroundColor)
        {
            BtnPick.Foreground = ForegroundColor;
            PathPick.Stroke = ForegroundColor;
            PathPick.Fill = ForegroundColor;

            BtnUpdate.Foreground = ForegroundColor;
            PathUpdate.Stroke = ForegroundColor;
            PathUpdate.Fill = ForegroundColor;

            X_Label.Foreground = ForegroundColor;
            Y_Label.Foreground = ForegroundColor;
            Angle_Label.Foreground = ForegroundColor;
        }
        /// <summary>
        /// 設置按鈕背景顏色
        /// </summary>
        /// <param name="BackgroundColor"></param>
        internal void SetBackground(Brush BackgroundColor)
        {
            this.Background = BackgroundColor;
            BtnPick.Background = BackgroundColor;
            BtnUpdate.Background = BackgroundColor;

            X_Label.Background = BackgroundColor;
            Y_Label.Background = BackgroundColor;
            Angle_Label.Background = BackgroundColor;
        }

        /// <summary>
        /// Pasted text must consist only of allowed characters, e.g. with a '.' separator '12.5' is
        /// pasted while '12,5' is cancelled; data that is not text is always refused.
        /// </summary>
        private void TextBoxPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                String text = (String)e.DataObject.GetData(typeof(string));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    }
}
