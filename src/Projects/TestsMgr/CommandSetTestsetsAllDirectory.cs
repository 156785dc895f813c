/*
 * Sets the testset repository directory to the path given as the first argument through
 * TestsetManager.SetRepositoryDirectory, reports it, and returns 0. A third unnamed entry sends
 * output to the FileWriter file instead of the console. Any exception, including a missing path
 * argument, is reported, followed by a could-not-set message and a return of 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class SetTestsetsAllDirectoryCommand : CLICommand
    {
        private static FileWriter fw;
        public override string Alias
        {
            get { return "sta"; }
        }

        public override string HelpSummary
        {
            get { return "Creates the BREWMP_TESTSETS_ALL env using the full path passed in on the command line."; }
        }

        public override string Name
        {
            get { return "SetTestsetsAllDirectory"; }
        }

        public override string Usage
        {
            get { return "SetTestsetsAllDirectory <full path>"; }
        }

        public override CLIUnnamedParameter[] UnNamedParameters
        {
            get
            {
                List<CLIUnnamedParameter> parms = new List<CLIUnnamedParameter>();
                parms.Add(new CLIUnnamedParameter("Path", "The full path to assign to BREWMP_TESTSETS_ALL."));
                parms.Add(new CLIUnnamedParameter("", ""));
                return parms.ToArray();
            }
        }

        public override System.Security.Principal.WindowsBuiltInRole RequiredExecutionLevel
        {
            get { return System.Security.Principal.WindowsBuiltInRole.Administrator; }
        }

        public override int Execute(List<string> unnamedParameters, Dictionary<string, string> namedParameters, List<string> flags)
        {
            bool testsetOutput = false;
            // Index 1 is the path. A third entry's value is ignored and only selects file output.
            if (unnamedParameters.Count == 3)
            {
                testsetOutput = true;
                fw = new FileWriter();
            }
            string path = "";
            try
            {
                // Without a path argument this index throws and path keeps "". The failure message
                // then ends with "to " and nothing after it.
                path = unnamedParameters[1];
                TestsetManager.SetRepositoryDirectory(path);
                if (testsetOutput)
                {
                    fw.WriteOneLine("BREWMP_TESTSETS_ALL has been set to " + path);
                    fw.WriteErrorCode(0);
                    fw.Close();
                }
                else
                {
                    Console.WriteLine("BREWMP_TESTSETS_ALL has been set to {0}", path);
                }

                return 0;
            }
            catch (Exception ex)
            {
                if (testsetOutput)
                {
                    // Execution continues below, so the file records both the exception text and
                    // the could-not-set line, comma-separated, before error code 1.
                    fw.WriteOneLine(ex.Message);
                }
                else
                {
                    Console.WriteLine(ex.Message);
                }
            }
            if (testsetOutput)
            {
                fw.WriteOneLine("Could not set BREWMP_TESTSETS_ALL to " + path);
                fw.WriteErrorCode(1);
                fw.Close();
            }
            else
            {
                Console.WriteLine("Could not set BREWMP_TESTSETS_ALL to {0}", path);
            }
            return 1;
        }

    }
}
