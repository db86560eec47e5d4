// Part of the BiosUpdateTool stand-in (see Bios.cs).
using BiosUpdateTool.Interfaces;

namespace BiosUpdateTool
{
    public sealed class BiosUpdateOption : IBiosUpdateOption
    {
        public bool NeedReboot { get; set; }

        public bool IsSkipPowerCheck { get; set; }

        public bool IsUpdateMtm { get; private set; }

        public string MtmToBeUpdated { get; private set; }

        public void NeedUpdateMtmToDefault()
        {
            IsUpdateMtm = true;
            MtmToBeUpdated = null;
        }

        public void NeedUpdateMtm(string mtm)
        {
            IsUpdateMtm = true;
            MtmToBeUpdated = mtm;
        }

        public void DisableUpdatingMtm()
        {
            IsUpdateMtm = false;
            MtmToBeUpdated = null;
        }

        public bool IsUpdateSerialNumber { get; private set; }

        public string SerialNumberToBeUpdated { get; private set; }

        public void NeedUpdateSerialNumber(string serialNumber)
        {
            IsUpdateSerialNumber = true;
            SerialNumberToBeUpdated = serialNumber;
        }

        public void DisableUpdatingSerialNumber()
        {
            IsUpdateSerialNumber = false;
            SerialNumberToBeUpdated = null;
        }
    }
}
