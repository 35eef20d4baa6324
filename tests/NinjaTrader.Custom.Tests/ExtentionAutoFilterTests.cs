/*
 * Checks that a point in device-independent units maps to whole device pixels at the chart's
 * scale.
 */
using System.Windows;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.Indicators.MiteTor;
using Xunit;

namespace NinjaTrader.Custom.Tests
{
    public class ExtentionAutoFilterTests
    {
        [Fact]
        public void PointBecomesWholeDevicePixelsByChartScale()
        {
            var chart = new ChartControl { DeviceScale = 1.5 };
            var pixel = new Point(10.2, 20.6).GetFixPointFastScalpingAITFLAB(chart);
            // 10.2 × 1.5 gives 15.3 and 20.6 × 1.5 gives 30.9, so each coordinate is expected to
            // round to the nearest whole pixel.
            Assert.Equal(15f, pixel.X);
            Assert.Equal(31f, pixel.Y);
        }
    }
}
