/*
 * Collects an optional new serial number and MTM and records them on the IBiosUpdateOption
 * resolved from RT.UnityContainer, then starts the BIOS update. The supported flags and lengths
 * are copied from RT.ToolProfile once, at construction. Initialize seeds the fields from the
 * current update option. Each of the four setters re-runs the length check that enables Next.
 * OnNextButtonClick turns the choices into calls on the option object and then calls
 * App.UpdateBiosAsync.
 */
using System;
using BiosUpdateTool.Interfaces;
using Unity;

namespace VeltaTro.ViewModel.Pages
{
    sealed class SerialNumberAndMtmPageViewModel : PageViewModel
    {
        #region Helper Data Members
        private string _serialNumber;
        private string _mtm;
        private bool _needUpdateSerialNumber;
        private bool _needUpdateMtm;
        #endregion

        #region UI-bound Data Members
        public bool IsUpdateSerialNumberSupported { get; }
        public bool IsUpdateMachineTypeSupported { get; }
        public bool IsUpdateModelNumberSupported { get; }

        public byte SerialNumberLength { get; }
        public byte MachineTypeLength { get; }
        public byte ModelNumberLength { get; }

        public bool NeedUpdateSerialNumber
        {
            get { return _needUpdateSerialNumber; }
            set
            {
                if (value != _needUpdateSerialNumber)
                {
                    _needUpdateSerialNumber = value;
                    RaisePropertyChanged("NeedUpdateSerialNumber");
                    // Each setter re-evaluates Next, so unticking a box re-enables a button that a
                    // wrong-length entry had disabled.
                    IsNextButtonEnabled = CheckIfCanGoNextStep();
                }
            }
        }
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                if (value != _serialNumber)
                {
                    _serialNumber = value;
                    RaisePropertyChanged("SerialNumber");
                    IsNextButtonEnabled = CheckIfCanGoNextStep();
                }
            }
        }

        public bool NeedUpdateMtm
        {
            get { return _needUpdateMtm; }
            set
            {
                if (value != _needUpdateMtm)
                {
                    _needUpdateMtm = value;
                    RaisePropertyChanged("NeedUpdateMtm");
                    IsNextButtonEnabled = CheckIfCanGoNextStep();
                }
            }
        }
        public string Mtm
        {
            get { return _mtm; }
            set
            {
                if (value != _mtm)
                {
                    _mtm = value;
                    RaisePropertyChanged("Mtm");
                    IsNextButtonEnabled = CheckIfCanGoNextStep();
                }
            }
        }
        #endregion

        public SerialNumberAndMtmPageViewModel(ApplicationViewModel app)
            : base("SerialNumberAndMtmPage", app)
        {
            var tp = RT.ToolProfile;
            IsUpdateSerialNumberSupported = tp.IsUpdateSerialNumberSupported;
            IsUpdateMachineTypeSupported = tp.IsUpdateMachineTypeSupported;
            IsUpdateModelNumberSupported = tp.IsUpdateModelNumberSupported;
            // Lengths are bytes, so each is between 0 and 255.
            SerialNumberLength = tp.SerialNumberLength;
            MachineTypeLength = tp.MachineTypeLength;
            ModelNumberLength = tp.ModelNumberLength;
        }

        public override void Initialize()
        {
            base.Initialize();
            var buo = RT.UnityContainer.Resolve<IBiosUpdateOption>();
            // Writes the fields directly, so neither change notification nor the Next check runs
            // here. The serial number always starts unticked and empty, while the MTM choice
            // carries over from the option object.
            _needUpdateSerialNumber = false;
            _serialNumber = null;
            _needUpdateMtm = buo.IsUpdateMtm;
            _mtm = buo.MtmToBeUpdated;
        }

        private bool CheckIfCanGoNextStep()
        {
            // Empty or null passes; otherwise the length must match exactly. For example, with
            // SerialNumberLength 8 a 7-character entry disables Next, while an empty box keeps it
            // enabled.
            bool isSerialNumberValid = (!_needUpdateSerialNumber) || String.IsNullOrEmpty(_serialNumber) || (_serialNumber.Length == SerialNumberLength);
            // Same rule for the MTM: unticked, empty, or exactly the required length.
            bool isMtmValid = (!_needUpdateMtm) || String.IsNullOrEmpty(_mtm) || (_mtm.Length == ModelNumberLength);
            return isSerialNumberValid && isMtmValid;
        }

        protected override void OnNextButtonClick()
        {
            var buo = RT.UnityContainer.Resolve<IBiosUpdateOption>();
            // An empty serial number leaves it as it is.
            if (_needUpdateSerialNumber && !String.IsNullOrEmpty(_serialNumber))
            {
                buo.NeedUpdateSerialNumber(_serialNumber);
            }
            else
            {
                // Reached both when the update is unticked and when it is ticked with an empty
                // entry.
                buo.DisableUpdatingSerialNumber();
            }

            if (_needUpdateMtm)
            {
                if (String.IsNullOrEmpty(_mtm))
                {
                    // Unlike the serial number, an empty MTM with the box ticked requests the
                    // default value instead of being skipped.
                    buo.NeedUpdateMtmToDefault();
                }
                else
                {
                    buo.NeedUpdateMtm(_mtm);
                }
            }
            else
            {
                buo.DisableUpdatingMtm();
            }

            // Called only after both choices are recorded on the option object.
            App.UpdateBiosAsync();
        }
    }
}
