// The tests share process-wide state (Global, both configurations, the Revit context's dispatcher, the stand-in's
// current UI application), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
