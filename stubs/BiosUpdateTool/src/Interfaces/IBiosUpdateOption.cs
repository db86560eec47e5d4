// Part of the BiosUpdateTool stand-in (see Bios.cs).
namespace BiosUpdateTool.Interfaces
{
    public interface IBiosUpdateOption
    {
        bool NeedReboot { get; set; }

        bool IsSkipPowerCheck { get; set; }

        bool IsUpdateMtm { get; }

        /// <summary>
        /// Null when the default machine type is written.
        /// </summary>
        string MtmToBeUpdated { get; }

        void NeedUpdateMtmToDefault();

        void NeedUpdateMtm(string mtm);

        void DisableUpdatingMtm();

        bool IsUpdateSerialNumber { get; }

        string SerialNumberToBeUpdated { get; }

        void NeedUpdateSerialNumber(string serialNumber);

        void DisableUpdatingSerialNumber();
    }
}
