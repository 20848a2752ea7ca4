/*
 * Builds the About window's version text from the executing assembly's major, minor and build
 * numbers, leaving out the revision.
 */
using System;
using System.Reflection;

namespace TelsaLin
{
    public class AboutViewModel
    {
        public string AlnotixVersion
        {
            get
            {
                Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("Alnotix VR Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
        }
    }
}
