/*
 * Checks how the components file becomes the launcher's setup list, and when anything counts as
 * ticked for launch. The first test reads the file from a working folder made current; the second
 * builds setups by hand.
 */
using System;
using System.Linq;
using Xunit;

namespace Installer.Tests
{
    public class InstallerConfigTests
    {
        [Fact]
        public void ComponentsFileIsLoadedIntoTheLauncherList()
        {
            // Copies the components file into the folder that is now current, where the
            // constructor reads it.
            TestEnv.NewWorkingDir(true);
            InstallerCustomActions ca = new InstallerCustomActions();

            Assert.Equal("Flash Platform Installer", ca.FIP.InstallerName);
            Assert.Equal(new[] { "Third Parts Components", "Flash Applications", "Flash Workstation" }, ca.FIP.ListSetup.Select(s => s.Decription));

            // only the component of this OS's bitness is kept
            string strBitness = Environment.Is64BitOperatingSystem ? "x64" : "x86";
            // Single fails if entries for both bitnesses survived. On a 64-bit system the expected
            // values are ThirdPartsComponents\x64 and Runtime_x64.msu.
            InstallerSetup component = ca.FIP.ListSetup[0].ListSetup.Single();
            Assert.Equal("ThirdPartsComponents\\" + strBitness, component.RelativeDirectory);
            Assert.Equal("Runtime_" + strBitness + ".msu", component.ExeToLaunch);

            InstallerSetup setup = ca.FIP.ListSetup[1];
            Assert.Equal("Braroro Elvovia Flash Applications", setup.RegistrySubkeyProductInfo);
            Assert.Equal("APPS", setup.PrefixBackupDirName);
            Assert.Equal("Setup_v", setup.SetupPrefix);
            Assert.Equal(".msi", setup.SetupExt);
            // The backup and delete lists differ: Config is only saved, and Plugins is only
            // removed.
            Assert.Equal(new[] { "Bin", "Config" }, setup.ListBackupDir);
            Assert.Equal(new[] { "Bin", "Plugins" }, setup.ListDeleteDir);
        }

        [Fact]
        public void SomethingToLaunchCountsTickedChildrenOfGroupsAndTickedSingleEntries()
        {
            InstallerParameters fip = new InstallerParameters();
            InstallerSetup group = new InstallerSetup();
            group.ListSetup.Add(new InstallerSetup());
            InstallerSetup single = new InstallerSetup();
            fip.ListSetup.Add(group);
            fip.ListSetup.Add(single);
            // Nothing is ticked yet.
            Assert.False(fip.SomethingToLaunch());

            // a group is launched through its children only
            group.bInstall = true;
            Assert.False(fip.SomethingToLaunch());

            group.ListSetup[0].bInstall = true;
            // One ticked child is enough.
            Assert.True(fip.SomethingToLaunch());

            group.ListSetup[0].bInstall = false;
            // A single entry with no children counts when it is ticked itself.
            single.bInstall = true;
            Assert.True(fip.SomethingToLaunch());
        }
    }
}
