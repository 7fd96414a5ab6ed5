/*
 * Tests two UI helpers. One parses pipe-separated console messages into an event. The other
 * derives the LOD level from the shared Global instance. Target and action are matched without
 * regard to case, unknown words map to Unknown, and "yes" is read as not successful. The LOD test
 * restores Global in finally because that instance is shared by the whole process.
 */
using System;
using CefSharp;
using MibeRio.Revit.Plugin.UI.Global;
using Xunit;

namespace MibeRio.Tests.PluginUI
{
    public class EAOUIConsolEventTests
    {
        private static EAOUIConsolEvent Parse(string message) =>
            EAOUIConsolEvent.Parse(new ConsoleMessageEventArgs(message));

        [Theory]
        [InlineData("dpeaorvtevt|site|S1|create|true", EventTarget.Site, "S1", EventAction.Create, true)]
        [InlineData("dpeaorvtevt|Building|B2|UPDATE|True", EventTarget.Building, "B2", EventAction.Update, true)]
        [InlineData("dpeaorvtevt|elevator|E3|logged_out|false", EventTarget.Elevator, "E3", EventAction.LoggedOut, false)]
        [InlineData("dpeaorvtevt|user|U4|rename|yes", EventTarget.User, "U4", EventAction.Unknown, false)]
        [InlineData("dpeaorvtevt|floor|F5|create|true", EventTarget.Unknown, "F5", EventAction.Create, true)]
        public void Parse_ReadsTargetIdActionAndSuccess(string message, EventTarget target, string id, EventAction action, bool success)
        {
            var e = Parse(message);
            Assert.Equal(target, e.Target);
            Assert.Equal(id, e.Id);
            Assert.Equal(action, e.Action);
            Assert.Equal(success, e.Success);
        }

        [Fact]
        public void Parse_TooFewFields_Throws()
        {
            // With only three fields, the action and success fields are missing, and Parse indexes
            // past the end of the array instead of returning a default.
            Assert.Throws<IndexOutOfRangeException>(() => Parse("dpeaorvtevt|site|S1"));
        }
    }

    public class GlobalLodTests
    {
        [Fact]
        public void LODLevel_FallsBackTo200_WhenTheLevelIsNotAvailable()
        {
            var g = Global.Instance;
            try
            {
                g.HasLOD100 = false;
                g.HasLOD300 = false;
                g.SelectedLOD = LODSettings.LOD100;
                // A selected level whose Has flag is off yields 200; a level whose flag is on
                // yields its own value.
                Assert.Equal(200, Global.LODLevel);
                g.SelectedLOD = LODSettings.LOD300;
                Assert.Equal(200, Global.LODLevel);

                g.HasLOD300 = true;
                Assert.Equal(300, Global.LODLevel);
                g.HasLOD100 = true;
                g.SelectedLOD = LODSettings.LOD100;
                Assert.Equal(100, Global.LODLevel);
            }
            finally
            {
                // The chained assignment sets both flags to false.
                g.HasLOD100 = g.HasLOD300 = false;
                g.SelectedLOD = Global.DefaultLOD;
            }
        }
    }
}
