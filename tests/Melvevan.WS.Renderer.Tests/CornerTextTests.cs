using System;
using System.Collections.Generic;
using Autofac;
using Melvevan.WS.Renderer;
using Melvevan.WS.Service;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class CornerTextTests
    {
        [Fact]
        public void CornerConfig_FromTheContainer_GivesTheCornersNamesInTableOrder()
        {
            ICornerConfig config = ContainerManager.GetContainer().Resolve<ICornerConfig>();
            Assert.Equal(new List<string> { "PatientID", "SeriesNumber", "PatientName", "Gender", "ContrastBolusAgent" }, config.Get("CT", "LT"));
            Assert.Empty(config.Get("CT", "XX"));
        }

        [Fact]
        public void DcmConvert_ParsesDicomDateAndTime()
        {
            Assert.Equal(new DateTime(2020, 1, 15), DcmConvert.ToDate("20200115"));
            Assert.Equal(new TimeSpan(0, 14, 25, 30, 500), DcmConvert.ToTime("142530.5").Value.TimeOfDay);
        }

        [Fact]
        public void DcmConvert_BadInputGivesNull()
        {
            Assert.Null(DcmConvert.ToDate("2020-01-15"));
            Assert.Null(DcmConvert.ToTime("1425"));
            Assert.Null(DcmConvert.ToDate(null));
        }
    }
}
