/*
 * Reports TestsetManager.RepositoryDirectory, returning 1 with a not-set message when it is null
 * or empty and 0 otherwise. FileWriter, defined here and used by the other commands for file
 * output, works as a buffer. Its constructor opens TestsMgr.txt under the application-data folder
 * and writes a time stamp. Entries are then collected in memory as comma-separated text,
 * WriteErrorCode closes the quoted output and appends the code, and Close writes everything out.
 * WriteErrorCode must come before Close, or the buffer lacks its closing quote and code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class GetTestsetsAllDirectoryCommand : CLICommand
    {
        private static FileWriter fw;
        public override string Alias
        {
            get { return "gta"; }
        }

        public override string HelpSummary
        {
            get { return "Displays the BREWMP_TESTSETS_ALL env."; }
        }

        public override string Name
        {
            get { return "GetTestsetsAllDirectory"; }
        }

        public override string Usage
        {
            get { return "GetTestsetsAllDirectory"; }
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
            // Read before the output mode is chosen. A null or empty value is the only failure
            // case this command checks.
            string repositoryDirectory = TestsetManager.RepositoryDirectory;

            bool testsetOutput = false;
            if (unnamedParameters.Count == 2)
            {
                testsetOutput = true;
                fw = new FileWriter();
            }

            if (string.IsNullOrEmpty(repositoryDirectory))
            {
                if (testsetOutput)
                {
                    fw.WriteOneLine("BREWMP_TESTSETS_ALL env has not been set");
                    fw.WriteErrorCode(1);
                    fw.Close();
                }
                else
                {
                    Console.WriteLine("BREWMP_TESTSETS_ALL env has not been set");
                }
                return 1;
            }
            if (testsetOutput)
            {
                fw.WriteOneLine(repositoryDirectory);
                fw.WriteErrorCode(0);
                fw.Close();
            }
            else
            {
                // Uses Write, not WriteLine, so the path is printed without a trailing newline.
                Console.Write(repositoryDirectory);
            }
            return 0;
        }
    }
    
    class FileWriter 
    {
        string fileToWrite;
        string pathToWrite;
        /// <summary>
        /// Holds the whole output buffer. It always begins with Output:" from the constructor, so
        /// it is never empty when WriteTextEnd inspects its last character.
        /// </summary>
        string TextToWrite;
        string fullPath;
        
        System.IO.TextWriter tw;
        public FileWriter()
        {
            fileToWrite = @"TestsMgr.txt";
            TextToWrite = "";
            GetPathToWrite();
            // StreamWriter on a path creates or overwrites the file, so each file-mode run
            // replaces the previous TestsMgr.txt. Only the time stamp line is written now; the
            // rest waits for Close.
            tw = new System.IO.StreamWriter(fullPath);
            tw.WriteLine("Time stamp:{0}", DateTime.Now);
            WriteTextStart();
        }

        private void GetPathToWrite()
        {
            pathToWrite = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TestsMgr");
            fullPath = System.IO.Path.Combine(pathToWrite, fileToWrite);
            try
            {
                if (!System.IO.Directory.Exists(pathToWrite))
                    System.IO.Directory.CreateDirectory(pathToWrite);
            }
            catch (Exception ex)
            {
                // A failure to create the folder is only printed. The constructor still goes on to
                // open the StreamWriter at fullPath.
                Console.WriteLine(ex.Message);
            }
        }

        private void WriteTextStart()
        {
            TextToWrite += "Output:\"";
        }

        private void WriteTextEnd()
        {
            // Drops the comma left by the last WriteOneLine. With no entries, the last character
            // is the opening quote, which gives Output:"".
            if (TextToWrite[TextToWrite.Length - 1].Equals(','))
                TextToWrite = TextToWrite.Remove(TextToWrite.Length - 1, 1);
            TextToWrite += "\"" + Environment.NewLine;
        }

        public void WriteOneLine(string text)
        {
            TextToWrite += text + ",";
        }

        public void WriteErrorCode(int code)
        {
            WriteTextEnd();
            // Appends the closing quote, Environment.NewLine, then "\n" and the code. As a result,
            // a blank line separates Output:"A" from Error code:0.
            TextToWrite += "\n" + "Error code:" + code.ToString(); 
        }

        public void Write(string formatStr, string text)
        {
            TextToWrite += string.Format(formatStr, text) + ",";
        }

        public void Close()
        {
            // Nothing buffered in TextToWrite reaches the file before this call.
            tw.WriteLine(TextToWrite);
            tw.Close();
        }
    }
}
