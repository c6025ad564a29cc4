/*
 * Checks TalviRix pieces taken from a container started with the SdCommonLib and TalviRix
 * configurations, plus types built directly. The pieces are runtime messages and their codes,
 * vetting reports, pipeline data collections and items, colour text helpers and dataframe cloning.
 * Every container-based test calls Start itself. Attributes builds an attribute object whose user
 * dictionary holds a name, which the pipeline tests read back to check that each value stays
 * paired with its own attributes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ElviDex.Common.Container;
using ElviDex.Common.Attributes;
using ElviDex.Tests.Container;
using PrivaDor.ViewModels;
using TalviRix;
using TalviRix.Helpers;
using TalviRix.Models;
using TalviRix.Pipeline;
using Xunit;

namespace ElviDex.Tests.TalviRix
{
    public class TalviRixTests
    {
        static IIocContainer Start() => ContainerTests.Start("SdCommonLib", "TalviRix");

        static ISdObjectAttributes Attributes(string name) =>
            new SdObjectAttributes(new Dictionary<string, object> { { "name", name } });

        [Fact]
        public void RuntimeMessagesCarryTextSeverityAndOrigin()
        {
            var factory = Start().Resolve<ISdRuntimeMessageTypedFactory>();

            // The text is built from the code, the object name X and the type Mesh, in the form
            // [code]-[name: ...]: sentence.
            var ghError = factory.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.GH_ERR_2, "X", "Mesh");
            Assert.Equal("[GH-ERR-2]-[name: X]: Parameter of type Mesh is not supported", ghError.Message);
            Assert.Equal(SdRuntimeMessageSeverity.Error, ghError.Severity);
            Assert.Equal(SdRuntimeMessageOrigin.GH, ghError.Origin);

            // the App Editor passes the code alone
            var ideWarning = factory.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_WARN_4, valOne: "12", valTwo: "10");
            Assert.Equal("[IDE-WARN-4]: Your app computes in 12 seconds, but your account is limited to 10 seconds. The definition might be rejected by our servers", ideWarning.Message);
            Assert.Equal(SdRuntimeMessageSeverity.Warning, ideWarning.Severity);
            Assert.Equal(SdRuntimeMessageOrigin.IDE, ideWarning.Origin);
            Assert.StartsWith("[IDE-ERR-7]: Definition has neither", factory.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_ERR_7).Message);
        }

        [Fact]
        public void VettingReportSortsMessagesAndDropsRepeatedTexts()
        {
            var container = Start();
            var messages = container.Resolve<ISdRuntimeMessageTypedFactory>();
            var reports = container.Resolve<ISdVettingReportTypedFactory>();
            var ghWarning = messages.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.GH_WARN_7, "A");
            var ideWarning = messages.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_WARN_2);

            // The third message repeats ghWarning's text and is dropped, so GhWarnings holds only
            // ghWarning and two messages remain in all.
            var acceptable = reports.CreateVettingReport(new[] { ghWarning, ideWarning, messages.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.GH_WARN_7, "A") });
            // Warnings without errors give Acceptable.
            Assert.Equal(SdVettingStatus.Acceptable, acceptable.Status);
            Assert.Equal(new[] { ghWarning }, acceptable.GhWarnings);
            Assert.Equal(new[] { ideWarning }, acceptable.IdeWarnings);
            Assert.Equal(2, acceptable.AllRuntimeMessages.Count());

            var ideError = messages.CreateSdRuntimeMessage(SdGhRuntimeMessageCodes.IDE_ERR_8);
            // One IDE error makes the report Fatal despite the warning, and it is filed among the
            // IDE fatal errors, not the GH ones.
            var fatal = reports.CreateVettingReport(new[] { ghWarning, ideError });
            Assert.Equal(SdVettingStatus.Fatal, fatal.Status);
            Assert.Equal(new[] { ideError }, fatal.IdeFatalErrors);
            Assert.Empty(fatal.GhFatalErrors);

            // An empty message list gives AllClear.
            Assert.Equal(SdVettingStatus.AllClear, reports.CreateVettingReport(new ISdRuntimeMessage[0]).Status);
        }

        [Fact]
        public void PipelineCollectionsKeepValuesWithTheirAttributes()
        {
            var factory = Start().Resolve<IPlatformPipelineDataFactory>();
            var typed = factory.CreatePlatformPipelineDataCollectionGeneric<string>();
            typed.Add("a", Attributes("first"));
            typed.Add("b", Attributes("second"));
            // Items are read through IHyperObject to reach the raw values, which come back in
            // insertion order.
            Assert.Equal(new object[] { "a", "b" }, typed.Select(item => ((IHyperObject)item).Object));
            Assert.Equal("second", typed.Items.Last().Attributes.UserDictionary["name"]);

            var untyped = factory.CreatePlatformPipelineDataCollectionUntyped();
            untyped.Add("c", Attributes("third"));
            untyped.Add("d", Attributes("fourth"));
            // The cast succeeds while every value is a string, and it gives a typed view whose
            // items keep their attributes.
            Assert.True(untyped.TryCastTo(out IPlatformPipelineDataCollectionGeneric<string> strings));
            Assert.Equal(new[] { "c", "d" }, strings.Select(item => item.Value));
            Assert.Equal("fourth", strings.Last().Attributes.UserDictionary["name"]);

            // One int among the strings makes the cast fail and sets the out value to null.
            untyped.Add(3, Attributes("fifth"));
            Assert.False(untyped.TryCastTo(out strings));
            Assert.Null(strings);
        }

        [Fact]
        public void UntypedItemCastsOnlyToItsValueType()
        {
            var item = new PlatformPipelineDataItemUntyped(new Point(1, 2), Attributes("p"));
            Assert.True(item.TryCastTo(out IPlatformPipelineDataItemGeneric<Point> point));
            Assert.Equal(new Point(1, 2), point.Value);
            // The typed item shares the untyped item's attribute object instead of holding a
            // separate one.
            Assert.Same(item.Attributes, point.Attributes);
            Assert.False(item.TryCastTo(out IPlatformPipelineDataItemGeneric<string> text));
            Assert.Null(text);
        }

        [Fact]
        public void ColourRoundTripsThroughRgbaText()
        {
            var colour = Color.FromArgb(30, 32, 100, 200);
            // ToRGBA writes red, green and blue, then alpha, so alpha 30 comes last even though
            // FromArgb takes it first.
            Assert.Equal("RGBA(32, 100, 200, 30)", ColorHelpers.ToRGBA(colour));
            Assert.Equal(colour.ToArgb(), ColorHelpers.FromARGB(ColorHelpers.ToRGBA(colour)).ToArgb());
            // Text with three components parses to an opaque colour, the alpha of 255 that
            // FromArgb(r, g, b) gives.
            Assert.Equal(Color.FromArgb(32, 255, 100).ToArgb(), ColorHelpers.FromARGB("RGB(32, 255, 100)").ToArgb());
        }

        [Fact]
        public void DataframeCloneCopiesTheGroups()
        {
            var group = new SdIoGroupInfo("in", Guid.NewGuid(), 1, 0, 2);
            group.AppendParameter(Guid.NewGuid());
            var dataframe = new SdDefinitionDataframe("app", "doc.gh", "text",
                new Dictionary<Guid, SdIoGroupInfo> { { group.Guid, group } }, new Dictionary<Guid, SdIoGroupInfo>(), 0.01, 0.1, 0.5, 2);
            var clone = dataframe.Clone();
            var cloned = clone.InputGroups[group.Guid];
            // NotSame shows that the clone holds a new group object; the equal Params show that
            // the appended parameter id was carried over.
            Assert.NotSame(group, cloned);
            Assert.Equal(group.Params, cloned.Params);
            Assert.Equal(("in", 1, 2), (cloned.Name, cloned.Index, cloned.IndexCeiling));
            // The 0.01 and 2 passed to the constructor come back as AbsoluteTolerance and
            // UnitSystem.
            Assert.Equal((0.01, 2), (clone.AbsoluteTolerance, clone.UnitSystem));
        }
    }
}
