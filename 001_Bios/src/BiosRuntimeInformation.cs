/*
 * Describes the machine the process runs on. The constructor fills the architecture and OS fields,
 * and derived classes fill the manufacturer, nation, brand and battery values through their
 * protected setters. Check throws for the first of those three strings that is still null or
 * empty, so it belongs after a derived constructor has run. ToString puts every property on one
 * line.
 */
using Bios.Enums;
using System;
using System.Runtime.InteropServices;
using static OSAL.OS;

namespace Bios
{
    public class BiosRuntimeInformation
    {
        public Architecture OSArchitecture { get; }

        public Architecture ProcessorArchitecture { get; }

        public CpuManufacturer CpuManufacturer { get; set; }

        public string OSName { get; }

        public string Manufacturer { get; protected set; }

        public string DeveloperNation { get; protected set; }

        public string BrandName { get; protected set; }

        public bool HasBuiltInBattery { get; protected set; }

        /// <summary>
        /// Runs before any derived constructor body, so ProcessorArchitecture is already set when a
        /// derived class inspects it.
        /// </summary>
        protected BiosRuntimeInformation()
        {
            OSArchitecture = RuntimeInformation.OSArchitecture;

            // Any exception from the processor query falls back to the OS architecture, so this
            // step cannot make construction fail.
            try
            {
                ProcessorArchitecture = GetProcessorArchitecture();
            }
            catch
            {
                ProcessorArchitecture = OSArchitecture;
            }

            OSName = "Windows";
        }

        public virtual void Check()
        {
            if (string.IsNullOrEmpty(Manufacturer))
            {
                throw new ArgumentException("String cannot be empty or null.", nameof(Manufacturer));
            }
            if (string.IsNullOrEmpty(DeveloperNation))
            {
                throw new ArgumentException("String cannot be empty or null.", nameof(DeveloperNation));
            }
            if (string.IsNullOrEmpty(BrandName))
            {
                throw new ArgumentException("String cannot be empty or null.", nameof(BrandName));
            }
        }

        public override string ToString() =>
            $"OSArchitecture: {OSArchitecture}, ProcessorArchitecture: {ProcessorArchitecture}, CpuManufacturer: {CpuManufacturer}, OSName: {OSName}, Manufacturer: {Manufacturer}, DeveloperNation: {DeveloperNation}, BrandName: {BrandName}, Built-in Battery: {HasBuiltInBattery}";
    }
}
