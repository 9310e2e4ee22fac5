/*
 * Builds ProcessStartInfo objects that start the "hh" executable, with the working directory set
 * to the folder of the executing assembly. A relative help file path therefore resolves against
 * that folder. Both public overloads share this base setup and differ only in their arguments.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Security.Permissions;
using System.Security;

namespace Viz.Help
{
    /// <summary>Shows .chm help</summary>
    public static class HelpManager
    {
        /// <summary>Creates HTML Help process</summary>
        public static ProcessStartInfo CreateHelpProcess(long helpId, string helpFilePathRelative)
        {
            ProcessStartInfo hhProcessStartInfo = CreateHelpProcessWithoutArguments();

            // For helpId 42 and "app.chm", Arguments becomes "-800 -mapid 42 app.chm"; the path is
            // appended as given.
            hhProcessStartInfo.Arguments = "-800 -mapid " + helpId.ToString(CultureInfo.CurrentCulture) + " " + helpFilePathRelative;

            return hhProcessStartInfo;
        }

        /// <summary>Creeates help process</summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static ProcessStartInfo CreateHelpProcess(string helpFilePathRelative)
        {
            ProcessStartInfo hhProcessStartInfo = CreateHelpProcessWithoutArguments();

            // Same as the overload above, but without the -mapid topic id.
            hhProcessStartInfo.Arguments = "-800 " + helpFilePathRelative;

            return hhProcessStartInfo;
        }

        /// <summary>Creates help process without arguments</summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        private static ProcessStartInfo CreateHelpProcessWithoutArguments()
        {
            ProcessStartInfo hhProcessStartInfo = new ProcessStartInfo();

            // Only the directory part of the assembly location is used, as the working directory.
            string assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            hhProcessStartInfo.FileName = "hh";
            hhProcessStartInfo.WorkingDirectory = Path.GetDirectoryName(assemblyPath);

            return hhProcessStartInfo;
        }

    }
}
