// Part of the BiosUpdateTool stand-in (see Bios.cs).
namespace BiosUpdateTool
{
    /// <summary>
    /// The engine's report of an update; VeltaTro reads none of it, so the stand-in fills nothing.
    /// </summary>
    public struct BiosUpdateResult
    {
    }
}
