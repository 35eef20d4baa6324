/*
 * Declares two enums for drawing tools: a time-or-price highlight mode and a five-value text
 * placement.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.NinjaScript.Indicators;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using TextAlignment = System.Windows.TextAlignment;

namespace NinjaTrader.NinjaScript.DrawingTools
{
    /// <summary>
    /// With no access modifier, this enum is internal to its assembly, unlike the public
    /// TextPosition.
    /// </summary>
    enum RegionHighlightMode
    {
        Time,
        Price,
    }

    /// <summary>
    /// The converter is named by a string, so the type is resolved by name at runtime, not checked
    /// at compile time.
    /// </summary>
    [TypeConverter("NinjaTrader.Custom.ResourceEnumConverter")]
    public enum TextPosition { BottomLeft, BottomRight, Center, TopLeft, TopRight }
}
