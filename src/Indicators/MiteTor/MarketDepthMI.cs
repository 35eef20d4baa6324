using System.Collections.Generic;

namespace NinjaTrader.NinjaScript.Indicators.MiteTor
{
    public class MarketDepthMI
    {
        /// <summary>
        /// One row of the Smart AutoFilter grid: a metric name and its value under each filter
        /// name. Both are properties because WPF binds "AutoFilterName" and "Values[key]".
        /// </summary>
        public class GridRow
        {
            public string AutoFilterName { get; set; }
            public Dictionary<string, double> Values { get; set; } = new Dictionary<string, double>();
        }
    }
}
