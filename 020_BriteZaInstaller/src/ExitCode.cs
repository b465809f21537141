namespace BriteZa.Installer
{
    /// <summary>
    /// The exit codes that the application can return when using the command-line interface to mimic MSI/MSP.
    /// </summary>
    /// <see href="https://docs.microsoft.com/en-us/windows/win32/msi/error-codes"/>
    /// <see href="https://docs.microsoft.com/en-us/windows/win32/debug/system-error-codes--0-499-"/>
    /// <see href="https://docs.microsoft.com/en-us/windows/win32/debug/system-error-codes--1300-1699-"/>
    public enum ExitCode
    {
        /// <summary>
        /// Success when nothing needs a restart; the two reboot codes below also count as success.
        /// </summary>
        ERROR_SUCCESS = 0x0,

        /// <summary>
        /// 0x669 is 1641 and 0xBC2 is 3010, so scripts see the same values as from msiexec.
        /// </summary>
        ERROR_SUCCESS_REBOOT_INITIATED = 0x00000669,
        ERROR_SUCCESS_REBOOT_REQUIRED = 0x00000BC2,

        /// <summary>
        /// Values below 0x100 are general system errors, not installer ones; keep each value
        /// unchanged, as callers may test the number.
        /// </summary>
        ERROR_NOT_SUPPORTED = 0x32,                     // This operating system is not supported.
        ERROR_INVALID_PARAMETER = 0x57,                 // Incorrect parameter.
        ERROR_UNHANDLED_EXCEPTION = 0x0000023e,         // Unhandled exception
        
        ERROR_DOWNGRADE_DETECTED = 0x000004f1,          // An attempt to downgrade an already installed product was detected.
        ERROR_INSTALL_USEREXIT = 0x00000642,            // User cancelled installation.
        ERROR_INSTALL_FAILURE = 0x00000643,             // Fatal error during installation.
        /// <summary>
        /// Used where no more specific code applies.
        /// </summary>
        ERROR_FUNCTION_FAILED = 0x00000647,
        ERROR_INSTALL_TRANSFORM_FAILURE = 0x00000658,   // Could not apply transform. Contact application vendor.
        ERROR_INSTALL_PLATFORM_UNSUPPORTED = 0x00000661,// Installation package not supported on this platform.
        ERROR_PRODUCT_VERSION = 0x00000666              // Another version of this product is already installed.
    }
}
