/*
 * Checks the mapping from the back end's ModelStatusEnum to SdModelStatus: each enum member maps
 * to the same-named member, JSON text such as not_uploaded deserializes and maps, and FromString
 * accepts done but gives Unknown for Confirmed.
 */
using System;
using ElviDex.SDK.GeometryBackend.DTO;
using Newtonsoft.Json;
using TalviRix.Enums;
using Xunit;

namespace ElviDex.Tests.TalviRix
{
    public class ModelStatusTests
    {
        [Fact]
        public void GeometryBackEndStatusesMapOntoTheModelStatusesOfTheSameMeaning()
        {
            foreach (ModelStatusEnum status in Enum.GetValues(typeof(ModelStatusEnum)))
                Assert.Equal(status.ToString(), SdModelStatusUtil.FromModelStatusEnum(status).ToString());
            // as the back end's answer spells them
            Assert.Equal(SdModelStatus.NotUploaded, SdModelStatusUtil.FromModelStatusEnum(JsonConvert.DeserializeObject<ModelStatusEnum>("\"not_uploaded\"")));
            Assert.Equal(SdModelStatus.Confirmed, SdModelStatusUtil.FromString("done"));
            Assert.Equal(SdModelStatus.Unknown, SdModelStatusUtil.FromString("Confirmed"));
        }
    }
}
