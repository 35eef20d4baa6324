/*
 * Shows the indicator's auto-calculated filter metrics as a read-only grid inside a tab, hosted by
 * a window that remembers its geometry in the current user's registry. AutoFilterPage turns each
 * key of the indicator's AutoCalcFilterDic into a column and each MetricOrder name into a row.
 * Each cell is read by reflection from the public double field of that name on the key's
 * AutoCalcFilterInfoItem. Rows whose name contains "ATS" show one decimal and all others none,
 * both on screen and in CSV export. AutoFilterNTWindow loads saved JSON geometry in its
 * constructor, tracks moves and resizes, writes the geometry back when closing and then calls the
 * indicator's CloseAutofilterWindow. RefreshGrid has to be called after the dictionary changes,
 * because nothing rebuilds the grid on its own.
 */
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Reflection;
using static NinjaTrader.NinjaScript.Indicators.MiteTor.TF_Fast_Scalping_AI_TORDENEX;
using static NinjaTrader.NinjaScript.Indicators.MiteTor.MarketDepthMI;
using NinjaTrader.Core.FloatingPoint;
using NinjaTrader.NinjaScript.DrawingTools;
using System.Windows.Controls.Primitives;
using NinjaTrader.NinjaScript.StrategyVisualization;

namespace NinjaTrader.NinjaScript.Indicators.MiteTor
{
    /// <summary>
    /// Tab page that pivots the indicator's filter dictionary into rows of metric names and columns
    /// of filter keys. It reads the dictionary only when the constructor runs and when RefreshGrid
    /// is called.
    /// </summary>
    public class AutoFilterPage : NTTabPage
    {
        /// <summary>
        /// Source of AutoCalcFilterDic. A null indicator is tolerated and gives a grid holding only
        /// the name column.
        /// </summary>
        private readonly TF_Fast_Scalping_AI_TORDENEX Indicator;
        private DataGrid dataGrid;
        

        public string TabHeader { get; set; }

        public ObservableCollection<GridRow> Rows { get; private set; }

        /// <summary>
        /// ConfigureDataGrid must run before RebuildFromIndicator, because it creates both dataGrid
        /// and the Rows collection that the build steps fill.
        /// </summary>
        public AutoFilterPage(TF_Fast_Scalping_AI_TORDENEX indicator)
        {
            Indicator = indicator;
            TabHeader = "Smart AutoFilter";

            ConfigureDataGrid();

            Grid root = new Grid();
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            root.Children.Add(dataGrid);

            Content = root;

            // Builds from the dictionary as it stands now; later changes appear only after
            // RefreshGrid.
            RebuildFromIndicator();
        }

        // ===== INITIAL GRID CONFIGURATION =====
        private void ConfigureDataGrid()
        {
            // The grid is read-only, and its first column (the metric name) stays frozen while the
            // filter columns scroll horizontally.
            dataGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                CanUserResizeColumns = true,
                HeadersVisibility = DataGridHeadersVisibility.Column,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(5),
                Background = Brushes.Transparent,
                RowBackground = Brushes.Transparent,
                AlternatingRowBackground = new SolidColorBrush(Color.FromArgb(20, 255, 255, 255)), // slight striping in body
                IsReadOnly = true,
                EnableRowVirtualization = true,
                EnableColumnVirtualization = true,
                GridLinesVisibility = DataGridGridLinesVisibility.All,
                HorizontalGridLinesBrush = new SolidColorBrush(Color.FromRgb(90, 90, 90)),
                VerticalGridLinesBrush = new SolidColorBrush(Color.FromRgb(90, 90, 90)),
                Foreground = Brushes.White,
                RowHeight = 24,
                FontSize = 12,
                FrozenColumnCount = 1
            };
            // Scrolls by pixels instead of by whole rows. WPF row virtualization applies only to
            // item-based scrolling, so every row is realized, and the row count is set by
            // MetricOrder.
            ScrollViewer.SetCanContentScroll(dataGrid, false); // pixel scroll = no jump

            // Header style (visible & fully customizable)
            var headerStyle = new Style(typeof(DataGridColumnHeader));
            // The header style's setters are searched again in BuildColumns to choose the font
            // used for measuring header text.
            headerStyle.Setters.Add(new Setter(BackgroundProperty, new SolidColorBrush(Color.FromRgb(70, 70, 70))));
            headerStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.White));
            headerStyle.Setters.Add(new Setter(FontWeightProperty, FontWeights.Bold));
            headerStyle.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            headerStyle.Setters.Add(new Setter(BorderBrushProperty, new SolidColorBrush(Color.FromRgb(120, 120, 120))));
            headerStyle.Setters.Add(new Setter(BorderThicknessProperty, new Thickness(0, 0, 1, 1)));
            dataGrid.ColumnHeaderStyle = headerStyle;

            // Cell style
            var cellStyle = new Style(typeof(DataGridCell));
            cellStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            cellStyle.Setters.Add(new Setter(ForegroundProperty, Brushes.White));
            // Centers cell text by default; the name column overrides this with its own
            // left-aligned ElementStyle.
            cellStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center));
            cellStyle.Setters.Add(new Setter(VerticalContentAlignmentProperty, VerticalAlignment.Center));
            cellStyle.Setters.Add(new Setter(PaddingProperty, new Thickness(4, 0, 4, 0)));
            dataGrid.CellStyle = cellStyle;

            // Row style
            var rowStyle = new Style(typeof(DataGridRow));
            rowStyle.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
            dataGrid.RowStyle = rowStyle;

            // Rows is created once and bound once; BuildRows clears and refills this same
            // instance, so the ItemsSource binding never needs to be reset.
            Rows = new ObservableCollection<GridRow>();
            dataGrid.ItemsSource = Rows;
        }

        // ===== HEADER WIDTH FIT (measure text width using same WPF font/size) =====
        private double MeasureTextWidth(string text, double fontSize, FontWeight fontWeight, FontFamily fontFamily)
        {
            // Measures with the same typeface and size as the header so the column width matches
            // the header text as drawn.
            var ft = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(fontFamily, FontStyles.Normal, fontWeight, FontStretches.Normal),
                fontSize,
                Brushes.Black, // isn't used for measuring; present to satisfy API..
                new NumberSubstitution(),
                1.0);
            // Trailing spaces in a key still count toward the width.
            return ft.WidthIncludingTrailingWhitespace;
        }

        // ===== BUILD COLUMNS FROM DICTIONARY KEYS =====
        private void RebuildFromIndicator()
        {
            // Columns come before rows, so the cell bindings exist by the time the row objects
            // arrive.
            BuildColumns();
            BuildRows();
           
        }

        private void BuildColumns()
        {
            // Clearing first lets a rebuild drop columns for keys that are no longer in the
            // dictionary.
            dataGrid.Columns.Clear();

            // FIRST COLUMN: Auto Filter Name (left aligned)
            var colName = new DataGridTextColumn
            {
                Header = "Auto Filter Name",
                Binding = new Binding("AutoFilterName"),
                MinWidth = 220,
            };
            // Left alignment for names overrides the centered cell style set in ConfigureDataGrid.
            var nameStyle = new Style(typeof(TextBlock));
            nameStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Left));
            nameStyle.Setters.Add(new Setter(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center));
            nameStyle.Setters.Add(new Setter(TextBlock.PaddingProperty, new Thickness(6, 0, 6, 0)));
            colName.ElementStyle = nameStyle;
            dataGrid.Columns.Add(colName);

            // FILTER COLUMNS: use dictionary keys; auto-size width by content; right-aligned with thousands
            var dict = Indicator?.AutoCalcFilterDic;
            // Column order follows the dictionary's enumeration order. A missing indicator or
            // dictionary yields no filter columns.
            var filterNames = dict?.Keys.ToList() ?? new List<string>();

            // Each lookup falls back (Segoe UI, 12, Bold) when the header style holds no setter
            // for that property.
            var headerFontFamily = dataGrid.ColumnHeaderStyle.Setters.OfType<Setter>().FirstOrDefault(s => s.Property == Control.FontFamilyProperty)?.Value as FontFamily ?? new FontFamily("Segoe UI");
            var fontSize = (double)(dataGrid.ColumnHeaderStyle.Setters.OfType<Setter>().FirstOrDefault(s => s.Property == Control.FontSizeProperty)?.Value ?? 12.0);
            var fontWeight = (FontWeight)(dataGrid.ColumnHeaderStyle.Setters.OfType<Setter>().FirstOrDefault(s => s.Property == Control.FontWeightProperty)?.Value ?? FontWeights.Bold);

            // Multi-value converter (MetricType rule + thousands)
            var converter = new MetricFormatMultiConverter();

            foreach (var keyText in filterNames)
            {
                var col = new DataGridTemplateColumn
                {
                    Header = keyText
                };

                // measure header width + padding
                var exact = MeasureTextWidth(keyText, fontSize, fontWeight, headerFontFamily);
                // Width is the measured header text plus 20; a header measuring 80 px gets a 100
                // px column. Cell contents do not affect the width.
                col.Width = exact + 20; // padding allowance

                // cell template
                var tpl = new DataTemplate();
                var fe = new FrameworkElementFactory(typeof(TextBlock));

                // Right-aligned monospaced digits keep the thousands groups lined up down each
                // column.
                fe.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
                fe.SetValue(TextBlock.FontFamilyProperty, new FontFamily("Consolas"));
                fe.SetValue(TextBlock.PaddingProperty, new Thickness(4, 0, 4, 0));
                fe.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
                fe.SetValue(TextBlock.ForegroundProperty, Brushes.White);

                // bind to Values[key] and AutoFilterName (for metric rule)
                var binding = new MultiBinding { Converter = converter };
                // Indexer path into the row's Values keyed by the filter name; the second binding
                // passes the row name to the converter's decimal rule.
                binding.Bindings.Add(new Binding("Values[" + keyText + "]")); // numeric value
                binding.Bindings.Add(new Binding("AutoFilterName"));          // metric string
                fe.SetBinding(TextBlock.TextProperty, binding);

                tpl.VisualTree = fe;
                col.CellTemplate = tpl;

                dataGrid.Columns.Add(col);
            }
        }

        /// <summary>Metric-based N0/N1 formatting with row's MetricType.</summary>
        private class MetricFormatMultiConverter : IMultiValueConverter
        {
            /// <summary>
            /// Parses the bound value back to a double, then formats it with thousands separators
            /// in the given culture.
            /// </summary>
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Returns an empty string when fewer than two values arrive.
                if (values == null || values.Length < 2) return "";
                double num;
                // If parsing fails, num stays 0, so a key missing from Values shows as 0.
                double.TryParse(values[0]?.ToString() ?? "0", out num);
                string name = values[1] as string ?? "";
                // Example in en-US: 1234.56 in row "AF1ATSTick" gives "1,234.6", while in row
                // "AF1VolumeTick" it gives "1,235". The check ignores case.
                int dec = name.IndexOf("ATS", StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0; // MetricType rule
                return num.ToString("N" + dec, culture); // N0 or N1: thousands + decimals
            }

            /// <summary>
            /// The grid is read-only, so values are never converted back.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        // ===== BUILD ROWS FROM GridHeader + dictionary keys =====
        private static readonly string[] MetricOrder = new string[]
        {
            // 1st Volume .. 5th VBTick
            "AF1VolumeTick", "AF1ATSTick", "AF1AVBTick", "AF2VolumeTick",
            "AF2ATSTick",
             "AF2AVBTick",
                "AF3VolumeTick",
                 "AF3ATSTick",
                 "AF3AVBTick",
               "AF4VolumeTick",
               "AF4ATSTick",
                 "AF4AVBTick",
               "AF5VolumeTick",
               "AF5ATSTick",
                  "AF5AVBTick",
    "AFVolumeFASideTick",


    // Candle metrics
    "AFVolumeCandle",
    "AF1AVEVolumeCandle",
    "AF1ATSCandle",
    "AF1AVBCandle",
    "AF2AVEVolumeCandle",
    "AF2ATSCandle",
    "AF2AVBCandle",
    "AFDeltaCandle",
    "AFDeltaPercentCandle",
    "AFTradeSizeTick",

    // Big & Aggregated & Sweep & SL
    "AFVolumeBigTrade", "AFATSBigTrade",
    "AFVolumeAggregatedTrade", "AFATSAggregatedTrade",
    "AFVolumeSweepTrade", "AFATSSweepTrade",
    "AFVolumeSLTrade"
};
        /// <summary>
        /// Rebuilds one row per MetricOrder entry, in that order, with a cell value for every
        /// dictionary key.
        /// </summary>
        private void BuildRows()
        {
            // Clearing the bound collection notifies the grid, so stale rows disappear before the
            // new ones are added.
            Rows.Clear();

            var dict = Indicator?.AutoCalcFilterDic;
            var filterNames = dict?.Keys.ToList() ?? new List<string>();
            // Each MetricOrder name must match a public instance field of this type exactly,
            // including case.
            var infoType = typeof(AutoCalcFilterInfoItem);

            for (int rowIdx = 0; rowIdx < MetricOrder.Length; rowIdx++)
            {
                // The names in MetricOrder decide both the row labels and which field is read; a
                // name with no matching field gives a row of zeros.
                string fieldName = MetricOrder[rowIdx];

                var row = new GridRow();
                row.AutoFilterName = fieldName; // show metric name in first column

                // numeric values per filter key (actual numbers; no strings)
                foreach (var filterName in filterNames)
                {
                    // Stays 0.0 when the item is null, the field is missing, or the field is not a
                    // double.
                    double val = 0.0;
                    if (dict != null && dict.TryGetValue(filterName, out var afItem) && afItem != null)
                    {
                        // The field lookup depends only on the row, so each filter in the row gets
                        // the same FieldInfo.
                        var fi = infoType.GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
                        if (fi != null && fi.FieldType == typeof(double))
                        {
                            var v = fi.GetValue(afItem);
                            if (v != null) val = (double)v;
                        }
                    }

                    // Keyed by the filter name, which is also the header text built in BuildColumns,
                    // because both the cell binding and the CSV export look values up by it.
                    if (!row.Values.ContainsKey(filterName))
                        row.Values.Add(filterName, val);
                    else
                        row.Values[filterName] = val;
                }

                // Adding rows one at a time raises a change notification for each row.
                Rows.Add(row);
            }
        }
        // ===== Change to happen AfterAutoCalcFilterDic assignment.=====
        public void RefreshGrid()
        {
            // Columns must be rebuilt as well as rows, because keys may have been added or removed
            // since the last build.
            BuildColumns();   // rebuild columns (based on keys)
            BuildRows();      // rebuild rows (values)
            // Forces the view to re-read items so that cells that already existed pick up the new
            // values.
            dataGrid.Items.Refresh();
        }

        // ===== CSV EXPORT (same headers + same formatting, no trailing delimiter) =====
        public void ExportToCsv(string filePath)
        {
            // An empty grid throws; the window's Save button catches this and shows the message.
            if (dataGrid == null || Rows == null || Rows.Count == 0)
                throw new InvalidOperationException("No data to export.");

            // Column headers in display order
            var headers = new List<string>();
            // Headers are taken in the order of the Columns collection, which is the order in
            // which BuildColumns added them.
            for (int i = 0; i < dataGrid.Columns.Count; i++)
                headers.Add((dataGrid.Columns[i].Header ?? "").ToString());

            // Build CSV using raw numbers + same N0/N1 formatting
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(",", headers.ConvertAll(CsvEscape)));

            var culture = System.Globalization.CultureInfo.CurrentCulture;

            for (int r = 0; r < Rows.Count; r++)
            {
                var row = Rows[r];
                var cells = new List<string>(headers.Count);

                for (int c = 0; c < headers.Count; c++)
                {
                    var header = headers[c];
                    // The name column is recognized by its header text, so the text must match the
                    // header set in BuildColumns.
                    if (header == "Auto Filter Name")
                    {
                        cells.Add(CsvEscape(row.AutoFilterName));
                    }
                    else
                    {
                        // numeric value from dictionary (header == key)
                        double val;
                        // TryGetValue leaves val at 0 when the key is missing, matching what the
                        // grid shows.
                        row.Values.TryGetValue(header, out val);

                        // metric rule: ATS -> 1 decimal, else 0
                        bool is1Dec = row.AutoFilterName.IndexOf("ATS", StringComparison.OrdinalIgnoreCase) >= 0;
                        // Formatting depends on the culture, so grouping separators can appear.
                        // For example, "1,234.6" contains a comma and is written as "\"1,234.6\""
                        // by CsvEscape.
                        string formatted = val.ToString(is1Dec ? "N1" : "N0", culture); // same as grid

                        cells.Add(CsvEscape(formatted));
                    }
                }

                sb.AppendLine(string.Join(",", cells));
            }

            // Overwrites any existing file. With Encoding.UTF8, WriteAllText also writes a
            // byte-order mark.
            System.IO.File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Quotes a field only when it contains a comma, quote or line break, and doubles any inner
        /// quotes. For example, a"b,c becomes "a""b,c".
        /// </summary>
        private static string CsvEscape(string s)
        {
            if (s == null) return "";
            if (s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return s;
            return "\"" + s.Replace("\"", "\"\"") + "\"";
        }


        /// <summary>
        /// Ignores the proposed text and always shows TabHeader.
        /// </summary>
        protected override string GetHeaderPart(string headerText)
        {
            return TabHeader;
        }

        /// <summary>
        /// The page stores nothing in the workspace XML; its content always comes from the
        /// indicator.
        /// </summary>
        protected override void Restore(XElement element) { }
        protected override void Save(XElement element) { }
    }
    /// <summary>
    /// Floating window that hosts the AutoFilterPage tab and a CSV export button. It saves its
    /// normal bounds and maximized state under RegistryPath, in the value named at construction.
    /// </summary>
    public class AutoFilterNTWindow : NTWindow, IWorkspacePersistence
    {

        private readonly TF_Fast_Scalping_AI_TORDENEX Indicator;
       private TabControl tabControl;
        private AutoFilterPage customTabPage;
        /// <summary>
        /// Name of the registry value that holds this window's JSON geometry, so each name keeps
        /// its own saved position.
        /// </summary>
        string RegistryValueName;
   
        //declare variable for registry operation.
        const string RegistryPath = @"SOFTWARE\TF\FastScalpingAITFLAB";

        // Store the final geometry
        public double FinalLeft { get; private set; }
        /// <summary>
        /// These Final properties start from the constructor's bounds, are updated by
        /// OnLocationChanged and OnRenderSizeChanged, and are read in Closing.
        /// </summary>
        public double FinalTop { get; private set; }
        public double FinalWidth { get; private set; }
        public double FinalHeight { get; private set; }
        public bool WasPreviouslyMaximized { get; private set; } = false;
        /// <summary>
        /// Set true at the end of construction, before the window is shown, and false at the start
        /// of Closing.
        /// </summary>
        public bool IsWindowOpen { get; private set; } = false;



        public AutoFilterNTWindow(
            TF_Fast_Scalping_AI_TORDENEX indicator,string registryValueName)
        {
            Indicator = indicator;

            Caption = "Smart AutoFilter Window";
            RegistryValueName = registryValueName;

            // ReadData returns "{}" both when nothing has been saved and when reading fails, so
            // either case takes the default branch.
            string Data = ReadData(RegistryValueName);
            if (Data != "{}")
            {
                try
                {
                    // Malformed JSON throws here, and the catch below applies the same defaults as
                    // the no-data branch.
                    var pos = FromJson<WindowPositionData>(Data);
                    Left = pos.Left;
                    Top = pos.Top;
                    Width = pos.Width;
                    Height = pos.Height;
                    WasPreviouslyMaximized = pos.IsMaximized;
                }
                catch (Exception)
                {
                    // fallback if parsing fails
                    Left = 100; Top = 100; Width = 600; Height = 400;
                    WasPreviouslyMaximized = false;
                }
            }
            else
            {
                // default if no saved data
                Left = 100; Top = 100; Width = 600; Height = 400;
                WasPreviouslyMaximized = false;
            }

           

            // Manual placement makes WPF keep the Left and Top set above instead of centering the
            // window.
            WindowStartupLocation = WindowStartupLocation.Manual;
            // The Final values start at the requested bounds so that closing before any move or
            // resize still saves them.
            FinalLeft = Left;
            FinalTop = Top;
            FinalWidth = Width;
            FinalHeight = Height;

            tabControl = new TabControl();
            // Lets the user move and close tabs but not add new ones.
            TabControlManager.SetIsMovable(tabControl, true);
            TabControlManager.SetCanAddTabs(tabControl, false);
            TabControlManager.SetCanRemoveTabs(tabControl, true);

            

            // Custom tab
            customTabPage = new AutoFilterPage(indicator);
            tabControl.AddNTTabPage(customTabPage);
            

            var host = new DockPanel();

            var toolbar = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(5, 5, 5, 0)
            };
          
            var btnSaveCsv = new Button
            {
                Content = "Save to CSV",
                Margin = new Thickness(0, 0, 5, 5),
                Padding = new Thickness(8, 2, 8, 2),
                ToolTip = "Export the grid to CSV (same order & formatting)"
            };
            btnSaveCsv.Click += BtnSaveCsv_Click;
            toolbar.Children.Add(btnSaveCsv); // ← add buttons

            // The docked toolbar stays at the top, and the tab control, added last, fills the rest
            // of the window.
            DockPanel.SetDock(toolbar, Dock.Top);
            host.Children.Add(toolbar);       // ← TOP (fixed)
            host.Children.Add(tabControl);    // ← tabs area
            this.Content = host;

            // Default tab
            tabControl.SelectedIndex = 0;
            // Runs once the window is loaded. It creates WorkspaceOptions under a unique name if
            // none were assigned, then restores the maximized state.
            this.Loaded += (s, e) =>
            {
                // Persist workspace
                try
                {
                    if (WorkspaceOptions == null)
                        WorkspaceOptions = new WorkspaceOptions("AutoFilterNTWindow-" + Guid.NewGuid().ToString("N"), this);

                    if (WasPreviouslyMaximized)
                    {
                        // Maximizing is deferred to ApplicationIdle so the window first shows at
                        // the saved normal bounds, which become its RestoreBounds.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WindowState = WindowState.Maximized;
                        }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                    }
                }
                catch (Exception)
                {
                }
            };

            this.Closing += AutoFilterNTWindow_Closing;
            IsWindowOpen = true;
        }

        /// <summary>
        /// Records each move so that Closing saves the last position.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            FinalLeft = Left;
            FinalTop = Top;
        }

        /// <summary>
        /// Uses ActualWidth and ActualHeight, so the saved size is the size that was actually
        /// rendered.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            FinalWidth = ActualWidth;
            FinalHeight = ActualHeight;
        }

        /// <summary>
        /// Does not set e.Cancel, so the window always closes. An exception before the final call
        /// is swallowed and skips CloseAutofilterWindow.
        /// </summary>
        private void AutoFilterNTWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                IsWindowOpen = false;
                // Store the window geometry
                var data = new WindowPositionData
                {
                    Left = FinalLeft,
                    Top = FinalTop,
                    Width = FinalWidth,
                    Height = FinalHeight,
                    IsMaximized = (this.WindowState == WindowState.Maximized)
                };
                // Saving RestoreBounds means that reopening places the window at its normal bounds
                // before the Loaded handler maximizes it again.
                if (data.IsMaximized)
                {
                    // While maximized the Final values hold the maximized bounds; RestoreBounds
                    // holds the normal ones that un-maximizing returns to.
                    data.Left = RestoreBounds.Left; data.Top = RestoreBounds.Top;
                    data.Width = RestoreBounds.Width; data.Height = RestoreBounds.Height;
                }

               

                // Geometry is stored as a JSON string under RegistryValueName, so each such name
                // keeps its own saved position.
                var result = ToJson(data);
                // Save to registry
                SaveData(RegistryValueName, result);

               
                // Allow closing
                Indicator.CloseAutofilterWindow();
            }
            catch (Exception)
            {
            }
        }


        //Function to Save Data
        public static void SaveData(string name, string value)
        {
            // CreateSubKey creates the whole path if it is missing. Failures are only written to
            // the console, so the geometry is simply not saved.
            try
            {
                // Create or open the subkey
                var regkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegistryPath);
                if (regkey != null)
                {
                    regkey.SetValue(name, value, Microsoft.Win32.RegistryValueKind.String);
                    // Closing releases the key handle right after the write.
                    regkey.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>Opens the registry key that holds the saved window data.</summary>
        public static Microsoft.Win32.RegistryKey GetKey()
        {
            // Returns null when the key does not exist yet, which is the case before the first
            // save.
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryPath);
        }


        //Function to Read Data
        public static string ReadData(string name)
        {
            try
            {

                // A null key makes GetValue throw; the catch turns that into "{}", the same result
                // as a missing value.
                using (var regkey = GetKey())
                {
                    // Any stored kind is accepted and turned into text through ToString.
                    object obj = regkey.GetValue(name);

                    if (obj == null)
                        return "{}";
                    else
                        return obj.ToString();
                }

            }
            catch (Exception)
            {

                return "{}";
            }
        }


        /// <summary>
        /// Serializes to JSON in memory and decodes the bytes as UTF-8 text for storage as a
        /// registry string.
        /// </summary>
        private static string ToJson<T>(T obj)
        {
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream mem = new MemoryStream())
            {
                ds.WriteObject(mem, obj);
                return Encoding.UTF8.GetString(mem.ToArray());
            }
        }

        private static T FromJson<T>(string json)
        {
            // Blank input or "{}" returns a new default instance without invoking the serializer.
            if (string.IsNullOrWhiteSpace(json) || json == "{}")
                return Activator.CreateInstance<T>();
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(T));
            using (MemoryStream mem = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                // A malformed string throws here; the constructor catches it and uses default
                // geometry.
                return (T)ds.ReadObject(mem);
            }
        }

   




        /// <summary>
        /// Asks for a path, exports the page's rows and reports the outcome in a small topmost
        /// window.
        /// </summary>
        private void BtnSaveCsv_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new Microsoft.Win32.SaveFileDialog
                {
                    Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
                    FileName = "SmartAutoFilter.csv",
                    DefaultExt = ".csv"
                };
                // ShowDialog returns a nullable bool, so only an explicit true continues;
                // cancelling or closing the dialog does nothing.
                var res = dlg.ShowDialog();
                if (res == true && customTabPage != null)
                {
                    // Also throws "No data to export." when the grid has no rows; that message
                    // appears in the error window below.
                    customTabPage.ExportToCsv(dlg.FileName);
                    new CustomCommentWindow("CSV saved successfully:\n" + dlg.FileName)
                    {
                        Owner = this
                    }.Show();
                }
            }
            catch (Exception ex)
            {
                new CustomCommentWindow("Error saving CSV: " + ex.Message)
                {
                    Owner = this
                }.Show();
            }
        }

        /// <summary>
        /// Exposes the hosted page so that callers can invoke RefreshGrid or ExportToCsv on it.
        /// </summary>
        public AutoFilterPage CustomTabPage => customTabPage;

        /// <summary>
        /// Workspace persistence is left empty; geometry is persisted through the registry instead.
        /// </summary>
        public void Restore(XDocument document, XElement element)
        {
           
        }

        public void Save(XDocument document, XElement element)
        {
          
        }

        public WorkspaceOptions WorkspaceOptions { get; set; }
    }
    /// <summary>
    /// Geometry record written to and read from the registry as JSON. Left, Top, Width and Height
    /// are the normal bounds even when IsMaximized is true.
    /// </summary>
    public class WindowPositionData
    {
        [DataMember]
        public double Left { get; set; }
        [DataMember]
        public double Top { get; set; }
        [DataMember]
        public double Width { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        public bool IsMaximized { get; set; }
    }

    /// <summary>
    /// Borderless, non-resizable, topmost message window that sizes itself to its text and opens
    /// centered on the screen.
    /// </summary>
    public class CustomCommentWindow : NTWindow
    {
        // Store the final geometry
        public double FinalLeft { get; private set; }
        public double FinalTop { get; private set; }
        public double FinalWidth { get; private set; }
        public double FinalHeight { get; private set; }
        public CustomCommentWindow(string message)
        {
            Caption = "Comment";
            AllowsTransparency = false;
            // With no window chrome there is no title bar or close button, so only the text is
            // visible.
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;

            var grid = new Grid();
            var textBlock = new TextBlock
            {
                Text = message,
                Foreground = Brushes.White,
                Background = Brushes.Black,
                TextWrapping = TextWrapping.Wrap,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(20)
            };

            grid.Children.Add(textBlock);
            Content = grid;

            // The window's size follows the text's wrapped size plus its 20-pixel margin.
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            FinalLeft = Left;
            FinalTop = Top;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            FinalWidth = ActualWidth;
            FinalHeight = ActualHeight;
        }
        /// <summary>
        /// Activates the window once its content has rendered, so the message takes focus over the
        /// owner.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            this.Activate();        // 👈 force focus
        }


    }

    public static class ExtentionAutoFilter
    {
        /// <summary>
        /// Converts a WPF point to chart pixels with the platform's horizontal and vertical
        /// conversion extensions. The resulting integers are widened to the floats of a SharpDX
        /// Vector2.
        /// </summary>
        public static SharpDX.Vector2 GetFixPointFastScalpingAITFLAB(this System.Windows.Point point, ChartControl chart)
        {
            int xInt = point.X.ConvertToHorizontalPixels(chart);
            int yInt = point.Y.ConvertToVerticalPixels(chart);
            return new SharpDX.Vector2(xInt, yInt);
        }
    }
}
