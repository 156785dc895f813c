/*
 * Lists the name of every installed testset, one per console line. With one extra unnamed
 * argument, the names go instead into the FileWriter file as a single comma-joined entry. It
 * returns 0 on success; if GetTestsets or writing fails, the exception message is reported and 1
 * is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class GetTestsetsCommand : CLICommand
    {
        private static FileWriter fw;
        public override string Alias
        {
            get { return "gt"; }
        }

        public override string HelpSummary
        {
            get { return "Returns a list of installed Testset."; }
        }

        public override string Name
        {
            get { return "GetTestsets"; }
        }

        public override string Usage
        {
            get { return "GetTestsets"; }
        }

        public override CLIUnnamedParameter[] UnNamedParameters
        {
            get
            {
                List<CLIUnnamedParameter> parms = new List<CLIUnnamedParameter>();
                parms.Add(new CLIUnnamedParameter("", ""));
                return parms.ToArray();
            }
        }

        public override int Execute(List<string> unnamedParameters, Dictionary<string, string> namedParameters, List<string> flags)
        {
            bool testsetOutput = false;
            // Two entries means the command plus one extra argument. The extra value itself is
            // ignored and only selects file output.
            if (unnamedParameters.Count == 2)
            {
                testsetOutput = true;
                fw = new FileWriter();
            }
            Testset[] testsets;
            try
            {
                testsets = TestsetManager.GetTestsets();
                if (testsetOutput)
                {
                    // Each name is buffered with a trailing comma, and WriteErrorCode later strips
                    // the last one. For example, names A and B become Output:"A,B".
                    foreach (Testset item in testsets)
                    {
                        fw.WriteOneLine(item.Name);
                    }
                }
                else 
                {
                    foreach (Testset item in testsets)
                    {
                        Console.WriteLine(item.Name);
                    }
                }
                if (testsetOutput)
                {
                    fw.WriteErrorCode(0);
                    fw.Close();
                }
                return 0;
            }
            catch (Exception ex)
            {
                // The file is finished and closed right here, so the final return 1 needs no
                // further file handling.
                if (testsetOutput)
                {
                    fw.WriteOneLine(ex.Message);
                    fw.WriteErrorCode(1);
                    fw.Close();
                }
                else
                {
                    Console.WriteLine(ex.Message);
                }
            }
            return 1;
        }

    }
}
