/*
 * Keeps the repository directory and the default testset in machine-wide variables, and lists each
 * subdirectory of the repository as a testset, sorted ordinally. Lookup tries the folder name
 * first and then the full path, so "Beta" and the repository path joined with "Beta" find the same
 * entry. MakeCurrent reports progress through MessageAvailable before searching and after storing
 * the match.
 */
using System;
using System.IO;

namespace TestsetManagement.Core
{
    public static class TestsetManager
    {
        internal const string RepositoryVariable = "BREWMP_TESTSETS_ALL";
        internal const string DefaultTestsetVariable = "BREWMP_TESTSET";

        public static event GenericStaticMessageEventHandler MessageAvailable;

        public static string RepositoryDirectory
        {
            get { return MachineEnvironment.GetVariable(RepositoryVariable); }
        }

        public static void SetRepositoryDirectory(string path)
        {
            // The path is made absolute and loses any trailing separator, so "repo/" is stored as
            // "repo" and later equals the prefix of the paths GetDirectories returns.
            string fullPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
            if (!Directory.Exists(fullPath))
            {
                throw new DirectoryNotFoundException(string.Format("The directory \"{0}\" does not exist.", fullPath));
            }
            MachineEnvironment.SetVariable(RepositoryVariable, fullPath);
        }

        public static Testset[] GetTestsets()
        {
            string repositoryDirectory = RepositoryDirectory;
            if (string.IsNullOrEmpty(repositoryDirectory))
            {
                throw new InvalidOperationException("BREWMP_TESTSETS_ALL env has not been set");
            }
            string[] directories = Directory.GetDirectories(repositoryDirectory);
            // An ordinal sort gives a stable order that does not depend on culture. With Alpha and
            // Beta, Alpha comes first.
            Array.Sort(directories, StringComparer.Ordinal);
            return Array.ConvertAll(directories, directory => new Testset(directory));
        }

        public static Testset GetTestset(string nameOrDirectory)
        {
            Testset[] testsets = GetTestsets();
            Testset testset = Array.Find(testsets, item => item.Name == nameOrDirectory);
            if (testset == null)
            {
                // A relative path resolves against the current working directory before it is
                // compared with each testset's full directory.
                string fullPath = Path.TrimEndingDirectorySeparator(Path.GetFullPath(nameOrDirectory));
                testset = Array.Find(testsets, item => item.Directory == fullPath);
            }
            return testset;
        }

        public static void MakeCurrent(string testsetId)
        {
            OnMessageAvailable(string.Format("Looking for testset \"{0}\"", testsetId));
            Testset testset = GetTestset(testsetId);
            if (testset == null)
            {
                throw new InvalidOperationException(string.Format("Unable to find testset \"{0}\"", testsetId));
            }
            testset.MakeDefault();
            OnMessageAvailable(string.Format("Testset \"{0}\" ({1}) is now current", testset.Name, testset.Directory));
        }

        private static void OnMessageAvailable(string message)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a call through null.
            GenericStaticMessageEventHandler handler = MessageAvailable;
            if (handler != null)
            {
                handler(new GenericMessageEventArgs(message));
            }
        }
    }
}
