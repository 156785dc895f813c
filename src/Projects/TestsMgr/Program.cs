/*
 * Builds a CLIEngine named TestMgr.exe, registers the eight testset commands, and lets the engine
 * dispatch the command-line arguments. Whatever cliEngine.Execute returns becomes the process exit
 * code.
 */
using CLI.Core;
using TestsetManagement.Core;

namespace TestsMgr
{
    class Program
    {
        static int Main(string[] args)
        {
            CLIEngine cliEngine = new CLIEngine("TestMgr.exe");
            cliEngine.Commands.Add(new GetDefaultCommand());
            cliEngine.Commands.Add(new SetDefaultCommand());
            cliEngine.Commands.Add(new GetCurrentCommand());
            cliEngine.Commands.Add(new SetCurrentCommand());
            cliEngine.Commands.Add(new IsCurrentCommand());
            cliEngine.Commands.Add(new GetTestsetsCommand());
            cliEngine.Commands.Add(new GetTestsetsAllDirectoryCommand());
            cliEngine.Commands.Add(new SetTestsetsAllDirectoryCommand());
     
            return cliEngine.Execute(args);
        }
    }
}
