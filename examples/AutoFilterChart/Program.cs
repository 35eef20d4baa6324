using System;
using System.Collections.Generic;
using System.Windows;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators.MiteTor;
using static NinjaTrader.NinjaScript.Indicators.MiteTor.TF_Fast_Scalping_AI_TORDENEX;

namespace AutoFilterChart
{
    /// <summary>
    /// Plays the platform's part: a chart, the indicator on it stepped through its states, and the
    /// filter results that the indicator's own calculation would give it.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var app = new Application();
            var indicator = new TF_Fast_Scalping_AI_TORDENEX { ChartControl = new ChartControl() };
            foreach (State state in new[] { State.SetDefaults, State.Configure, State.DataLoaded, State.Historical })
                indicator.SetState(state);

            indicator.AutoCalcFilterDic = new Dictionary<string, AutoCalcFilterInfoItem>
            {
                ["Filter A"] = new AutoCalcFilterInfoItem { AF1VolumeTick = 1250, AF1ATSTick = 3.4, AFDeltaCandle = -420, AFVolumeBigTrade = 18000 },
                ["Filter B"] = new AutoCalcFilterInfoItem { AF1VolumeTick = 980, AF1ATSTick = 2.75, AFDeltaCandle = 310, AFVolumeBigTrade = 22500 },
            };

            app.Run();
        }
    }
}
