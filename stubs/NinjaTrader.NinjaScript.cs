// Stand-in for the NinjaTrader platform (a host program, not rebuilt here): the indicator base that
// the platform steps through its states, the performance metric base, and two namespaces that the
// project's code imports without taking anything from them.
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.NinjaScript
{
    public enum State
    {
        SetDefaults,
        Configure,
        DataLoaded,
        Historical,
    }
}

namespace NinjaTrader.NinjaScript.Indicators
{
    public abstract class Indicator
    {
        public string Name { get; set; }
        public State State { get; private set; }

        /// <summary>The chart the indicator runs on; null when it runs without one.</summary>
        public ChartControl ChartControl { get; set; }

        protected virtual void OnStateChange() { }

        /// <summary>Called by the platform as it moves the indicator to its next state.</summary>
        public void SetState(State state)
        {
            State = state;
            OnStateChange();
        }
    }
}

namespace NinjaTrader.NinjaScript.PerformanceMetrics
{
    public abstract class PerformanceMetricBase
    {
    }
}

namespace NinjaTrader.Core.FloatingPoint
{
}

namespace NinjaTrader.NinjaScript.StrategyVisualization
{
}
