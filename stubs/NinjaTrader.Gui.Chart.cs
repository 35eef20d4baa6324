// Stand-in for the NinjaTrader platform (a host program, not rebuilt here): the chart is a plain
// class holding its thread's Dispatcher and its device scale, with the pixel conversions.
using System;
using System.Windows.Threading;

namespace NinjaTrader.Gui.Chart
{
    public class ChartControl
    {
        /// <summary>The Dispatcher of the thread that made the chart.</summary>
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;

        /// <summary>Device pixels per device-independent unit: 1 at 96 DPI, 1.5 at 144 DPI.</summary>
        public double DeviceScale { get; set; } = 1.0;
    }

    public static class ChartControlExtensions
    {
        public static int ConvertToHorizontalPixels(this double units, ChartControl chart)
        {
            return (int)Math.Round(units * chart.DeviceScale);
        }

        public static int ConvertToVerticalPixels(this double units, ChartControl chart)
        {
            return (int)Math.Round(units * chart.DeviceScale);
        }
    }
}
