/*
 * Wraps one testset directory. Its name is the last path segment, and it counts as the default
 * when the machine-wide default variable holds exactly this path string.
 */
using System;
using System.IO;

namespace TestsetManagement.Core
{
    public class Testset
    {
        internal Testset(string directory)
        {
            Directory = directory;
        }

        internal string Directory { get; private set; }

        public string Name
        {
            get { return Path.GetFileName(Directory); }
        }

        public bool IsDefault
        {
            get { return Directory == MachineEnvironment.GetVariable(TestsetManager.DefaultTestsetVariable); }
        }

        public void MakeDefault()
        {
            MachineEnvironment.SetVariable(TestsetManager.DefaultTestsetVariable, Directory);
        }
    }
}
