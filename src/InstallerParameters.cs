using System.Collections.Generic;

namespace Installer
{
    /// <summary>
    /// What the launcher tab shows: the installer's name and the setups read from
    /// InstallerComponents.xml.
    /// </summary>
    public class InstallerParameters
    {
        public string InstallerName;
        public List<InstallerSetup> ListSetup;

        public InstallerParameters()
        {
            InstallerName = string.Empty;
            ListSetup = new List<InstallerSetup>();
        }

        /// <summary>
        /// Same rule as InstallerCommitActions_Operations: a group with children counts its ticked
        /// children, an entry without children counts itself.
        /// </summary>
        public bool SomethingToLaunch()
        {
            foreach (InstallerSetup fatherSetup in ListSetup)
            {
                if (fatherSetup.ListSetup.Count > 0)
                {
                    if (fatherSetup.ListSetup.Exists(setup => setup.bInstall))
                    {
                        return true;
                    }
                }
                else if (fatherSetup.bInstall)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
