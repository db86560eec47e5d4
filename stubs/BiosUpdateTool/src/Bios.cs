// Stand-in for the firmware flashing engine that VeltaTro drives. The real engine is a device-level
// library that no package registry serves; this one runs the same dialogue with its caller on a
// worker task and writes no firmware. The firmware's state (supervisor password, ROM and image
// versions) comes from BiosUpdateTool.xml beside this assembly, the power status from OSAL.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Bios.Phoenix;
using BiosUpdateTool.Enums;
using BiosUpdateTool.Interfaces;
using OSAL;
using OSAL.Enums.Power;
using SwissArmyKnife.Xml;

namespace BiosUpdateTool
{
    public sealed class Bios : IBios
    {
        /// <summary>
        /// Below this charge a machine with a built-in battery is not updated.
        /// </summary>
        public const byte MinimumBatteryLifePercent = 25;

        /// <summary>
        /// Wrong supervisor passwords accepted before the firmware locks.
        /// </summary>
        private const int SupervisorPasswordAttempts = 3;

        private static readonly TimeSpan StageTime = TimeSpan.FromMilliseconds(500);

        private readonly IBiosUpdateOption _option;
        private readonly SemaphoreSlim _answered = new SemaphoreSlim(0);
        private BiosUpdateConfirmationResult _confirmationResult;
        private string _supervisorPassword;

        public Bios(IBiosUpdateOption option)
        {
            _option = option ?? throw new ArgumentNullException(nameof(option));
        }

        public Task<bool> UpdateAsync(IBiosUpdateInteraction interaction, ref BiosUpdateResult result)
        {
            result = new BiosUpdateResult();
            return Task.Run(() => Update(interaction));
        }

        public void NotifyOnConfirmation()
        {
            _answered.Release();
        }

        public void NotifyOnConfirmation(BiosUpdateConfirmationResult result)
        {
            _confirmationResult = result;
            _answered.Release();
        }

        public void EnterSupervisorPassword(string supervisorPassword)
        {
            _supervisorPassword = supervisorPassword;
            _answered.Release();
        }

        private bool Update(IBiosUpdateInteraction interaction)
        {
            Stage(interaction, BiosUpdateProgress.PreRuntimeEnvCheck);
            Stage(interaction, BiosUpdateProgress.PreGatherBiosInfo);

            BiosUpdateToolSettings settings;
            try
            {
                settings = XmlUtils.DeserializeFromFile<BiosUpdateToolSettings>(Path.Combine(AppContext.BaseDirectory, "BiosUpdateTool.xml"));
            }
            catch (Exception e) when (e is IOException || e is InvalidOperationException)
            {
                return Fail(interaction, BiosUpdateError.BiosInfoReadFail);
            }

            Stage(interaction, BiosUpdateProgress.PreCheckMachineSupportability);
            Stage(interaction, BiosUpdateProgress.PreFixBiosConfigBits);
            Stage(interaction, BiosUpdateProgress.FlashImageCheck);

            if (!Version.TryParse(settings.RomVersion, out Version romVersion) ||
                !Version.TryParse(settings.ImageVersion, out Version imageVersion))
            {
                return Fail(interaction, BiosUpdateError.BiosInfoReadFail);
            }

            if (imageVersion == romVersion)
            {
                interaction.MessageInformation(BiosUpdateInformation.FlashImageSameWithRom);
                _answered.Wait();
                return false;
            }

            if (imageVersion < romVersion)
            {
                interaction.Confirm(BiosUpdateConfirmation.FlashImageVerNotNewer);
                _answered.Wait();
                if (_confirmationResult == BiosUpdateConfirmationResult.No)
                {
                    return false;
                }
            }

            byte[] supervisorPassword = PhoenixBiosUtils.HashPassword(settings.SupervisorPassword);
            for (int attempt = 1; PhoenixBiosUtils.IsPasswordSet(supervisorPassword); attempt++)
            {
                Stage(interaction, BiosUpdateProgress.WaitingForUserEnterSvp);
                interaction.NeedSupervisorPassword(attempt > 1);
                _answered.Wait();

                Stage(interaction, BiosUpdateProgress.SvpCheck);
                if (PhoenixBiosUtils.IsPasswordSame(supervisorPassword, PhoenixBiosUtils.HashPassword(_supervisorPassword)))
                {
                    break;
                }

                if (!interaction.RetryOnSvpIncorrect)
                {
                    return Fail(interaction, BiosUpdateError.SvpCheckFail);
                }

                if (attempt == SupervisorPasswordAttempts)
                {
                    return Fail(interaction, BiosUpdateError.SvpCheckFailSecurityLock);
                }
            }

            Stage(interaction, BiosUpdateProgress.PostPowerStatusChecking);
            if (interaction.NeedCheckChargedBattery && !_option.IsSkipPowerCheck)
            {
                var powerStatus = new SystemPowerStatus();
                if (!OS.GetSystemPowerStatus(ref powerStatus))
                {
                    return Fail(interaction, BiosUpdateError.PowerStatusReadFail);
                }

                if (powerStatus.ACLineStatus != ACLineStatus.Online)
                {
                    return Fail(interaction, BiosUpdateAlert.PowerSupplyConnected);
                }

                if (powerStatus.BatteryStatus == BatteryStatus.NoSystemBattery)
                {
                    return Fail(interaction, BiosUpdateAlert.NoBatteryDetected);
                }

                if (powerStatus.BatteryLifePercent < MinimumBatteryLifePercent)
                {
                    return Fail(interaction, BiosUpdateAlert.LowBatteryDetected);
                }
            }

            Stage(interaction, BiosUpdateProgress.BiosFlashing);
            Stage(interaction, BiosUpdateProgress.EcFlashing);
            if (_option.IsUpdateMtm)
            {
                Stage(interaction, BiosUpdateProgress.MtmUpdating);
            }

            Stage(interaction, BiosUpdateProgress.UpdateCompleted);
            return true;
        }

        private static void Stage(IBiosUpdateInteraction interaction, BiosUpdateProgress progress)
        {
            interaction.ReportProgress(progress);
            Thread.Sleep(StageTime);
        }

        /// <summary>
        /// Reports the error, waits for it to be answered, and ends the update.
        /// </summary>
        private bool Fail(IBiosUpdateInteraction interaction, BiosUpdateError error)
        {
            interaction.MessageError(error);
            _answered.Wait();
            return false;
        }

        /// <summary>
        /// Raises the alert, waits for it to be answered, and ends the update.
        /// </summary>
        private bool Fail(IBiosUpdateInteraction interaction, BiosUpdateAlert alert)
        {
            interaction.Alert(alert);
            _answered.Wait();
            return false;
        }
    }
}
