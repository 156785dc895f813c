/*
 * Chooses a testset and calls MakeDefault on it. If an argument is given, it uses the named
 * testset. If not, it changes nothing when a default already exists, and otherwise picks the first
 * testset returned. Results go through OutputHelper, which prints to the console or, with the
 * OutputToFile flag, writes a three-line record via ResultsWriter; failures return -1 and success
 * 0. GetDefaultCommand, also here, prints the first IsDefault testset's name through the same
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class SetDefaultCommand : CLICommand
    {
        #region Properties
        public override string Name
        {
            get { return "SetDefault"; }
        }

        public override string Alias
        {
            get { return "sd"; }
        }

        public override string HelpSummary
        {
            get { return "Sets the default testkit to be used by tools."; }
        }
        
        public override string Usage
        {
            get { return "SetDefault [Test Kit Name|Directory]"; }
        }

        public override CLIUnnamedParameter[] UnNamedParameters
        {
            get
            {
                List<CLIUnnamedParameter> parms = new List<CLIUnnamedParameter>();
                parms.Add(new CLIUnnamedParameter("Test Kit Name", "The name of the test kit to set as the default."));
                parms.Add(new CLIUnnamedParameter("Test Kit Directory", "The directory name of a test kit to set as the default."));
                return parms.ToArray();
            }
        }

        public override string Notes
        {
            get
            {
                StringBuilder explanationBuilder = new StringBuilder();
                explanationBuilder.Append("If no test kit is specified AND no existing default ");
                explanationBuilder.Append("exists, the first test kit found will become the new ");
                explanationBuilder.Append("default. If a default does exist and no test kit is ");
                explanationBuilder.Append("specified, the default is left unchanged.");
                explanationBuilder.AppendLine();
                explanationBuilder.Append("If a test kit  is specified, a match is first attempted ");
                explanationBuilder.Append("based on test kit name. If no matching test kit is found ");
                explanationBuilder.Append("the value supplied is treated as a directory name. If the ");
                explanationBuilder.Append("specified value does not correspond with a valid test kit, ");
                explanationBuilder.Append("the operation fails.");
                return explanationBuilder.ToString();
            }
        }

        public override System.Security.Principal.WindowsBuiltInRole RequiredExecutionLevel
        {
            get { return System.Security.Principal.WindowsBuiltInRole.Administrator; }
        }

        public override CLIFlag[] Flags
        {
            get
            {
                List<CLIFlag> flags = new List<CLIFlag>();
                flags.Add(new CLIFlag("OutputToFile", "o", "Outputs the results to a file results.txt in folder TK under user's application data folder."));
                return flags.ToArray();
            }
        }
        #endregion

        public override int Execute(List<string> unnamedArgs, Dictionary<string, string> namedArgs, List<string> flags)
        {
            bool isOutputToFile = false;
            // Either the long flag name or the alias o enables file output.
            if (flags.Contains("OutputToFile") || flags.Contains("o"))
            {
                isOutputToFile = true;
            }

            Testset defaultTestset = null;

            // Index 0 precedes the user's value, so more than one entry means a testset was
            // supplied. Any further entries are ignored.
            if (unnamedArgs.Count > 1)
            {
                // A testset was specified
                string userArg = unnamedArgs[1];
                // A null result ends the command with -1 before MakeDefault. An exception from
                // GetTestset is not caught in this method.
                defaultTestset = TestsetManager.GetTestset(userArg);
                if (defaultTestset == null)
                {
                    string outputText = string.Format("Unable to find testset \"{0}\"", userArg);
                    OutputHelper.WriteResults(outputText, -1, isOutputToFile);
                    return -1;
                }
            }
            else
            {
                // No testset specified, if default testset found display that
                Testset foundDefault = FindDefaultTestset();
                // An existing default is reported and left unchanged, returning 0. MakeDefault is
                // not called in this case.
                if (foundDefault != null)
                {
                    string outputText = string.Format("The default Testset is already configured to \"{0}\"", foundDefault.Name);
                    OutputHelper.WriteResults(outputText, 0, isOutputToFile);
                    return 0;
                }
                else
                {
                    // Reached only when no testset has IsDefault set. This is a second GetTestsets
                    // call, after the one inside FindDefaultTestset.
                    Testset[] testsets = TestsetManager.GetTestsets();
                    // An empty array means nothing can become default. Otherwise the first
                    // element, in the order GetTestsets returns, is chosen.
                    if (testsets.Length < 1)
                    {
                        OutputHelper.WriteResults("There are no available testset to set as the default.", -1, isOutputToFile);
                        return -1;
                    }
                    else
                    {
                        // Default to the first in the list
                        defaultTestset = testsets[0];
                    }
                }
            }

            try
            {
                // Only this call is guarded. Exceptions from the lookups above propagate out of
                // Execute.
                defaultTestset.MakeDefault();
            }
            catch (Exception ex)
            {
                OutputHelper.WriteResults(ex.Message, -1, isOutputToFile);
                return -1;
            }

            string goodOutput = string.Format("Successfully changed default to \"{0}\"", defaultTestset.Name);
            OutputHelper.WriteResults(goodOutput, 0, isOutputToFile);
            return 0;
        }

        /// <summary>
        /// Returns the first testset with IsDefault set, in array order, or null when none is,
        /// including when the array is empty.
        /// </summary>
        private Testset FindDefaultTestset()
        {
            Testset defaultTestset = null;
            Testset[] testsets = TestsetManager.GetTestsets();
            foreach (Testset testset in testsets)
            {
                if (testset.IsDefault)
                {
                    defaultTestset = testset;
                    break;
                }
            }
            return defaultTestset;
        }
    }

    /// <summary>
    /// Routes a message and error code either to the ResultsWriter file or to the console. The
    /// error code is written only in file mode.
    /// </summary>
    static class OutputHelper
    {
        internal static void WriteResults(string outputMessage, int errorCode, bool outputToFile)
        {
            if (outputToFile)
            {
                ResultsWriter rw = new ResultsWriter();
                rw.WriteResults(outputMessage, errorCode);
                rw.Close();
            }
            else
            {
                // Turns the two characters backslash and n into a real line break on the console.
                // GetDefault's failure text relies on this to print two lines; in file mode the
                // sequence stays literal.
                outputMessage = outputMessage.Replace("\\n", "\n");
                Console.WriteLine(outputMessage);
            }
        }

        /// <summary>
        /// Only file mode produces output; in console mode this method does nothing. innerMessage
        /// is not written in either mode.
        /// </summary>
        internal static void WriteException(string message, string innerMessage, bool outputToFile)
        {
            if (outputToFile)
            {
                ResultsWriter rw = new ResultsWriter();
                rw.WriteResults(message, -1);
                rw.Close();
            }
        }
    }

    class ResultsWriter
    {
        private string _fileToWrite = "Results.txt";
        private string _pathToWrite;
        private string _fullPath;
        
        System.IO.TextWriter tw;
        public ResultsWriter()
        {
            GetPathToWrite();
            // Creating the StreamWriter overwrites any existing Results.txt, so each run keeps
            // only its own record.
            tw = new System.IO.StreamWriter(_fullPath);
        }

        private void GetPathToWrite()
        {
            // The folder is a fixed path ending in TK under the roaming application-data folder. A
            // creation failure is only printed, and the constructor still opens the file.
            _pathToWrite = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Talvavan", "Brew MP", "TK");
            _fullPath = System.IO.Path.Combine(_pathToWrite, _fileToWrite);
            try
            {
                if (!System.IO.Directory.Exists(_pathToWrite))
                    System.IO.Directory.CreateDirectory(_pathToWrite);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Writes the time stamp, Output:"&lt;text&gt;" and Error code:&lt;code&gt; lines, then
        /// closes the writer, so each instance serves one call. The Close that callers issue
        /// afterward repeats the close, which StreamWriter permits.
        /// </summary>
        public void WriteResults(string output, int code)
        {
            tw.WriteLine("Time stamp:{0}", DateTime.Now);
            tw.WriteLine("Output:\"{0}\"", output);
            tw.WriteLine("Error code:{0}", code.ToString());

            Close();
        }

        public void Close()
        {
            tw.Close();
        }
    }

    class GetDefaultCommand : CLICommand
    {
        #region Properties
        public override string Name
        {
            get { return "GetDefault"; }
        }

        public override string Alias
        {
            get { return "gd"; }
        }

        public override string HelpSummary
        {
            get { return "Writes the name of the default testset to the console."; }
        }

        public override string Usage
        {
            get { return "GetDefault"; }
        }

        public override CLIFlag[] Flags
        {
            get
            {
                List<CLIFlag> flags = new List<CLIFlag>();
                flags.Add(new CLIFlag("OutputToFile", "o", "Outputs the results to a file results.txt in folder TK under user's application data folder."));
                return flags.ToArray();
            }
        }
        #endregion

        public override int Execute(List<string> unnamedParameters, Dictionary<string, string> namedParameters, List<string> flags)
        {

            #region Processing

            bool isOutputToFile = false;
            if (flags.Contains("OutputToFile") || flags.Contains("o"))
            {
                isOutputToFile = true;
            }

            // Only the first IsDefault testset is printed. break stops the loop, so a second
            // default would not add another line.
            bool foundDefault = false;

            // Get the current default
            Testset[] testSets = TestsetManager.GetTestsets();
            foreach (Testset testSet in testSets)
            {
                if (testSet.IsDefault)
                {
                    OutputHelper.WriteResults(testSet.Name, 0, isOutputToFile);
                    foundDefault = true;
                    break;
                }
            }

            if (foundDefault == false)
            {
                // The \n here is a literal backslash and n, which OutputHelper turns into a line
                // break only on the console. The GetTestsets call above is outside any try, so its
                // exceptions leave Execute.
                OutputHelper.WriteResults("Failed to find default testset. \\nPlease set a valid testset as the default.", -1, isOutputToFile);
                return -1;
            }

            return 0;
            #endregion
        }
    }
}
