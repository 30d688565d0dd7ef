/*
 * Installer outcome codes: zero means success, known failures are small numbers, unexpected ones
 * 65535.
 */
namespace Installer
{
    public enum InstallerResultCode
    {
        NoError = 0,
        ErrorMT4IsRunning = 1,
        ErrorPackageIsCorrupted = 2,
        ErrorNoMT4IsInstalled = 3,
        PreconditionsAreNotMet = 4,
        ErrorUnexpected = ushort.MaxValue
    }
}
