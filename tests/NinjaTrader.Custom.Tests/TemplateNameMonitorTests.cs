/*
 * Checks that TemplateNameMonitor reports, through SnapshotAvailable, the sorted names of a
 * folder's *.xml files that contain a given node, and that it throws on null arguments. Each test
 * works in its own temporary folder, and snapshots are queued in a BlockingCollection so the test
 * thread can wait for them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NinjaTrader.NinjaScript.Indicators.MiteTor;
using Xunit;

namespace NinjaTrader.Custom.Tests
{
    public class TemplateNameMonitorTests : IDisposable
    {
        private const string Node = "SmartAutoFilter";
        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own folder from a new GUID.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "templates-" + Guid.NewGuid().ToString("N"));
        private readonly BlockingCollection<IReadOnlyList<string>> snapshots = new BlockingCollection<IReadOnlyList<string>>();

        public TemplateNameMonitorTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private void Write(string name, string text)
        {
            File.WriteAllText(Path.Combine(dir, name), text);
        }

        private TemplateNameMonitor Start()
        {
            var monitor = new TemplateNameMonitor(dir, "*.xml", 50, Node);
            monitor.SnapshotAvailable += snapshots.Add;
            return monitor;
        }

        // Waits for a snapshot holding exactly the expected names; a change may bring more than one.
        private void AssertSnapshot(params string[] expected)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            IReadOnlyList<string> last = null;
            // Each wait uses the time left before the deadline, clamped at zero, because TryTake
            // rejects a negative timeout or treats -1 as waiting forever.
            while (snapshots.TryTake(out var snap, Math.Max(0, (int)(deadline - DateTime.UtcNow).TotalMilliseconds)))
            {
                last = snap;
                if (snap.SequenceEqual(expected)) return;
            }
            // Reached only when no snapshot matched in time; it fails showing the last one seen,
            // or null if none came.
            Assert.Equal(expected, last);
        }

        [Fact]
        public void FirstSnapshotListsOnlyThisIndicatorsTemplatesSorted()
        {
            Write("Beta.xml", "<NinjaTrader><Indicators><smartautofilter/></Indicators></NinjaTrader>");
            Write("alpha.xml", "<NinjaTrader><SmartAutoFilter Period=\"5\"/></NinjaTrader>");
            Write("other.xml", "<NinjaTrader><OtherIndicator/></NinjaTrader>");
            Write("notes.xml", "not xml at all");

            // The node name matches regardless of case and below the root, names lose their
            // extension, and sorting ignores case ("alpha" before "Beta"). Files without the node,
            // or that aren't XML, are left out.
            using (Start())
                AssertSnapshot("alpha", "Beta");
        }

        [Fact]
        public void AddDeleteAndRenameBringNewSnapshots()
        {
            using (Start())
            {
                // An empty folder first gives an empty snapshot.
                AssertSnapshot();
                Write("one.xml", "<SmartAutoFilter/>");
                AssertSnapshot("one");
                // A rename must show only the new name.
                File.Move(Path.Combine(dir, "one.xml"), Path.Combine(dir, "two.xml"));
                AssertSnapshot("two");
                File.Delete(Path.Combine(dir, "two.xml"));
                AssertSnapshot();
            }
        }

        [Fact]
        public void NullArgumentsThrow()
        {
            Assert.Throws<ArgumentNullException>(() => new TemplateNameMonitor(null, "*.xml", 50, Node));
            Assert.Throws<ArgumentNullException>(() => new TemplateNameMonitor(dir, null, 50, Node));
            Assert.Throws<ArgumentNullException>(() => new TemplateNameMonitor(dir, "*.xml", 50, null));
        }
    }
}
