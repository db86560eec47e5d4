// Part of the BiosUpdateTool stand-in (see Bios.cs).
using BiosUpdateTool.Enums;

namespace BiosUpdateTool.Interfaces
{
    /// <summary>
    /// What the engine asks of its caller during an update; it may call from a worker thread.
    /// </summary>
    public interface IBiosUpdateInteraction
    {
        bool NeedConfirmBeforeUpdating { get; }

        bool RetryOnSvpIncorrect { get; }

        bool NeedCheckChargedBattery { get; }

        void MessageInformation(BiosUpdateInformation information, params object[] args);

        void MessageError(BiosUpdateError error, params object[] args);

        void Alert(BiosUpdateAlert alert, params object[] args);

        void Confirm(BiosUpdateConfirmation confirmation, params object[] args);

        void NeedSupervisorPassword(bool isRetry);

        void ReportProgress(BiosUpdateProgress progress);

        void OnBiosUpdateLimitChanged(BiosUpdateLimit updateLimit);
    }
}
