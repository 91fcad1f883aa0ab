/*
 * Determines which of three platform kinds the process runs on, so that callers can branch between
 * Windows and Mac behaviour, such as how processes are launched or how isolated storage paths are
 * read.
 */
using System;
using System.CodeDom;
using System.IO;

namespace MELVOLIN.Common
{
    public class Platform
    {
        public static PlatformType RunningPlatform
        {
            get
            {

                switch (Environment.OSVersion.Platform)
                {
                    // A Unix report counts as Mac only when all four root folders exist; if any
                    // one is missing, the result is Linux.
                    case PlatformID.Unix:
                        // Well, there are chances MacOSX is reported as Unix instead of MacOSX.
                        // Instead of platform check, we'll do a feature checks (Mac specific root folders)
                        if (Directory.Exists("/Applications")
                            & Directory.Exists("/System")
                            & Directory.Exists("/Users")
                            & Directory.Exists("/Volumes"))
                            return PlatformType.Mac;
                        else
                            return PlatformType.Linux;

                    case PlatformID.MacOSX:
                        return PlatformType.Mac;

                    // Every other PlatformID value, including all the Win32 kinds, maps to
                    // Windows.
                    default:
                        return PlatformType.Windows;
                }
            }
        }
    }
}
