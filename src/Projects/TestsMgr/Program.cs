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
     
            return cliEngine.Execute(args);
        }
    }
}
