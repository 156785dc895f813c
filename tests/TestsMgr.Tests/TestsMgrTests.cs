/*
 * Runs the built program as a separate dotnet process for every call, capturing the exit code and
 * the combined output. The tests check command listing, help, error reporting, and that settings
 * written by one run are read back by the next. Each test builds a repository with Alpha and Beta
 * folders, and Dispose deletes the whole temporary home afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace TestsMgr.Tests
{
    // Each test starts the built TestsMgr.dll as a user does, on a HOME of its own
    // (so the application data folder is HOME/.config) and a repository with two testsets.
    public class TestsMgrTests : IDisposable
    {
        private readonly string _home = Directory.CreateTempSubdirectory("TestsMgr").FullName;
        private readonly string _repository;
        private readonly string _applicationData;

        public TestsMgrTests()
        {
            _repository = Path.Combine(_home, "testsets");
            _applicationData = Path.Combine(_home, ".config");
            Directory.CreateDirectory(Path.Combine(_repository, "Alpha"));
            Directory.CreateDirectory(Path.Combine(_repository, "Beta"));
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        private (int ExitCode, string Output) Run(params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = _home,
            };
            // ArgumentList passes each argument as is, without joining or quoting, so paths
            // containing spaces arrive intact.
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "TestsMgr.dll"));
            foreach (string arg in args)
            {
                info.ArgumentList.Add(arg);
            }
            info.Environment["HOME"] = _home;
            // Without XDG_CONFIG_HOME, the application data folder on Linux falls back to
            // HOME/.config, which is _applicationData.
            info.Environment.Remove("XDG_CONFIG_HOME");
            using (Process process = Process.Start(info))
            {
                // Standard error is read asynchronously while standard output is read to the end,
                // so neither pipe can fill up and block the child process.
                Task<string> error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output + error.Result);
            }
        }

        private string RunOk(params string[] args)
        {
            (int exitCode, string output) = Run(args);
            // The failure message includes the arguments and everything printed, so a failed run
            // shows its own output.
            Assert.True(exitCode == 0, string.Join(" ", args) + " failed: " + output);
            return output;
        }

        [Fact]
        public void HelpListsEveryCommand()
        {
            string output = RunOk();
            foreach (string name in new[] { "GetTestsets", "GetCurrent", "IsCurrent", "SetCurrent", "GetDefault", "SetDefault", "GetTestsetsAllDirectory", "SetTestsetsAllDirectory" })
            {
                Assert.Contains(name, output);
            }
        }

        [Fact]
        public void HelpForACommandShowsItsNotes()
        {
            // "sd" is an alias; asking for help by alias shows the usage line, flags and notes.
            string output = RunOk("help", "sd");
            Assert.Contains("SetDefault [Test Kit Name|Directory]", output);
            Assert.Contains("-OutputToFile, -o", output);
            Assert.Contains("the first test kit found will become the new", output);
        }

        [Fact]
        public void UnknownCommandFails()
        {
            (int exitCode, string output) = Run("NoSuchCommand");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("Unknown command \"NoSuchCommand\"", output);
        }

        [Fact]
        public void ExceptionFromACommandIsPrintedWithoutStackTrace()
        {
            (int exitCode, string output) = Run("gd");
            Assert.NotEqual(0, exitCode);
            Assert.Equal("BREWMP_TESTSETS_ALL env has not been set", output.Trim());
        }

        [Fact]
        public void RepositoryDirectoryIsKeptForLaterRuns()
        {
            // The trailing slash is removed before storing, so the later read prints the
            // repository path exactly.
            Assert.Contains("has been set to", RunOk("SetTestsetsAllDirectory", _repository + "/"));
            Assert.Equal(_repository, RunOk("gta"));

            string missing = Path.Combine(_home, "missing");
            (int exitCode, string output) = Run("sta", missing);
            Assert.NotEqual(0, exitCode);
            Assert.Contains(missing, output);
            Assert.Contains("Could not set BREWMP_TESTSETS_ALL", output);
            Assert.Equal(_repository, RunOk("gta"));
        }

        [Fact]
        public void GetTestsetsListsTheRepositoryFolders()
        {
            (int exitCode, string output) = Run("gt");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("BREWMP_TESTSETS_ALL env has not been set", output);

            RunOk("sta", _repository);
            Assert.Equal(new[] { "Alpha", "Beta" }, RunOk("GetTestsets").Split('\n', StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void SetDefaultByNameByFolderOrFirst()
        {
            RunOk("sta", _repository);
            // With no name and no default yet, the first testset in ordinal order, Alpha, becomes
            // the default.
            RunOk("sd");
            Assert.Equal("Alpha", RunOk("gd").Trim());
            RunOk("sd", "Beta");
            Assert.Equal("Beta", RunOk("GetDefault").Trim());
            // With no name once a default exists, that default is kept and reported.
            Assert.Contains("already configured to \"Beta\"", RunOk("sd"));
            // A full folder path is found through the second lookup in GetTestset.
            RunOk("sd", Path.Combine(_repository, "Alpha"));
            Assert.Equal("Alpha", RunOk("gd").Trim());

            (int exitCode, string output) = Run("sd", "Gamma");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("Unable to find testset \"Gamma\"", output);
        }

        [Fact]
        public void SetCurrentChangesWhatGetCurrentAndIsCurrentReport()
        {
            RunOk("sta", _repository);
            // With -v, the output includes the progress messages MakeCurrent raises.
            string output = RunOk("sc", "Beta", "-v");
            Assert.Contains("Looking for testset \"Beta\"", output);
            Assert.Contains("is now current", output);
            Assert.Equal("Beta", RunOk("gcu").Trim());
            Assert.Equal("True", RunOk("ic", "Beta").Trim());
            Assert.Equal("False", RunOk("IsCurrent", "Alpha").Trim());

            (int exitCode, string failure) = Run("sc", "Gamma");
            Assert.NotEqual(0, exitCode);
            Assert.Contains("Unable to find testset \"Gamma\"", failure);
            Assert.Equal("Beta", RunOk("gcu").Trim());
        }

        [Fact]
        public void OutputGoesToFilesUnderTheApplicationDataFolder()
        {
            RunOk("sta", _repository);
            RunOk("sd", "Alpha");

            // With the "file" argument nothing reaches the console; the result and exit code go to
            // a text file under the application data folder.
            Assert.Equal("", RunOk("gcu", "file"));
            string testsMgrText = File.ReadAllText(Path.Combine(_applicationData, "TestsMgr", "TestsMgr.txt"));
            Assert.Contains("Output:\"Alpha\"", testsMgrText);
            Assert.Contains("Error code:0", testsMgrText);

            // The -o flag writes the same kind of record to a different file in a nested folder.
            Assert.Equal("", RunOk("gd", "-o"));
            string resultsText = File.ReadAllText(Path.Combine(_applicationData, "Talvavan", "Brew MP", "TK", "Results.txt"));
            Assert.Contains("Output:\"Alpha\"", resultsText);
            Assert.Contains("Error code:0", resultsText);
        }
    }
}
