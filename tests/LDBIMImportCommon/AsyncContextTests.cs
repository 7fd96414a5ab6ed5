/*
 * Checks AsyncContext's log, progress, done and cancellation handling through subscriber callbacks
 * that collect what the context reports. Subscriptions made on a twice-nested child receive
 * messages logged on the root, and a line logged before any subscriber existed is still delivered
 * once one subscribes.
 */
using System;
using System.Collections.Generic;
using MibeRio.LDBIM.Import.Common.Async;
using Xunit;

namespace MibeRio.Tests.LDBIMImportCommon
{
    public class AsyncContextTests
    {
        [Fact]
        public void ChildForwardsLogAndProgressSubscriptionsToTheRoot()
        {
            var root = new AsyncContext();
            var child = new AsyncContext(new AsyncContext(root));
            // The trailing newlines are trimmed before the line reaches subscribers.
            root.Log("early\n\n");
            var lines = new List<string>();
            var progress = new List<int>();
            child.AddLogSubscriber(lines.Add);
            child.AddProgressSubscriber(progress.Add);

            child.LogWarning("careful", 1);
            root.SetSteps(8);
            root.SetStep(3);

            Assert.Equal("early", lines[0]);
            // Indent level 1 puts four spaces before the line, ahead of a prefix and the [WRN]
            // tag.
            Assert.Matches(@"^    \S.* \[WRN\] careful$", lines[1]);
            // SetSteps alone reports nothing; step 3 of 8 is 37.5%, reported as 37.
            Assert.Equal(new[] { 37 }, progress);
        }

        [Fact]
        public void StepsGivePercentageAndZeroStepsReportZero()
        {
            var context = new AsyncContext();
            var progress = new List<int>();
            context.AddProgressSubscriber(progress.Add);
            context.SetSteps(4);
            context.SetStep(1);
            context.IncStep();
            context.SetStep(0);
            context.SetSteps(-3);
            context.IncStep();

            // Step 1 of 4 gives 25 and the increment to 2 gives 50. A second 50 follows, and the
            // increment made while the step count is held at 0 reports 0.
            Assert.Equal(new[] { 25, 50, 50, 0 }, progress);
            Assert.Equal(0, context.Steps);
            // CurrentStep ends at 3, so SetStep(0) left the step at 2, and the negative step count
            // is held at 0.
            Assert.Equal(3, context.CurrentStep);
        }

        [Fact]
        public void CancelAndDisposeStopWorkUnlessCancellingIsOff()
        {
            var context = new AsyncContext();
            var lines = new List<string>();
            bool done = false;
            context.AddLogSubscriber(lines.Add);
            context.AddDoneSubscriber(() => done = true);
            var token = context.CancellationToken;
            context.LogDone();
            // The token was taken before Dispose and still sees the cancellation.
            context.Dispose();
            Assert.True(done);
            Assert.True(token.IsCancellationRequested);
            Assert.Throws<OperationCanceledException>(() => context.ThrowIfCancellationRequested());
            // LogDone writes "Done." as the last log line.
            Assert.Equal("Done.", lines[^1]);

            var uncancellable = new AsyncContext { CanCancel = false };
            // With CanCancel off, Cancel neither cancels the token nor makes
            // ThrowIfCancellationRequested throw.
            uncancellable.Cancel();
            uncancellable.ThrowIfCancellationRequested();
            Assert.False(uncancellable.CancellationToken.IsCancellationRequested);
        }
    }
}
