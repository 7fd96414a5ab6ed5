/*
 * Describes one connection row: an entity type, editable state and button text, button enablement
 * and a press event.
 */
using MibeRio.LDBIM.Import.Common.Async;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ViewInterfaces
{
    public interface IProjectConnectionView
    {
        string EntityType { get; }
        string StateText { get; set; }
        string ButtonText { get; set; }
        bool ButtonEnabled { get; set; }
        /// <summary>
        /// Handlers get only the context and return a Task to await.
        /// </summary>
        public delegate Task ButtonPressedHandler(AsyncContext context);
        event ButtonPressedHandler ButtonPressed;
    }
}
