/*
 * Tests the import pipeline's pieces outside a running session. They cover extracting a package
 * and reading its exchange XML, copying an inserted file into new BDS settings, and comparing
 * saved and parsed insert lists. They also store BDS on a family instance, transform points
 * between a group's coordinate system and the world, and prune per-document task serializers. Each
 * test builds its own documents, temporary files or objects, and temporary files are removed in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using MibeRio.LDBIM.Import;
using MibeRio.LDBIM.Import.Common.Async;
using MibeRio.LDBIM.Import.XML;
using Xunit;

namespace MibeRio.Tests.LDBIMImport
{
    public class LDBIMImportTests
    {
        /// <summary>
        /// One inserted file with two instances: the first has no type attribute, the second is
        /// typed as a document instance and reads back with IsLdxProject true.
        /// </summary>
        const string ExchangeXml =
            "<BimExchangeFile><xtceaEaxDocument><CADInsertedFiles><xtceaEaxCADInsertedFile>" +
            "<Instances><xtceaEaxCADInsertedFileInstance /><xtceaEaxCADInsertedFileInstance type=\"xtceaEaxCADInsertedFileInstanceDocument\" /></Instances>" +
            "<CopiedCadDocument><EmbeddedFileContainer><GeometryHash>H1</GeometryHash><FileName>Car.rfa</FileName></EmbeddedFileContainer></CopiedCadDocument>" +
            "</xtceaEaxCADInsertedFile></CADInsertedFiles></xtceaEaxDocument></BimExchangeFile>";

        [Fact]
        public void PackageIsExtractedAndReadWithItsInsertedFileAndInstances()
        {
            // A unique folder per run keeps repeated or parallel runs apart.
            string folder = Path.Combine(Path.GetTempPath(), "ldbim-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string package = Path.Combine(folder, "Group.ldbim");
                using (ZipArchive zip = ZipFile.Open(package, ZipArchiveMode.Create))
                {
                    // The third entry's name climbs one folder up, so it would land in folder
                    // rather than in extracted; the assertions below check that no file appears
                    // there and that the log names the entry.
                    foreach (var (name, text) in new[] { ("LiftdesignerBimExchange.xml", ExchangeXml), ("Car.rfa", "family"), ("../Outside.rfa", "escaping") })
                        using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                            writer.Write(text);
                }
                var log = new List<string>();
                var context = new AsyncContext();
                // The log subscriber collects every message the extraction reports.
                context.AddLogSubscriber(log.Add);
                string extracted = Path.Combine(folder, "extracted");

                // Extraction must still report success with that entry left out.
                Assert.True(Helper.ExtracteAllFilesFromIonicsZip(context, package, extracted, false, null));
                Assert.False(File.Exists(Path.Combine(folder, "Outside.rfa")));
                Assert.Contains(log, line => line.Contains("../Outside.rfa"));

                BimExchangeFile info = BimExchangeFile.ReadFromFile(Path.Combine(extracted, "LiftdesignerBimExchange.xml"));
                CADInsertedFile file = Assert.Single(info.EaxDocument.CADInsertedFiles.Items);
                Assert.Equal("H1", file.CopiedCadDocument.EmbeddedFileContainer.GeometryHash);
                // Without a type attribute IsLdxProject is false; the document-typed instance
                // gives true.
                Assert.Equal(new[] { false, true }, file.Instances.Items.Select(i => i.IsLdxProject));
                // Neither instance has been placed in Revit, so both keep the "-1" ID.
                Assert.All(file.Instances.Items, i => Assert.Equal("-1", i.RevitFamilyInstanceID));

                // Copied into the session's BDS as the import does; the family file is found in the extraction folder.
                BimInformation bimInformation = BimInformation.CreateNew();
                // Set before copying: the copy's full file name joins this folder with the file's
                // FileName.
                bimInformation.ExctactedPath = extracted;
                CADInsertedFile inserted = bimInformation.CADInsertedFiles.AddNewCopyFrom(file);
                Assert.Equal(Path.Combine(extracted, "Car.rfa"), inserted.CadFullFilename);
                // Each copied instance points back to the new copy, not to the parsed file.
                Assert.All(inserted.Instances.Items, i => Assert.Same(inserted, i.pCADInsertedFile));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        static InsertedFiles SavedFile(string name, string hash, string id = null) => new InsertedFiles { FileName = name, GeometryHash = hash, Id = id };
        static InsertedFamily SavedFamily(string tree, string file, string hash, string id = null) => new InsertedFamily { TreeName = tree, FileName = file, GeometryHash = hash, Id = id };

        [Fact]
        public void CalculateActionsKeepsUnchangedReloadsChangedInsertsNewAndDeletesGone()
        {
            var saved = new InsertInfo { BaseOffset = 0 };
            saved.Files.AddRange(new[] { SavedFile("Same.rfa", "H1", "F1"), SavedFile("Changed.rfa", "H1", "F2"), SavedFile("Gone.rfa", "H1", "F3") });
            saved.Familys.AddRange(new[] { SavedFamily("Same", "Same.rfa", "H1", "I1"), SavedFamily("Moved", "Same.rfa", "H1", "I2"), SavedFamily("Gone", "Gone.rfa", "H1", "I3") });
            // As it comes back from the extensible storage.
            saved = InsertInfo.FromJSon(saved.ToJSON());

            var parsed = new InsertInfo();
            parsed.Files.AddRange(new[] { SavedFile("Same.rfa", "H1"), SavedFile("Changed.rfa", "H2"), SavedFile("New.rfa", "H1") });
            var unchanged = new CADInsertedFileInstance();
            parsed.Familys.AddRange(new[] { SavedFamily("Same", "Same.rfa", "H1"), SavedFamily("Moved", "Changed.rfa", "H2"), SavedFamily("New", "New.rfa", "H1") });
            parsed.Familys[0].Original = unchanged;

            // Files match by name and hash. Same.rfa matches and keeps F1, Changed.rfa went from
            // H1 to H2 so it is inserted and F2 deleted, Gone.rfa is deleted as F3, and New.rfa is
            // inserted. Families match on tree name, file and hash. Same is kept for checking as
            // I1, Moved now names Changed.rfa so it is inserted and I2 deleted, Gone goes and New
            // is inserted.
            InsertInfoAction actions = InsertInfo.CalculateActions(saved, parsed);

            Assert.Equal("F1", parsed.Files[0].Id);
            Assert.Equal(new[] { "Changed.rfa", "New.rfa" }, actions.Insert.Files.Select(f => f.FileName));
            Assert.Equal(new[] { "F2", "F3" }, actions.Delete.Files.Select(f => f.Id));
            Assert.Equal("I1", Assert.Single(actions.Check.Familys).Id);
            // A kept family's saved ID is written to the parsed family's Original instance.
            Assert.Equal("I1", unchanged.RevitFamilyInstanceID);
            Assert.Equal(new[] { "Moved", "New" }, actions.Insert.Familys.Select(f => f.TreeName));
            Assert.Equal(new[] { "I2", "I3" }, actions.Delete.Familys.Select(f => f.Id));
        }

        [Fact]
        public async Task BdsRoundTripsThroughTheInstanceStorageAndBadXmlIsRefused()
        {
            Document document = new Application().NewProjectDocument(UnitSystem.Metric);
            Level level = new FilteredElementCollector(document).OfClass(typeof(Level)).OfType<Level>().First();
            string familyFile = Path.Combine(Path.GetTempPath(), "MetricCoordinateSystem_" + Guid.NewGuid().ToString("N") + ".rfa");
            // The family path gets a unique name and is deleted in finally.
            File.WriteAllText(familyFile, "");
            try
            {
                Assert.True(document.LoadFamily(familyFile, out Family family));
                FamilySymbol symbol = family.FindFirstFamilySymbol();
                symbol.Activate();
                FamilyInstance instance = document.Create.NewFamilyInstance(XYZ.Zero, symbol, level, StructuralType.NonStructural);

                // Nothing stored yet: new settings that hold their document, so a later save keeps it.
                BimInformation fresh = CoordinateSystemSessionTests.InRevit(document, () => BimInformation.ReadBDSFromAsync(new AsyncContext(), instance));
                Assert.Same(fresh.EaxDocument, fresh.BaseDocumentsSettings.EaxDocuments.Items.Single());

                BimInformation bimInformation = BimInformation.CreateNew();
                bimInformation.EaxDocument.X0 = 1250.5;
                bimInformation.FamilyPrefix = "A_";
                bimInformation.CADInsertedFiles.AddNew().CopiedCadDocument.EmbeddedFileContainer.FileName = "Car.rfa";
                // The settings saved hold bimInformation's EaxDocument, so the values set above
                // are what the read must return.
                Assert.NotNull(BimInformation.SaveBDSToElement(instance, bimInformation.BaseDocumentsSettings));

                // This read is awaited directly, outside InRevit.
                EaxBaseDocumentsSettings read = await BimInformation.GetBDSFromFamilyAsync(new AsyncContext(), instance);
                EaxDocument eaxDocument = read.EaxDocuments.Items.Single();
                Assert.Equal(1250.5, eaxDocument.X0);
                Assert.Equal("A_", eaxDocument.FamilyPrefix);
                Assert.Equal("Car.rfa", eaxDocument.CADInsertedFiles.Items.Single().CopiedCadDocument.EmbeddedFileContainer.FileName);

                // The root element is never closed, so reading fails and the reader throws
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => HelperXml<EaxBaseDocumentsSettings>.XmlRead("<EaxBaseDocumentsSettings>", ""));
            }
            finally
            {
                File.Delete(familyFile);
            }
        }

        [Fact]
        public void HideCSTransformsBetweenLocalAndWorld()
        {
            // The coordinate system of a group turned by 90 degrees at (1000, 2000, 500) mm.
            var root = new HideCS();
            // With Y along (-1, 0, 0) and Z along (0, 0, 1), X = Y × Z = (0, 1, 0), whose angle
            // atan2(1, 0) is pi/2.
            root.SetR0_YDir_ZDir(new HideVec(1000, 2000, 500), new HideVec(-1, 0, 0), new HideVec(0, 0, 1));
            HideVec xAxis = root.GetXAxis();
            Assert.Equal(Math.PI / 2, Math.Atan2(xAxis.Y, xAxis.X), 10);

            // World = R0 + 100·X + 0·Y + 10·Z = (1000, 2000, 500) + (0, 100, 0) + (0, 0, 10) =
            // (1000, 2100, 510); ReTransform undoes it.
            HideVec world = root.Transform(new HideVec(100, 0, 10));
            Assert.True(world.IsSame(new HideVec(1000, 2100, 510)));
            Assert.True(root.ReTransform(world).IsSame(new HideVec(100, 0, 10)));

            // A component's local system placed in the group's system.
            var local = new HideCS();
            local.SetOrigin(new HideVec(0, 50, 0));
            var component = new HideCS();
            // The local origin (0, 50, 0) becomes 50·Y = (-50, 0, 0) plus R0, so (950, 2000, 500);
            // the local axes are unturned, so the component's X is the root's X.
            component.SetAndTransform(local, root);
            Assert.True(component.R0.IsSame(new HideVec(950, 2000, 500)));
            Assert.True(component.GetXAxis().IsSame(new HideVec(0, 1, 0)));
        }

        [Fact]
        public void CleanupKeepsTheLocksOfOpenDocuments()
        {
            Document open = new Application().NewProjectDocument(UnitSystem.Metric);
            Document closed = new Application().NewProjectDocument(UnitSystem.Metric);
            // Only the open document's serializer is checked afterwards: Cleanup must hand back
            // the same object for it.
            TaskSerializer kept = TaskSerializer.GetTaskSerializer(open, null);
            TaskSerializer.GetTaskSerializer(closed, null);
            // Closing the second document before Cleanup leaves it a closed document to find.
            closed.Close(false);

            TaskSerializer.Cleanup();

            Assert.Same(kept, TaskSerializer.GetTaskSerializer(open, null));
        }
    }
}
