// Part of the BiosUpdateTool stand-in (see Bios.cs).
using System.Threading.Tasks;
using BiosUpdateTool.Enums;

namespace BiosUpdateTool.Interfaces
{
    public interface IBios
    {
        /// <summary>
        /// Runs the update on a worker task, reporting through the interaction; true when it
        /// completed.
        /// </summary>
        Task<bool> UpdateAsync(IBiosUpdateInteraction interaction, ref BiosUpdateResult result);

        /// <summary>
        /// Answers an information or error message.
        /// </summary>
        void NotifyOnConfirmation();

        /// <summary>
        /// Answers a confirmation.
        /// </summary>
        void NotifyOnConfirmation(BiosUpdateConfirmationResult result);

        void EnterSupervisorPassword(string supervisorPassword);
    }
}
