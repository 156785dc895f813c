/*
 * Makes the testset named by the first argument current through TestsetManager.MakeCurrent and
 * returns 0, or reports the failure and returns 1. The Verbose or v flag attaches a console
 * handler to TestsetManager.MessageAvailable around that call. A third unnamed entry redirects
 * results to the FileWriter file, though verbose messages still go to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class SetCurrentCommand : CLICommand
    {
        private static FileWriter fw;
        public override string Name
        {
            get { return "SetCurrent"; }
        }


        public override string Alias
        {
            get { return "sc"; }
        }

        public override string HelpSummary
        {
            get { return "Sets the specified Testset to be current."; }
        }


        public override string Usage
        {
            get { return "SetCurrent <Testset ID>"; }
        }

        public override CLIUnnamedParameter[] UnNamedParameters
        {
            get
            {
                List<CLIUnnamedParameter> parms = new List<CLIUnnamedParameter>();
                parms.Add(new CLIUnnamedParameter("TestsetID", "The name of the testset to set as current."));
                parms.Add(new CLIUnnamedParameter("", ""));
                return parms.ToArray();
            }
        }

        public override CLIFlag[] Flags
        {
            get
            {
                List<CLIFlag> flags = new List<CLIFlag>();
                flags.Add(new CLIFlag("Verbose", "v", "Outputs detailed messages during execution."));
                return flags.ToArray();
            }
        }

        public override System.Security.Principal.WindowsBuiltInRole RequiredExecutionLevel
        {
            get { return System.Security.Principal.WindowsBuiltInRole.Administrator; }
        }

        public SetCurrentCommand() 
        {
        }

        public override int Execute(List<string> unnamedParameters, Dictionary<string, string> namedParameters, List<string> flags)
        {
            bool testsetOutput = false;
            // Index 1 holds the testset ID. A third entry only selects file output.
            if (unnamedParameters.Count == 3)
            {
                testsetOutput = true;
                fw = new FileWriter();
            }

            try
            {
                bool isVerbose = false;
                // Either the long flag name or its alias turns verbose on.
                if (flags.Contains("Verbose") || flags.Contains("v"))
                {
                    isVerbose = true;
                }

                if (isVerbose)
                {
                    // The handler is attached before MakeCurrent so that any messages raised
                    // during that call are printed.
                    TestsetManager.MessageAvailable += new GenericStaticMessageEventHandler(TestsetManager_MessageAvailable);
                }

                TestsetManager.MakeCurrent(unnamedParameters[1]);

                if (isVerbose)
                {
                    // A new delegate over the same method and target compares equal, so this
                    // removes the handler added above. It sits inside the try, so it runs only
                    // when MakeCurrent returns.
                    TestsetManager.MessageAvailable -= new GenericStaticMessageEventHandler(TestsetManager_MessageAvailable);
                }

                if (testsetOutput)
                {
                    // On success nothing is buffered before the code, so the file holds Output:""
                    // followed by Error code:0.
                    fw.WriteErrorCode(0);
                    fw.Close();
                }
                return 0;
            }
            catch (Exception ex)
            {
                if (testsetOutput)
                {
                    fw.WriteOneLine(ex.Message);
                }
                else
                {
                    Console.WriteLine(ex.Message);
                }
                // The inner message is split on semicolons and each part is written as its own
                // tab-prefixed entry. For example, "a;b" gives "\ta" and "\tb" as console lines,
                // or as comma-joined entries after the outer message in file mode.
                if (ex.InnerException != null)
                {
                    string[] e = ex.InnerException.Message.Split(';');
                    for (int i = 0; i < e.Length; ++i)
                    {
                        if (testsetOutput)
                        {
                            fw.WriteOneLine("\t" + e[i]);
                        }
                        else
                        {
                            Console.WriteLine("\t{0}", e[i]);
                        }
                    }
                }
            }
            if (testsetOutput)
            {
                fw.WriteErrorCode(1);
                fw.Close();
            }
            return 1;
        }
        
        /// <summary>
        /// Writes straight to the console in both output modes.
        /// </summary>
        private void TestsetManager_MessageAvailable(GenericMessageEventArgs e)
        {
            Console.WriteLine(e.Message);
        }
    }
}
