/*
 * Reports whether the testset named by the first argument has IsDefault set, printing True or
 * False and returning 0. A third unnamed entry switches output to the FileWriter file. Any
 * exception, including a missing argument, is reported, followed by a not-found message and a
 * return of 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class IsCurrentCommand : CLICommand
    {
        private static FileWriter fw;
        public override string Alias
        {
            get { return "ic"; }
        }

        public override string HelpSummary
        {
            get { return "Returns true if specified testset is current, false otherwise."; }
        }

        public override string Name
        {
            get { return "IsCurrent"; }
        }

        public override string Usage
        {
            get { return "IsCurrent <Testset ID>"; }
        }

        public override CLIUnnamedParameter[] UnNamedParameters
        {
            get
            {
                List<CLIUnnamedParameter> parms = new List<CLIUnnamedParameter>();
                parms.Add(new CLIUnnamedParameter("IsCurrent", "The ID of the testset to be tested for being current."));
                parms.Add(new CLIUnnamedParameter("", ""));
                return parms.ToArray();
            }
        }

        public override int Execute(List<string> unnamedParameters, Dictionary<string, string> namedParameters, List<string> flags)
        {
            bool testsetOutput = false;
            // Three entries: the command, the testset ID at index 1, and an extra argument whose
            // only role is to select file output.
            if (unnamedParameters.Count == 3)
            {
                testsetOutput = true;
                fw = new FileWriter();
            }
            string testsetName = "";
            Testset testset;
            try
            {
                // If no ID was given, this index throws and testsetName stays "". The message then
                // reads "Did not find testset with ID " with nothing after it.
                testsetName = unnamedParameters[1];
                testset = TestsetManager.GetTestset(testsetName);
                if (testsetOutput)
                {
                    // bool.ToString gives "True" or "False", the same text Console.WriteLine
                    // prints in the other branch.
                    fw.WriteOneLine(testset.IsDefault.ToString());
                    fw.WriteErrorCode(0);
                    fw.Close();
                }
                else
                {
                    Console.WriteLine(testset.IsDefault);
                }
                return 0;

            }
            catch (Exception ex)
            {
                if (testsetOutput)
                {
                    // There is no return here, so execution continues to the not-found block. The
                    // file then holds the exception message and the not-found line,
                    // comma-separated.
                    fw.WriteOneLine(ex.Message);
                }
                else
                {
                    Console.WriteLine(ex.Message);
                }
            }
            if (testsetOutput)
            {
                fw.WriteOneLine("Did not find testset with ID " + testsetName);
                fw.WriteErrorCode(1);
                fw.Close();
            }
            else
            {
                Console.WriteLine("Did not find testset with ID {0}", testsetName);
            }
            return 1;
        }
        
    }
}
