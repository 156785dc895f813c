/*
 * Defines what each command run by the engine must supply: a name and alias for lookup, help text,
 * declared parameters and flags for help output, a required role, and an Execute method that takes
 * the parsed arguments and returns an exit code. The virtual members default to empty arrays, an
 * empty note and the User role, so a command overrides only what it needs.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace CLI.Core
{
    public abstract class CLICommand
    {
        public abstract string Name { get; }

        public abstract string Alias { get; }

        public abstract string HelpSummary { get; }

        public abstract string Usage { get; }

        public virtual CLIUnnamedParameter[] UnNamedParameters
        {
            get { return new CLIUnnamedParameter[0]; }
        }

        public virtual CLIFlag[] Flags
        {
            get { return new CLIFlag[0]; }
        }

        public virtual string Notes
        {
            get { return ""; }
        }

        /// <summary>
        /// The engine checks only for Administrator, so any other role lets the command run.
        /// </summary>
        public virtual WindowsBuiltInRole RequiredExecutionLevel
        {
            get { return WindowsBuiltInRole.User; }
        }

        public abstract int Execute(List<string> unnamedParameters, Dictionary<string, string> namedParameters, List<string> flags);
    }

    public class CLIUnnamedParameter
    {
        public CLIUnnamedParameter(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }
    }

    public class CLIFlag
    {
        public CLIFlag(string name, string alias, string description)
        {
            Name = name;
            Alias = alias;
            Description = description;
        }

        public string Name { get; private set; }

        public string Alias { get; private set; }

        public string Description { get; private set; }
    }
}
