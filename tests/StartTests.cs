/*
 * Checks that Start applies startRate and resScale to the frame rate, render interval and screen;
 * the assembly attribute runs tests one at a time, since they share static engine state.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void StartSetsRateIntervalAndScaledScreen()
    {
        Wallpaper w = Wallpaper.Build();
        w.ctrl.startRate = 2;
        w.ctrl.resScale = 0.5f;
        w.Start();
        Assert.Equal(120, Application.targetFrameRate);
        Assert.Equal(2, OnDemandRendering.renderFrameInterval);
        Assert.Equal(540, Screen.width);
        Assert.Equal(1170, Screen.height);
    }
}
