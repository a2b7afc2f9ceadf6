using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The example's scene with the sun set so that the clock falls in slice 9 (two hours before
/// dawn) whatever the hour.
/// </summary>
static class Scene
{
    public static Wallpaper Built()
    {
        Wallpaper w = Wallpaper.Build();
        w.ctrl.sunriseTime = w.ctrl.getTime(0) + 7200;
        w.ctrl.sunsetTime = w.ctrl.sunriseTime + 36000;
        return w;
    }

    /// <summary>
    /// Built, sent Start and run for one second, as the host does before the first message.
    /// </summary>
    public static Wallpaper Started()
    {
        Wallpaper w = Built();
        w.Start();
        w.Run(1);
        return w;
    }

    public static float Height(Wallpaper w)
    {
        return w.ctrl.mountain.position.y;
    }

    /// <summary>
    /// A slice's particle systems: its drifting clouds, then its HomePlay ones.
    /// </summary>
    public static ParticleSystem[] Particles(Wallpaper w, int slice)
    {
        return w.ctrl.clouds[slice - 1].GetComponentsInChildren<ParticleSystem>();
    }

    /// <summary>
    /// Runs the step in a locale that writes a half as 0,5, as many phones do.
    /// </summary>
    public static void InCommaLocale(Action step)
    {
        CultureInfo was = CultureInfo.CurrentCulture;
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            step();
        }
        finally
        {
            CultureInfo.CurrentCulture = was;
        }
    }
}
