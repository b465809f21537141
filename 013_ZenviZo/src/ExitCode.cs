/*
 * Defines the process exit codes; members after SuccessUpToDate count up implicitly, so
 * ErrorMultipleReceivers is 10.
 */
namespace ZenviZo
{
    public enum ExitCode
    {
        Success = 0,
        SuccessUpToDate = 1,
        ErrorUnsupportedDevice,
        ErrorUpdateFailure,
        ErrorAlreadyRunning,
        ErrorUserCancelled,
        SuccessPairing,
        ErrorDeviceNotFound,
        ErrorPairingFailed,
        ErrorReceiverNotFound,
        ErrorMultipleReceivers,
    }
}
