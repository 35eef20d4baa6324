/*
 * Declares a metric subclass that adds nothing to its base except a parameterless constructor.
 */
namespace NinjaTrader.NinjaScript.PerformanceMetrics
{
    public class PerformanceMetric : PerformanceMetricBase
    {
        public PerformanceMetric() { }
    }
}
