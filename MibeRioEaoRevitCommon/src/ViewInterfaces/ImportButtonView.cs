/*
 * Describes the import button as a three-state control that raises an awaitable press event.
 */
using MibeRio.LDBIM.Import.Common.Async;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ViewInterfaces
{
    public enum ImportButtonState { Disabled, Import, Update };

    public interface IImportButtonView
    {
        ImportButtonState ImportButtonState { get; set; }

        /// <summary>
        /// Handlers get the context and the pressed button, and return a Task to await.
        /// </summary>
        public delegate Task ImportButtonPressedHandler(AsyncContext context, IImportButtonView sender);
        event ImportButtonPressedHandler ImportButtonPressed;
    }
}
