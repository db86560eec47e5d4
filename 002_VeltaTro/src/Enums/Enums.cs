/*
 * Two byte-sized enums: the kind of update message, and what follows a No or Cancel click.
 */
namespace VeltaTro.Enums
{
    internal enum UpdateMessageType : byte
    {
        Confirmation = 0,
        Info = 1,
        Error = 2,
    }

    internal enum BehaviorAfterNoOrCancelClicked : byte
    {
        None = 0,
        NeedExitApp = 1,
        NeedReturnToFirstPage = 2,
        NeedReturnToProgressPage = 3,
    }
}
