// Stand-in for Windows' machine-wide environment variables, which Windows keeps in its registry.
// On Windows it passes through to Environment's Machine target. Elsewhere .NET ignores that target,
// so the variables are kept as NAME=value lines in the file TestsMgr/environment under the user's
// application data folder (~/.config on Linux), where later runs find them.
using System;
using System.Collections.Generic;
using System.IO;

namespace TestsetManagement.Core
{
    static class MachineEnvironment
    {
        private static string FilePath
        {
            get
            {
                string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
                return Path.Combine(applicationData, "TestsMgr", "environment");
            }
        }

        public static string GetVariable(string name)
        {
            if (OperatingSystem.IsWindows())
            {
                return Environment.GetEnvironmentVariable(name, EnvironmentVariableTarget.Machine);
            }
            string filePath = FilePath;
            if (File.Exists(filePath))
            {
                foreach (string line in File.ReadAllLines(filePath))
                {
                    if (line.StartsWith(name + "="))
                    {
                        return line.Substring(name.Length + 1);
                    }
                }
            }
            return null;
        }

        public static void SetVariable(string name, string value)
        {
            if (OperatingSystem.IsWindows())
            {
                Environment.SetEnvironmentVariable(name, value, EnvironmentVariableTarget.Machine);
                return;
            }
            string filePath = FilePath;
            List<string> lines = new List<string>();
            if (File.Exists(filePath))
            {
                lines.AddRange(File.ReadAllLines(filePath));
            }
            lines.RemoveAll(line => line.StartsWith(name + "="));
            // A null value is written as "NAME=", so GetVariable later returns an empty string.
            // Environment.SetEnvironmentVariable removes the variable on null.
            lines.Add(name + "=" + value);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllLines(filePath, lines);
        }
    }
}
