/*
 * Watches a directory for files matching a pattern and republishes, through SnapshotAvailable, the
 * sorted names (without extension) of those whose XML contains an element with a given local name.
 * Watcher events, including errors, call Trigger, which sets a pending flag and wakes a
 * long-running worker. The worker then waits for a quiet window, rescans the whole directory and
 * invokes the handler on its own thread. The constructor's own Trigger makes the first snapshot
 * arrive without any file activity. Dispose cancels the worker, waits briefly for it, then tears
 * down the watcher and the synchronization objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace NinjaTrader.NinjaScript.Indicators.MiteTor
{
    public sealed class TemplateNameMonitor : IDisposable
    {
        private readonly string _dir;
        private readonly string _pattern;
        private readonly int _quietMs;
        private readonly string _indicatorNodeName;

        private FileSystemWatcher _watcher;
        private Task _worker;
        /// <summary>
        /// Counts wakeups for the worker; Trigger releases only on a 0-to-1 change of _pending, so
        /// bursts of events add at most one count per worker cycle.
        /// </summary>
        private readonly SemaphoreSlim _signal = new SemaphoreSlim(0, int.MaxValue);
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// 1 means a change arrived since the worker last cleared it; Trigger sets it from watcher
        /// threads and the worker clears it.
        /// </summary>
        private volatile int _pending;

        public event Action<IReadOnlyList<string>> SnapshotAvailable;

        public TemplateNameMonitor(string dir, string pattern, int quietMs, string indicatorNodeName)
        {
            if (dir == null) throw new ArgumentNullException("dir");
            if (pattern == null) throw new ArgumentNullException("pattern");
            if (indicatorNodeName == null) throw new ArgumentNullException("indicatorNodeName");

            _dir = dir;
            _pattern = pattern;
            _quietMs = quietMs;
            _indicatorNodeName = indicatorNodeName;

            // FileSystemWatcher rejects a directory that does not exist, so it is created first.
            if (!Directory.Exists(_dir)) Directory.CreateDirectory(_dir);

            _watcher = new FileSystemWatcher(_dir, _pattern)
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
                IncludeSubdirectories = false
            };
            // A larger buffer makes overflow less likely; if it is refused, the default stays, and
            // an overflow only raises Error, which triggers a full rescan.
            try { _watcher.InternalBufferSize = 64 * 1024; } catch { }

            _watcher.Created += OnFsEvent;
            _watcher.Deleted += OnFsEvent;
            _watcher.Changed += OnFsEvent;
            _watcher.Renamed += OnFsRenamed;
            _watcher.Error += (sender, args) => { Trigger(); };
            _watcher.EnableRaisingEvents = true;

            _worker = Task.Factory.StartNew(WorkerLoop, _cts.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            Trigger();
        }

        private void OnFsEvent(object sender, FileSystemEventArgs e)
        {
            if (e == null || e.Name == null) return;
            // Checked besides _pattern, so only .xml names ever cause a rescan.
            if (!e.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) return;
            Trigger();
        }

        private void OnFsRenamed(object sender, RenamedEventArgs e)
        {
            // A rename into or out of .xml still changes the set of candidate files, so either
            // side is enough.
            bool oldIsXml = e != null && e.OldName != null && e.OldName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);
            bool newIsXml = e != null && e.Name != null && e.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);
            if (oldIsXml || newIsXml) Trigger();
        }

        private void Trigger()
        {
            // Later calls see the flag already at 1 and do not release again; the worker reads
            // that flag as a reason to extend the quiet window.
            if (Interlocked.Exchange(ref _pending, 1) == 0)
            {
                try { _signal.Release(); } catch { }
            }
        }

        private void WorkerLoop()
        {
            CancellationToken token = _cts.Token;
            try
            {
                while (!token.IsCancellationRequested)
                {
                    _signal.Wait(token);
                    // Cleared so that only triggers arriving after the wakeup extend the window.
                    Interlocked.Exchange(ref _pending, 0);

                    // With quietMs 300, a trigger at tick 100 moves the deadline from 300 to 400,
                    // so the scan waits for 300 ms without events.
                    int deadline = Environment.TickCount + _quietMs;
                    while (!token.IsCancellationRequested)
                    {
                        if (Interlocked.Exchange(ref _pending, 0) == 1)
                            deadline = Environment.TickCount + _quietMs;

                        // Subtracting before comparing keeps the test right when
                        // Environment.TickCount wraps past int.MaxValue.
                        if (Environment.TickCount - deadline >= 0) break;
                        Thread.Sleep(40);
                    }
                    // A Dispose during the quiet window ends the loop here, before any scan.
                    token.ThrowIfCancellationRequested();

                    // A failed enumeration yields an empty list, which is still published.
                    IReadOnlyList<string> snapshot = BuildSnapshotSafe();
                    Action<IReadOnlyList<string>> handler = SnapshotAvailable;
                    // The handler runs on the worker thread, so subscribers must marshal to the UI
                    // themselves; one that throws loses this snapshot but not the later ones.
                    if (handler != null) { try { handler(snapshot); } catch { } }
                }
            }
            catch (OperationCanceledException) { }
            catch { }
        }

        private IReadOnlyList<string> BuildSnapshotSafe()
        {
            try
            {
                IEnumerable<string> paths = Directory.EnumerateFiles(_dir, _pattern, SearchOption.TopDirectoryOnly);
                List<string> names = new List<string>();
                foreach (string p in paths)
                {
                    if (!IsThisIndicatorTemplate(p)) continue;
                    names.Add(Path.GetFileNameWithoutExtension(p));
                }
                names.Sort(StringComparer.OrdinalIgnoreCase);
                return names;
            }
            catch { return new List<string>(); }
        }

        /// <summary>
        /// Streams the file until the first matching element, ignoring case; a locked, missing or
        /// malformed file counts as not matching. FileShare.ReadWrite allows reading a file another
        /// process is still writing.
        /// </summary>
        private bool IsThisIndicatorTemplate(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;

            try
            {
                XmlReaderSettings s = new XmlReaderSettings();
                // With DTDs prohibited and no resolver, no external resources are loaded while
                // reading.
                s.DtdProcessing = DtdProcessing.Prohibit;
                s.XmlResolver = null;
                s.IgnoreComments = true;
                s.IgnoreWhitespace = true;

                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (XmlReader r = XmlReader.Create(fs, s))
                {
                    while (r.Read())
                    {
                        if (r.NodeType != XmlNodeType.Element) continue;
                        if (string.Equals(r.LocalName, _indicatorNodeName, StringComparison.OrdinalIgnoreCase))
                            return true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        public void Dispose()
        {
            try { _cts.Cancel(); } catch { }
            try { _signal.Release(); } catch { }

            // Waits at most 500 ms; after that the teardown goes on even if the worker is still
            // inside a scan or a handler.
            try { if (_worker != null) _worker.Wait(500); } catch { }

            if (_watcher != null)
            {
                try { _watcher.EnableRaisingEvents = false; } catch { }
                try { _watcher.Created -= OnFsEvent; } catch { }
                try { _watcher.Deleted -= OnFsEvent; } catch { }
                try { _watcher.Changed -= OnFsEvent; } catch { }
                try { _watcher.Renamed -= OnFsRenamed; } catch { }
                try { _watcher.Dispose(); } catch { }
                _watcher = null;
            }

            // Disposed after the watcher is gone, so no further events can reach Trigger.
            try { _signal.Dispose(); } catch { }
            try { _cts.Dispose(); } catch { }
        }
    }
}
