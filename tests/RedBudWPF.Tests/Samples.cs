using System;
using System.IO;
using RedBudWPF.RBDataStore;

namespace RedBudWPF.Tests
{
    // Reads the sample documents shipped in RedBudWPF/samples and parses them as the program does.
    static class Samples
    {
        /// <summary>
        /// Files are read from "samples" beside the test assembly, so the build must copy them
        /// there.
        /// </summary>
        public static string Read(string name)
        {
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "samples", name));
        }

        public static IRBDataElement Parse(string name)
        {
            return new RBDataParser().ParseData(Read(name));
        }
    }
}
