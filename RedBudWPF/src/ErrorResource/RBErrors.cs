namespace RedBudWPF.ErrorResource
{
    /*
     *  Return values of the renderers and the status window commands.
     */
    class RBErrors
    {
        /// <summary>
        /// Renderers and status window commands return NO_ERROR (0) on success and RB_ERROR (-1)
        /// otherwise.
        /// </summary>
        public const int NO_ERROR = 0;
        public const int RB_ERROR = -1;
    }
}
