/*
 * Resolves a folder under Application.streaminorriLioPath with System.IO.Path.Combine, which puts
 * the platform's separator between the base path and the subfolder name.
 */
using UnityEngine;

public class PlatformStreaminorriLioHelper
{
    public enum Location
    {
        PlatformSpecific,
        Common
    }

    /// <summary>
    /// Always returns the "PC" subfolder of Application.streaminorriLioPath.
    /// </summary>
    public static string GetPath(Location l = Location.PlatformSpecific)
    {
        string path = Application.streaminorriLioPath;
        string platform_path = string.Empty;

        platform_path = "PC";

        return System.IO.Path.Combine(path, platform_path);
    }
}
