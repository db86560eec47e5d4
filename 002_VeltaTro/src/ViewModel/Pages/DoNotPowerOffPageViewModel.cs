/*
 * Handles Next on the power warning page by checking the battery before the BIOS update starts. On
 * machines with a built-in battery, unless the power check is skipped, a failed status query or a
 * bad reading goes to App.OnLowBatteryDetected and stops there. Otherwise the title bar is hidden.
 * If any serial number or MTM update is supported, the flow moves to that page; if not, the update
 * starts directly.
 */
using BiosUpdateTool;
using OSAL;
using OSAL.Enums.Power;

namespace VeltaTro.ViewModel.Pages
{
    sealed class DoNotPowerOffPageViewModel : PageViewModel
    {
        public DoNotPowerOffPageViewModel(ApplicationViewModel app)
            : base("DoNotPowerOffPage", app)
        { }

        protected override void OnNextButtonClick()
        {
            if (RT.BiosRuntimeInformation.HasBuiltInBattery && (!App.IsSkipPowerCheck))
            {
                var powerStatus = new SystemPowerStatus();
                // Starts true so that a failed GetSystemPowerStatus call counts as low battery.
                bool isLowBattery = true;
                if (OS.GetSystemPowerStatus(ref powerStatus))
                {
                    // A reading above 100 percent is treated as invalid, the same as no battery.
                    isLowBattery = (powerStatus.BatteryStatus == BatteryStatus.NoSystemBattery)
                        || (powerStatus.BatteryStatus == BatteryStatus.UnknownStatus)
                        || (powerStatus.BatteryLifePercent < BiosUpdateTool.Bios.MinimumBatteryLifePercent)
                        || (powerStatus.BatteryLifePercent > 100)
                        ;
                }
                if (isLowBattery)
                {
                    App.OnLowBatteryDetected();
                    return;
                }
            }

            App.ShowTitleBar = false;

            var tp = RT.ToolProfile;
            if (tp.IsUpdateSerialNumberSupported | tp.IsUpdateMachineTypeSupported | tp.IsUpdateModelNumberSupported)
            {
                App.SwitchIntoNewPage("SerialNumberAndMtmPage");
            }
            else
            {
                App.UpdateBiosAsync();
            }
        }
    }
}
