using System;
using System.Collections.Generic;

namespace NinjaTrader.NinjaScript.Indicators.MiteTor
{
    /// <summary>
    /// The indicator that opens the Smart AutoFilter window on its chart and refreshes the grid
    /// whenever its filter results are replaced.
    /// </summary>
    public class TF_Fast_Scalping_AI_TORDENEX : Indicator
    {
        // The window's placement is saved under this name.
        private const string AutoFilterWindowName = "AutoFilterWindowPosition";

        private AutoFilterNTWindow autoFilterWindow;
        private Dictionary<string, AutoCalcFilterInfoItem> autoCalcFilterDic;

        /// <summary>
        /// The metrics of one filter; AutoFilterPage reads each field by the name in its
        /// MetricOrder.
        /// </summary>
        public class AutoCalcFilterInfoItem
        {
            public double AF1VolumeTick, AF1ATSTick, AF1AVBTick;
            public double AF2VolumeTick, AF2ATSTick, AF2AVBTick;
            public double AF3VolumeTick, AF3ATSTick, AF3AVBTick;
            public double AF4VolumeTick, AF4ATSTick, AF4AVBTick;
            public double AF5VolumeTick, AF5ATSTick, AF5AVBTick;
            public double AFVolumeFASideTick;

            public double AFVolumeCandle;
            public double AF1AVEVolumeCandle, AF1ATSCandle, AF1AVBCandle;
            public double AF2AVEVolumeCandle, AF2ATSCandle, AF2AVBCandle;
            public double AFDeltaCandle, AFDeltaPercentCandle;
            public double AFTradeSizeTick;

            public double AFVolumeBigTrade, AFATSBigTrade;
            public double AFVolumeAggregatedTrade, AFATSAggregatedTrade;
            public double AFVolumeSweepTrade, AFATSSweepTrade;
            public double AFVolumeSLTrade;
        }

        /// <summary>The filter results by filter name; a new value refreshes the open window's grid.</summary>
        public Dictionary<string, AutoCalcFilterInfoItem> AutoCalcFilterDic
        {
            get { return autoCalcFilterDic; }
            set
            {
                autoCalcFilterDic = value;
                AutoFilterNTWindow window = autoFilterWindow;
                if (window != null)
                    window.Dispatcher.BeginInvoke(new Action(() => window.CustomTabPage.RefreshGrid()));
            }
        }

        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Name = "Smart AutoFilter";
            }
            else if (State == State.Historical && ChartControl != null)
            {
                ChartControl.Dispatcher.BeginInvoke(new Action(() =>
                {
                    autoFilterWindow = new AutoFilterNTWindow(this, AutoFilterWindowName);
                    autoFilterWindow.Show();
                }));
            }
        }

        /// <summary>Called by the window as it closes.</summary>
        public void CloseAutofilterWindow()
        {
            autoFilterWindow = null;
        }
    }
}
