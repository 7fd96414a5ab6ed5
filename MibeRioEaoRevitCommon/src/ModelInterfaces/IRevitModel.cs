using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Tracks the current document; handlers should react to DocumentChanged, including on close.
    /// </summary>
    public interface IRevitModel
    {
        /// <summary>
        /// Gets the current document, i.e. the document selected in Explorer
        /// </summary>
        IRevitDocumentModel CurrentDocument { get; }
        /// <summary>
        /// Delegate for the event telling the current documents selection has changed.
        /// </summary>
        /// <param name="sender">The model that has changed.</param>
        /// <param name="document">The document that has been selected in Explorer</param>
        public delegate Task DocumentChangedHandler(AsyncContext context, IRevitModel sender, IRevitDocumentModel document);
        /// <summary>
        /// Fires when the document selected in Explorer has changed selections or has been closed.
        /// Consumers cshould register.
        /// </summary>
        event DocumentChangedHandler DocumentChanged;
    }
}
