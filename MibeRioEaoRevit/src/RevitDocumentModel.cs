/*
 * Implements IRevitDocumentModel for one Revit document by creating a FloorObserver, a
 * ModelObserver and a ModelManager that share it. Insert and delete requests go to the manager,
 * after which the model cache is cleared and a change notification is queued.
 * DocumentContentChangedAsync asks each observer for changes and raises the matching event only
 * when it has subscribers and the observer returns a non-null result.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MibeRio.EaoRevit.Async;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.EaoRevit.Common.XML;
using MibeRio.LDBIM.Import.Common.Async;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit
{
    internal class RevitDocumentModel : IRevitDocumentModel, IDisposable
    {
        private readonly FloorObserver _floorObserver;
        private readonly ModelObserver _modelObserver;
        private readonly ModelManager _modelManager;

        public event IRevitDocumentModel.FloorLevelsChangedHandler FloorLevelsChanged;
        public event IRevitDocumentModel.InsertedModelsChangedHandler InsertedModelsChanged;

        public RevitDocumentModel(Document document)
        {
            _floorObserver = new FloorObserver(document);
            _modelObserver = new ModelObserver(document);
            // The manager gets both observers so it can resolve floors and evict deleted instances
            // from the model cache.
            _modelManager = new ModelManager(document, _floorObserver, _modelObserver);
        }

        public void Dispose()
        {
        }

        public async Task DeleteInsertedModel(AsyncContext context, InsertedModel model)
        {
            await _modelManager.DeleteInsertedModel(context, model);
            // Clearing the cache makes the next query rebuild it from the document, so the deleted
            // instance is no longer reported.
            _modelObserver.Rescan();
            DocumentContentChanged();
        }

        public async Task SetInsertedModel(AsyncContext context, InsertedModel model, Stream content)
        {
            await _modelManager.SetInsertedModel(context, model, content);
            // After an insert the rescan picks up the new instance with its new element ID.
            _modelObserver.Rescan();
            DocumentContentChanged();
        }

        internal async Task DocumentContentChangedAsync(AsyncContext context)
        {
            // Without subscribers the model observer is not queried, so its cached positions are
            // not refreshed here.
            if (InsertedModelsChanged != null)
            {
                IEnumerable<InsertedModel> changedModels = _modelObserver.GetChangedInsertedModels();
                if (changedModels != null)
                    await InsertedModelsChanged.Invoke(context, this, changedModels);
            }
            if (FloorLevelsChanged != null)
            {
                IEnumerable<FloorLevel> changedFloorLevels = _floorObserver.GetChangedFloorLevels();
                if (changedFloorLevels != null)
                    await FloorLevelsChanged.Invoke(context, this, changedFloorLevels);

            }
        }

        /// <summary>
        /// Runs through the shared SerialExecuterRevit with a new AsyncContext rather than the
        /// caller's context.
        /// </summary>
        internal void DocumentContentChanged() => 
            SerialExecuterRevit.TheExecuter.InvokeAsyncSerialized(() => DocumentContentChangedAsync(new AsyncContext()));

        public IEnumerable<FloorLevel> GetFloorLevels()
        {
            return _floorObserver.GetFloorLevels();
        }

        public IEnumerable<InsertedModel> GetInsertedModels()
        {
            return _modelObserver.GetInsertedModels();
        }
    }
}
