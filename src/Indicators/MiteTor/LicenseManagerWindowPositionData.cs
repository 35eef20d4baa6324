/*
 * Holds a window's left and top position, width, height and maximized flag as data members, so its
 * placement can be saved and restored.
 */
using System.Runtime.Serialization;
using System.Windows;

namespace NinjaTrader.NinjaScript.Indicators.MiteTor
{
    public class LicenseManagerWindowPositionData
    {
        [DataMember] public double Left { get; set; }
        [DataMember] public double Top { get; set; }
        [DataMember] public double Width { get; set; }
        [DataMember] public double Height { get; set; }
        /// <summary>
        /// Stores the maximized state separately from the four bounds values.
        /// </summary>
        [DataMember] public bool IsMaximized { get; set; }
    }
}
