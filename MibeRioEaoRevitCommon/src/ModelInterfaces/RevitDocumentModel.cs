using MibeRio.EaoRevit.Common.XML;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Tells whether an inserted model came from the Rfa or the LdBim export.
    /// </summary>
    public enum InsertedModelType { Rfa, LdBim, NewSymbol }

    /// <summary>
    /// Document-side state: floor levels and the elevator models inserted into the drawing.
    /// </summary>
    public interface IRevitDocumentModel
    {
        /// <summary>
        /// Gets the floor levels of the document This is a list of all known levels in Revit.
        /// </summary>
        /// <returns>The floor levels.</returns>
        IEnumerable<FloorLevel> GetFloorLevels();
        /// <summary>
        /// Floor levels changed handler.
        /// </summary>
        /// <param name="sender">The document that changed.</param>
        /// <param name="floorLevels">The floor levels.</param>
        public delegate Task FloorLevelsChangedHandler(AsyncContext context, IRevitDocumentModel sender, IEnumerable<FloorLevel> floorLevels);
        /// <summary>
        /// This event is called when the floor levels change.
        /// </summary>
        event FloorLevelsChangedHandler FloorLevelsChanged;
        /// <summary>
        /// Returns all the models inserted in the document.
        /// </summary>
        /// <returns></returns>
        IEnumerable<InsertedModel> GetInsertedModels();
        /// <summary>
        /// Adds or updates the model to be inserted and inserts or upates the components.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="content">The stream containing the contents as a zip archive with a model root.</param>
        /// <returns></returns>
        Task SetInsertedModel(AsyncContext context, InsertedModel model, System.IO.Stream content);
        /// <summary>
        /// Deletes an inserted model and deletes the components previously inserted.
        /// </summary>
        /// <param name="model">The model to delete.</param>
        /// <returns>The execution task.</returns>
        Task DeleteInsertedModel(AsyncContext context, InsertedModel model);
        /// <summary>
        /// Delegate for inserted models changed.
        /// </summary>
        /// <param name="sender">The document where the changes occured.</param>
        /// <param name="models">The inserted models.</param>
        public delegate Task InsertedModelsChangedHandler(AsyncContext context, IRevitDocumentModel sender, IEnumerable<InsertedModel> models);
        /// <summary>
        /// Fires if a new model is inserted or other interesting changes occur to any of the models inserted.
        /// </summary>
        event InsertedModelsChangedHandler InsertedModelsChanged;
    }
}
