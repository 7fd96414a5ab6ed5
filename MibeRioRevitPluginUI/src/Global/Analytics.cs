/*
 * Declares an internal class that has nothing but an empty public constructor.
 */
using Autodesk.Revit.UI;
using CefSharp;

namespace MibeRio.Revit.Plugin.UI.Global
{
    internal class Analytics
    {
        #region Public Constructors

        public Analytics()
        {
        }

        #endregion Public Constructors
    }
}
