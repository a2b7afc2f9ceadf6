/*
 * Checks the time-of-day slices: a forced Time message or the sun times pick the slice, a
 * crossfade driven by the _FadeIn shader global swaps the mountain and sky textures and colours,
 * slices turn over on exact seconds, and slice changes start and stop each slice's cloud particle
 * systems.
 */
using System;
using UnityEngine;
using Xunit;

public class TimeOfDayTests
{
    [Fact]
    public void TimeForcesASliceAndCrossfadesItsTextures()
    {
        Wallpaper w = Scene.Started();
        Material[] mountain = w.ctrl.mountainMesh.sharedMaterials;
        Material sky = w.ctrl.skyMesh.sharedMaterials[0];
        w.Take("Time_3");
        Assert.False(w.ctrl.autoTime);
        w.Run(0.5f);
        // Half a second in, _FadeIn is about half way, so the fade takes about a second at
        // timeScale 1.
        Assert.InRange(Shader.GetGlobalFloat("_FadeIn"), 0.4f, 0.6f);
        w.Run(0.5f);
        Assert.Equal(3, w.ctrl.curTimeSlice);
        Assert.Equal("Textures/center3", mountain[0].GetTexture("_MainTex").name);
        Assert.Equal("Textures/core3", mountain[1].GetTexture("_MainTex").name);
        Assert.Equal("Textures/sky3", sky.GetTexture("_MainTex").name);
        // Once the fade ends, the second texture slots are emptied and _FadeIn is back to 0.
        Assert.Null(mountain[0].GetTexture("_MainTex2"));
        Assert.Null(sky.GetTexture("_MainTex2"));
        Assert.Equal(0, Shader.GetGlobalFloat("_FadeIn"));
        foreach (Material m in mountain)
        {
            // Slice 3 takes entry 2 of AOColor and AOIntensity: the arrays are indexed by slice -
            // 1.
            Assert.Equal(w.ctrl.AOColor[2], m.GetColor("_ColorContour"));
            Assert.Equal(w.ctrl.AOIntensity[2], m.GetVector("_Intensity"));
        }
    }

    [Fact]
    public void SunTimesSetTheAutomaticSlice()
    {
        Wallpaper w = Scene.Started();
        int now = w.ctrl.getTime(0);
        // Sunrise 100 s ago and sunset 40000 s on put the clock in slice 2, which by the starts
        // table below runs from sunrise to 7200 s after.
        w.Take("SunTime_" + (now - 100) + "_" + (now + 40000));
        w.Frame();
        Assert.Equal(2, w.ctrl.curTimeSlice);
        w.Take("SunTest");
        Assert.Equal(26640, w.ctrl.sunriseTime);
        Assert.Equal(60600, w.ctrl.sunsetTime);
    }

    [Fact]
    public void GetTimeSliceTurnsOverOnTheFirstSecondOfEachSlice()
    {
        Wallpaper w = Scene.Built();
        const int day = 36000;
        // Where each slice starts, in seconds after sunrise; slice 1 follows 9, before dawn.
        int[] starts = { -3600, 0, 7200, day / 2, day - 3600, day, day + 2400, day + 4800, day + 7200 };
        for (int i = 0; i < starts.Length; i++)
        {
            // For example day + 2400 = 38400 s is slice 7's first second, and 38399 s is still
            // slice 6; slice 1's previous second wraps back to 9.
            Assert.Equal(i + 1, SliceAt(w, starts[i], day));
            Assert.Equal(i == 0 ? 9 : i, SliceAt(w, starts[i] - 1, day));
        }
    }

    /// <summary>
    /// The slice when the clock stands at secondsAfterSunrise, asked again if the clock's second
    /// turned over in between.
    /// </summary>
    static int SliceAt(Wallpaper w, int secondsAfterSunrise, int day)
    {
        int now, slice;
        do
        {
            now = w.ctrl.getTime(0);
            // The slice depends on the clock, so sunrise is set relative to the current second
            // just before asking.
            w.ctrl.sunriseTime = now - secondsAfterSunrise;
            w.ctrl.sunsetTime = w.ctrl.sunriseTime + day;
            slice = w.ctrl.getTimeSlice();
        }
        while (w.ctrl.getTime(0) != now);
        return slice;
    }

    [Fact]
    public void ForcedTimeIsDroppedDuringAFadeAndForceRemapOverridesIt()
    {
        Wallpaper w = Scene.Built();
        w.Start();
        // Only one Frame runs after Start here, not Started's full second.
        w.Frame();
        w.Take("Time_3");
        Assert.False(w.ctrl.autoTime);
        w.Run(2);
        // Time_3 cleared autoTime, yet two seconds later the slice is still 9.
        Assert.Equal(9, w.ctrl.curTimeSlice);

        w.ctrl.forceRemap = 5;
        w.Take("Time_3");
        // With forceRemap set, the same message lands on slice 5 at once, and its textures follow
        // within a second.
        Assert.Equal(5, w.ctrl.curTimeSlice);
        w.Run(1);
        Assert.Equal("Textures/center5", w.ctrl.mountainMesh.sharedMaterials[0].GetTexture("_MainTex").name);
    }

    [Fact]
    public void SliceChangesSwapCloudsAndCloudOnOffTogglesThem()
    {
        Wallpaper w = Scene.Started();
        ParticleSystem[] nine = Scene.Particles(w, 9);
        ParticleSystem[] four = Scene.Particles(w, 4);
        Assert.True(nine[0].isPlaying);
        // While locked, only the slice's drifting clouds play; its HomePlay systems stay stopped.
        Assert.False(nine[1].isPlaying);

        w.Take("Time_4");
        Assert.False(nine[0].isPlaying);
        Assert.True(four[0].isPlaying);
        Assert.False(four[1].isPlaying);

        w.Take("Desk");
        w.Run(1);
        w.Take("Time_5");
        ParticleSystem[] five = Scene.Particles(w, 5);
        // After Desk, a new slice starts its HomePlay systems too, and every system of the old
        // slice stops.
        Assert.All(five, p => Assert.True(p.isPlaying));
        Assert.All(four, p => Assert.False(p.isPlaying));
        // Each CloudOnOff toggles every system of the current slice together.
        w.Take("CloudOnOff");
        Assert.All(five, p => Assert.False(p.isPlaying));
        w.Take("CloudOnOff");
        Assert.All(five, p => Assert.True(p.isPlaying));
    }

    [Fact]
    public void SpeedScalesTimeSoAFadeEndsInHalfASecond()
    {
        Wallpaper w = Scene.Started();
        w.Take("Speed_2");
        Assert.Equal(2, Time.timeScale);
        w.Take("Time_3");
        w.Run(0.5f);
        // With timeScale 2, each frame's deltaTime doubles, so the one-second fade is over after
        // 0.5 s of clock.
        Assert.Equal(0, Shader.GetGlobalFloat("_FadeIn"));
        Assert.Equal("Textures/center3", w.ctrl.mountainMesh.sharedMaterials[0].GetTexture("_MainTex").name);
    }
}
