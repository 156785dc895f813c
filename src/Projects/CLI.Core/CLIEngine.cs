/*
 * Parses a command line into unnamed arguments, -flags and -name=value pairs, finds a registered
 * command by name or alias, and then either prints help or runs the command with those three
 * collections and returns its exit code. The caller must fill Commands before calling Execute.
 * Lookup walks the list in order, so the first match wins when two commands share a name or alias.
 * Any exception a command throws is reduced to its message on the console and exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace CLI.Core
{
    public class CLIEngine
    {
        private string _programName;

        public CLIEngine(string programName)
        {
            _programName = programName;
            Commands = new List<CLICommand>();
        }

        public List<CLICommand> Commands { get; private set; }

        public int Execute(string[] args)
        {
            List<string> unnamedParameters = new List<string>();
            Dictionary<string, string> namedParameters = new Dictionary<string, string>();
            List<string> flags = new List<string>();
            foreach (string arg in args)
            {
                // Leading dashes are stripped before the check, so an argument made only of
                // dashes, such as "--", leaves an empty name and is kept as an unnamed argument.
                string name = arg.TrimStart('-');
                if (arg.StartsWith("-") && name.Length > 0)
                {
                    int equals = name.IndexOf('=');
                    // The split is at the first '=', and requiring equals > 0 keeps "-=x" as a
                    // flag. "-name=a=b" maps name to "a=b", and a repeated name keeps its last
                    // value.
                    if (equals > 0)
                    {
                        namedParameters[name.Substring(0, equals)] = name.Substring(equals + 1);
                    }
                    else
                    {
                        flags.Add(name);
                    }
                }
                else
                {
                    unnamedParameters.Add(arg);
                }
            }

            if (unnamedParameters.Count == 0)
            {
                WriteCommandList();
                return 0;
            }

            bool isHelp = unnamedParameters[0].Equals("help", StringComparison.OrdinalIgnoreCase);
            if (isHelp && unnamedParameters.Count == 1)
            {
                WriteCommandList();
                return 0;
            }

            // The command name stays in unnamedParameters, so a command's own arguments start at
            // index 1. For "help sd extra", the argument "extra" is ignored.
            string commandName = isHelp ? unnamedParameters[1] : unnamedParameters[0];
            CLICommand command = FindCommand(commandName);
            if (command == null)
            {
                Console.WriteLine("Unknown command \"{0}\".", commandName);
                WriteCommandList();
                return 1;
            }

            if (isHelp)
            {
                WriteCommandHelp(command);
                return 0;
            }

            // Environment.IsPrivilegedProcess is true for an elevated process on Windows or for
            // root elsewhere.
            if (command.RequiredExecutionLevel == WindowsBuiltInRole.Administrator && !Environment.IsPrivilegedProcess)
            {
                Console.WriteLine("The command \"{0}\" requires Administrator rights (root on this system).", command.Name);
                return 1;
            }

            try
            {
                return command.Execute(unnamedParameters, namedParameters, flags);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        private CLICommand FindCommand(string nameOrAlias)
        {
            foreach (CLICommand command in Commands)
            {
                if (command.Name.Equals(nameOrAlias, StringComparison.OrdinalIgnoreCase)
                    || command.Alias.Equals(nameOrAlias, StringComparison.OrdinalIgnoreCase))
                {
                    return command;
                }
            }
            return null;
        }

        private void WriteCommandList()
        {
            Console.WriteLine("Usage: {0} <command> [arguments] [-flag] [-name=value]", _programName);
            Console.WriteLine("       {0} help <command>", _programName);
            Console.WriteLine();
            Console.WriteLine("Commands:");
            foreach (CLICommand command in Commands)
            {
                // The name is left-aligned in 26 columns and the alias in 6, so the summaries line
                // up.
                Console.WriteLine("  {0,-26}{1,-6}{2}", command.Name, command.Alias, command.HelpSummary);
            }
        }

        private void WriteCommandHelp(CLICommand command)
        {
            Console.WriteLine("{0} ({1}): {2}", command.Name, command.Alias, command.HelpSummary);
            Console.WriteLine("Usage: {0} {1}", _programName, command.Usage);
            foreach (CLIUnnamedParameter parameter in command.UnNamedParameters)
            {
                // Parameters with an empty name are left out of the help text.
                if (!string.IsNullOrEmpty(parameter.Name))
                {
                    Console.WriteLine("  {0}: {1}", parameter.Name, parameter.Description);
                }
            }
            foreach (CLIFlag flag in command.Flags)
            {
                Console.WriteLine("  -{0}, -{1}: {2}", flag.Name, flag.Alias, flag.Description);
            }
            if (!string.IsNullOrEmpty(command.Notes))
            {
                Console.WriteLine();
                Console.WriteLine(command.Notes);
            }
        }
    }
}
