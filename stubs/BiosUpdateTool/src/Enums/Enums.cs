// Part of the BiosUpdateTool stand-in (see Bios.cs): the members that VeltaTro names.
namespace BiosUpdateTool.Enums
{
    public enum BiosUpdateInformation
    {
        FlashImageSameWithRom,
    }

    public enum BiosUpdateError
    {
        BinFlModuleNotFound,
        FlashDrvInstallFail,
        BiosServiceAccessFail,
        BiosInfoReadFail,
        UnableFixBiosConfig,
        McReadFail,
        McReadWithInvalidValue,
        InvalidMachineType,
        InvalidModelNumber,
        BiosPackageNotFound,
        UpdateStartupImageFail,
        CustomStartupImageNotFound,
        CustomStartupImageTooLarge,
        CustomStartupImageFormatNotSupported,
        CustomStartupImageFormatNotSupportedForThisSystem,
        CmosReadFail,
        SvpCheckFailSecurityLock,
        SvpCheckFail,
        PowerStatusReadFail,
        BiosFlashError,
    }

    public enum BiosUpdateAlert
    {
        RunAsNonAdmin,
        NotSupportedThisPlatform,
        BiosImageNotMatched,
        BiosImageNotSupport,
        EcImageNotMatched,
        EcImageNotFound,
        ProhibitUpdateBios,
        NeedMemoryTraining,
        AlreadyLatest,
        ProhibitUpdateWithSvpFlag,
        PowerSupplyConnected,
        NoBatteryDetected,
        LowBatteryDetected,
        NeedShutdown,
    }

    public enum BiosUpdateConfirmation
    {
        FlashImageVerNotNewer,
        FlashImageVerOlder,
        StartupImageFound,
        StartupImageApplied,
    }

    public enum BiosUpdateConfirmationResult
    {
        Yes,
        No,
    }

    /// <summary>
    /// The stages of an update, in the order they run.
    /// </summary>
    public enum BiosUpdateProgress
    {
        ReadyToUpdateBios,
        PreRuntimeEnvCheck,
        PreGatherBiosInfo,
        PreCheckMachineSupportability,
        PreFixBiosConfigBits,
        FlashImageCheck,
        WaitingForUserEnterSvp,
        SvpCheck,
        PostPowerStatusChecking,
        BiosFlashing,
        EcFlashing,
        MtmUpdating,
        UpdateCompleted,
    }

    /// <summary>
    /// What the engine reports through OnBiosUpdateLimitChanged; the stand-in reports none.
    /// </summary>
    public enum BiosUpdateLimit
    {
    }
}
