/*
 * Checks that SetVerified and Reset change LicenseService's shared IsVerified value and raise
 * LicenseChanged once per call, in order, with the new value.
 */
using System;
using System.Collections.Generic;
using NinjaTrader.NinjaScript.Indicators.MiteTor;
using Xunit;

namespace NinjaTrader.Custom.Tests
{
    public class LicenseServiceTests
    {
        [Fact]
        public void SetVerifiedAndResetChangeStateAndNotify()
        {
            var told = new List<bool?>();
            Action<bool?> listener = told.Add;
            LicenseService.LicenseChanged += listener;
            try
            {
                LicenseService.SetVerified(true);
                Assert.True(LicenseService.IsVerified);
                LicenseService.SetVerified(false);
                Assert.False(LicenseService.IsVerified);
                // Reset clears the value to null, which is also the third notification recorded.
                LicenseService.Reset();
                Assert.Null(LicenseService.IsVerified);
                Assert.Equal(new bool?[] { true, false, null }, told);
            }
            finally
            {
                // The listener is removed even when an assertion fails, so later tests on the
                // shared service don't add to this list.
                LicenseService.LicenseChanged -= listener;
            }
        }
    }
}
