/*
 * Shared test helpers: they locate the repository from the test binaries and the packages folder
 * below it, and create fresh temporary folders, one of which can become the process's current
 * folder.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Installer.Tests
{
    /// <summary>
    /// Tests change the current folder, environment variables and registry keys for the whole
    /// process, which is why parallel runs are turned off above.
    /// </summary>
    static class TestEnv
    {
        public static string RepoDir
        {
            get
            {
                string strDir = AppContext.BaseDirectory;
                // Walks up from the test binaries one folder at a time until it reaches a folder
                // that contains stubs.
                while (!Directory.Exists(Path.Combine(strDir, "stubs")))
                {
                    // The trailing separator is trimmed first; otherwise GetDirectoryName would
                    // return the same folder again.
                    strDir = Path.GetDirectoryName(strDir.TrimEnd(Path.DirectorySeparatorChar));
                }
                return strDir;
            }
        }

        public static string PackagesDir
        {
            get { return Path.Combine(RepoDir, "stubs", "download-center", "FlashPackages"); }
        }

        public static string NewTempDir()
        {
            // A GUID in N form keeps each folder distinct; nothing here deletes these folders.
            string strDir = Path.Combine(Path.GetTempPath(), "flashinstaller-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            return strDir;
        }

        /// <summary>
        /// Working folder as the program has it: where InstallerComponents.xml is read and the
        /// log is written.
        /// </summary>
        public static string NewWorkingDir(bool bWithComponents)
        {
            string strDir = NewTempDir();
            if (bWithComponents)
            {
                File.Copy(Path.Combine(PackagesDir, "InstallerComponents.xml"), Path.Combine(strDir, "InstallerComponents.xml"));
            }
            // Sets the current folder for the whole process, so every later relative path resolves
            // from here.
            Environment.CurrentDirectory = strDir;
            return strDir;
        }
    }
}
