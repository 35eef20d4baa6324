/*
 * Keeps one shared license state that can be true, false or null, guards it with a lock, and
 * raises LicenseChanged after each set or reset.
 */
using System;

namespace NinjaTrader.NinjaScript.Indicators.MiteTor
{
    public static class LicenseService
    {
        private static readonly object _lock = new object();
        /// <summary>
        /// This is null until SetVerified is called, and null again after Reset.
        /// </summary>
        private static bool? _isVerified;

        public static bool? IsVerified
        {
            get { lock (_lock) return _isVerified; }
        }

        public static event Action<bool?> LicenseChanged;

        public static void SetVerified(bool verified)
        {
            lock (_lock) _isVerified = verified;
            // The event fires after the lock is released, so handlers never run while it is held.
            LicenseChanged?.Invoke(_isVerified);
        }

        public static void Reset()
        {
            lock (_lock) _isVerified = null;
            LicenseChanged?.Invoke(_isVerified);
        }
    }
}
