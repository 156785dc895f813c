/*
 * Prints the name of the first testset whose IsDefault flag is set, which this command treats as
 * the current one, and returns 0; otherwise it prints a not-found message and returns 1. Output
 * goes to the console. When one extra unnamed argument is given, output goes instead to a
 * FileWriter, which buffers lines and writes them with an error code on Close. An exception from
 * GetTestsets is reported and then falls through to the same not-found path, so the result is
 * still 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class GetCurrentCommand : CLICommand
    {
        /// <summary>
        /// Shared by every call in the process. It is assigned and used only when file output is
        /// selected, so console mode never touches it.
        /// </summary>
        private static FileWriter fw;
        public override string Alias
        {
            get { return "gcu"; }
        }

        public override string HelpSummary
        {
            get { return "Returns the name of the current testset."; }
        }

        public override string Name
        {
            get { return "GetCurrent"; }
        }

        public override string Usage
        {
            get { return "GetCurrent"; }
        }

        public override CLIUnnamedParameter[] UnNamedParameters
        {
            get
            {
                List<CLIUnnamedParameter> parms = new List<CLIUnnamedParameter>();
                // An entry with an empty name and description. Execute counts it as the optional
                // trailing argument that switches output to the file.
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
            // Two entries means the command plus one extra argument. The extra value is never
            // read; only its presence matters.
            if (unnamedParameters.Count == 2)
            {
                testsetOutput = true;
                fw = new FileWriter();
            }

            Testset[] testsets;
            try
            {
                testsets = TestsetManagement.Core.TestsetManager.GetTestsets();

                foreach (Testset item in testsets)
                {
                    if (item.IsDefault)
                    {
                        // In file mode the line, the error code and Close must come in this order.
                        // WriteErrorCode closes the quoted output, and only Close writes the
                        // buffered text to disk.
                        if (testsetOutput)
                        {
                            fw.WriteOneLine(item.Name);
                            fw.WriteErrorCode(0);
                            fw.Close();
                        }
                        else
                        {
                            Console.WriteLine(item.Name);
                        }
                        return 0;
                    }
                }
                
            }
            catch (Exception ex)
            {
                // There is no return here, so control drops to the not-found block below. The file
                // then holds Output:"<message>,Did not find a current testset." followed by error
                // code 1.
                if (testsetOutput)
                {
                    fw.WriteOneLine(ex.Message);
                }
                else
                {
                    Console.WriteLine(ex.Message);
                }
            }


            if (testsetOutput)
            {
                fw.WriteOneLine("Did not find a current testset.");
                fw.WriteErrorCode(1);
                fw.Close();
            }
            else
            {
                Console.WriteLine("Did not find a current testset.");
            }
            return 1;
        }
    }
}
