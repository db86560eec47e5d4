namespace SwissArmyKnife.Log
{
    public interface ILog
    {
        /// <summary>
        /// Logs information.
        /// </summary>
        void I(string message);

        /// <summary>
        /// Logs a warning.
        /// </summary>
        void W(string message);
    }
}
