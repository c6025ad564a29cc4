/*
 * Each test builds a container with the common and public libraries and checks a service it
 * resolves: bounding box merging, timed log messages and their JSON form, property lists and their
 * casts, MD5 hashing, and document payloads with tolerances and input parameters. Every test calls
 * Start on its own, so the tests share no state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ElviDex.Common.Container;
using ElviDex.Public.Geometry;
using ElviDex.Public.Logging;
using ElviDex.Public.Misc;
using ElviDex.Public.Model;
using ElviDex.Tests.Container;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviDex.Tests.Public
{
    public class PublicLibTests
    {
        private static IIocContainer Start() => ContainerTests.Start("SdCommonLib", "SdPublicLib");

        [Fact]
        public void BoundingBoxesMergeAndIgnoreUnsetOnes()
        {
            // Merging takes the per-axis minimum and maximum and skips the unset box. The minimum
            // of (0,0,0) and (-1,2,0) is (-1,0,0), and the maximum of (1,1,1) and (0,3,1) is
            // (1,3,1).
            var factory = Start().Resolve<IBoundingBoxFactory>();
            var merged = factory.BoundingBox(new double[] { 0, 0, 0 }, new double[] { 1, 1, 1 })
                .Merge(factory.BoundingBox())
                .Merge(factory.BoundingBox(new double[] { -1, 2, 0 }, new double[] { 0, 3, 1 }));
            Assert.Equal(new double[] { -1, 0, 0 }, merged.Min);
            Assert.Equal(new double[] { 1, 3, 1 }, merged.Max);
            // Merging two unset boxes must not give a set one.
            Assert.True(factory.BoundingBox().Merge(factory.BoundingBox()).Unset);
        }

        [Fact]
        public void LogMessagesTimeTheirBlocksAndCollectChildren()
        {
            var creator = Start().Resolve<ILogMessageCreator>();
            var root = creator.Create("export");
            // The child names root as its parent. It is disposed when the using block ends, after
            // about 30 ms, which stops its clock.
            using (creator.Create("reducer", root, "reducing", LogMessageLevel.Warning))
                Thread.Sleep(30);
            root.Dispose();

            // Once root is disposed its duration is fixed, so sleeping 10 ms more must not change
            // it.
            var duration = root.Duration();
            Thread.Sleep(10);
            Assert.Equal(duration, root.Duration());
            // The lower bound of 25 rather than 30 leaves room for timer resolution, and the
            // child's time cannot exceed its parent's.
            Assert.InRange(root.Duration("reducer", false), 25, duration);
            // No level is given for root here, so the warning comes from its child.
            Assert.Equal(LogMessageLevel.Warning, root.MaxLevel());
            Assert.Equal(1, root.Children[0].Depth());
            var json = root.ToJObject();
            Assert.Equal("reducing", (string)json["Children"][0]["Message"]);
            // TimestampBegin is written in UTC with millisecond precision.
            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d\.\d{3}Z$", (string)json["TimestampBegin"]);
        }

        [Fact]
        public void PropertyListsGoToAndFromJsonAndCastToString()
        {
            var factory = Start().Resolve<IPropertyFactory>();
            // The big value lies beyond the range of a long and options is a nested object, so the
            // round trip must keep both.
            var json = JObject.Parse("{\"name\":\"a\",\"count\":42,\"scale\":1.5,\"on\":true,\"options\":{\"x\":[1,2]},\"big\":100000000000000000000}");
            var list = factory.PropertyList(json.ToString());
            Assert.True(JToken.DeepEquals(json, list.ToJObject()));
            Assert.Equal("1.5", list.GetPropertyValueAsString("scale"));
            // Object values come back as compact JSON text.
            Assert.Equal("{\"x\":[1,2]}", list.GetPropertyValueAsString("options"));
            Assert.False(list.HasProperty("missing"));

            // Each scalar property must cast to plain invariant text, with the boolean in lower
            // case.
            foreach (var (property, text) in new[] { (factory.Boolean("b", true), "true"), (factory.Integer("i", 7), "7"), (factory.Long("l", 8L), "8"), (factory.Double("d", 2.5), "2.5") })
            {
                Assert.True(property.CastTo(out string s));
                Assert.Equal(text, s);
            }
            // Casting also works the other way: a string holding digits parses to an int.
            Assert.True(factory.String("s", "12").CastTo(out int parsed));
            Assert.Equal(12, parsed);
        }

        [Fact]
        public void Md5HashesAreLowerCaseHexOfTheUtf8Bytes()
        {
            var hashing = Start().Resolve<IHashingUtilities>();
            // The hash is compared as lowercase hex text.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", hashing.CalculateMD5Hash("abc"));
            // The string overload must hash to the same value as the byte-array overload given
            // these two bytes.
            Assert.Equal(hashing.CalculateMD5Hash(new byte[] { 0xC3, 0xA4 }), hashing.CalculateMD5Hash("\u00e4"));
        }

        [Fact]
        public void DocumentPayloadsComeFromTheTypedFactories()
        {
            var container = Start();
            var tolerances = container.Resolve<IModelToleranceSettingsTypedFactory>();
            // A payload built from the tolerance factory starts with settings that are not valid.
            var payload = container.Resolve<IDocumentPayloadTypedFactory>().Create(tolerances);
            Assert.False(payload.ToleranceSettings.IsValid);
            // The first argument is the absolute tolerance and the last is the distance display
            // precision.
            payload.SetTolerance(tolerances.Create(0.01, 0.001, 1.0, 4, 3));
            Assert.True(payload.ToleranceSettings.IsValid);
            Assert.Equal(0.01, payload.ToleranceSettings.AbsoluteTolerance);
            Assert.Equal(3, payload.ToleranceSettings.DistanceDisplayPrecision);

            var parameter = container.Resolve<ISdParameterRepresentationFactory>().Create(Guid.NewGuid(), Guid.Empty, "length", "", ParamTypeCodes.Number, "item", new Dictionary<string, object>(), 0);
            // A payload counts as legacy while it has no input parameters, and the first
            // successful add ends that.
            Assert.True(payload.IsLegacy);
            Assert.True(payload.AddInputParameter(parameter));
            // Adding the same parameter a second time is refused.
            Assert.False(payload.AddInputParameter(parameter));
            Assert.False(payload.IsLegacy);
            // A Number parameter maps to these type names.
            Assert.Equal("sNumber", parameter.GetSTypeName());
            Assert.Equal("double", parameter.GetSdtfTypeHint());
        }
    }
}
