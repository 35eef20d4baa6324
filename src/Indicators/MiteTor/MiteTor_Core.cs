using System;

namespace NinjaTrader.NinjaScript.Indicators.MiteTor
{
    /// <summary>
    /// Receives each log entry together with when it was written and which component wrote it.
    /// </summary>
    public interface ILogSink
    {
        /// <summary>
        /// Any implementation receives the timestamp and the source from the caller instead of
        /// producing them itself.
        /// </summary>
        void Write(LogEntry entry, DateTime timestamp, string source);
    }

    /// <summary>
    /// One entry handed to an ILogSink.
    /// </summary>
    public class LogEntry
    {
    }

    /// <summary>
    /// Error-code catalog. Grouped by rough domain:
    /// 1xxx environment/host, 2xxx payload, 3xxx cipher, 4xxx transport,
    /// 5xxx response.
    /// </summary>
    public enum LogCode
    {
        /// <summary>
        /// The values below 1000 are general outcomes and do not belong to any domain group.
        /// </summary>
        OK = 0,
        Unexpected = 1,
        Debug = 2,

        // 1xxx - environment / host identifiers engine could not obtain or validate
        DiskSerialNotFound  = 1001,
        MacNotFound         = 1002,
        WindowsVersionNotFound = 1003,
        WindowsDriveNotFound = 1004,
        RamQueryFailed      = 1005,
        ComputerNameMissing = 1006,
        CpuCoresMissing     = 1007,

        // 2xxx - caller supplied a bad / missing payload field
        FingerprintMissing        = 2001,
        ExpertKeyMissing          = 2002,
        PlatformVersionMissing    = 2003,
        LicenseKeyMissing         = 2004,
        ServerTimeMissing         = 2005,
        BrokerServerMissing       = 2006,
        AccountNumberMissing      = 2007,
        /// <summary>
        /// 2010 leaves a gap after 2007. Numbers are fixed values, so new codes should use unused
        /// numbers and never reuse one.
        /// </summary>
        PayloadBuildBlocked       = 2010,

        // 3xxx - AES / SHA256 cipher pipeline
        EncryptionInputNotBlockAligned = 3001,
        AesEncryptFailed               = 3002,
        Sha256SignFailed               = 3003,
        KeyMaterialError               = 3004,
        RequestEmpty                   = 3005,
        SignatureOutputEmpty           = 3006,
        CipherOutputEmpty              = 3007,

        // 4xxx - HTTP/network transport
        HttpPostFailed       = 4001,
        HttpTimeout          = 4002,
        HttpNonSuccessStatus = 4003,
        ResponseEmpty        = 4004,
        ResponseFormatUnexpected = 4005,
        ServerReturnedError  = 4006,
        RetryExhausted       = 4007,
        SslError             = 4008,
        DnsResolveFailed     = 4009,
        ConnectionRefused    = 4010,

        // 5xxx - response validation
        LicenseInvalidOrExpired = 5001,
        SignatureInvalid        = 5002,
        DecryptAesFailed        = 5003,
        EncryptedHexInvalidLength = 5004,
        EncryptedHexParseFailed = 5005,
        DecryptOutputEmpty      = 5006,
        PlaintextEmptyAfterTrim = 5007,
        PlaintextTerminatorMissing = 5008,
        PlaintextParseFailed    = 5009,
        FingerprintMismatch     = 5010,
        LicenseKeyMismatch      = 5011,
        ExpertKeyMismatch       = 5012,
        PlatformVersionMismatch = 5013,
    }
}
