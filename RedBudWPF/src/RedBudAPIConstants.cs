namespace RedBudWPF
{
    /*
     *  Return values shared by the data store, the visitors and the UI commands.
     */
    class RedBudAPIConstants
    {
        /// <summary>
        /// Status codes returned by methods, as opposed to data values.
        /// </summary>
        public const int SUCCESS = 0;
        public const int FAILURE = -1;
        public const int NO_STATUS = 1;

        // An integer value the data did not give (e.g. unknown ink level).
        public const int NODATA_INT = -1;
    }
}
