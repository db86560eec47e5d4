using System;
using System.IO;
using Bios;
using Bios.Phoenix;
using BiosUpdateTool;
using BiosUpdateTool.Interfaces;
using SwissArmyKnife.Log;
using SwissArmyKnife.Xml;
using Unity;

namespace VeltaTro
{
    /// <summary>
    /// What the whole program shares at run time; App fills it once on startup.
    /// </summary>
    internal static class RT
    {
        public static bool IsSilent { get; private set; }

        public static BiosRuntimeInformation BiosRuntimeInformation { get; private set; }

        public static ToolProfile ToolProfile { get; private set; }

        public static IUnityContainer UnityContainer { get; private set; }

        /// <summary>
        /// The executable's folder, which holds Profiles/ and CompanyLogos/.
        /// </summary>
        public static string RfsRootDirectory { get; } = AppContext.BaseDirectory;

        public static void Initialize(bool isSilent, bool isSkipPowerCheck)
        {
            IsSilent = isSilent;
            ToolProfile = XmlUtils.DeserializeFromFile<ToolProfile>(Path.Combine(RfsRootDirectory, "Profiles", "ToolProfile.xml"));
            UnityContainer = new UnityContainer()
                .RegisterInstance<ILog>(new FileLog(Path.Combine(RfsRootDirectory, "VeltaTro.log")))
                .RegisterInstance<IBiosUpdateOption>(new BiosUpdateOption { IsSkipPowerCheck = isSkipPowerCheck })
                .RegisterSingleton<IBios, BiosUpdateTool.Bios>();
            // Throws NotSupportedException when no brand of the profile matches this machine.
            BiosRuntimeInformation = new PhoenixBiosRuntimeInformation(Path.Combine(RfsRootDirectory, "Profiles", "Brands.xml"));
        }
    }
}
