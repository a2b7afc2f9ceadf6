/*
 * Checks the render interval: each refresh rate sets the target frame rate and the interval used
 * after a swipe, transitions render at startRate, and an idle scene falls back to interval 3.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class RenderRateTests
{
    [Fact]
    public void RefreshRateSetsTheSwipeInterval()
    {
        Wallpaper w = Scene.Started();
        int[] rates = { 90, 120, 60 };
        int[] intervals = { 2, 3, 1 };
        // Swipes alternate between 100 and 0 so that each one is a change.
        string[] swipes = { "Offset_100", "Offset_0", "Offset_100" };
        for (int i = 0; i < rates.Length; i++)
        {
            w.Take("Refresh_" + rates[i]);
            Assert.Equal(rates[i], Application.targetFrameRate);
            w.Take(swipes[i]);
            w.Frame();
            Assert.Equal(intervals[i], OnDemandRendering.renderFrameInterval);
        }
    }

    [Fact]
    public void TransitionsRenderAtStartRateAndIdleDropsToEveryThirdAbove60()
    {
        Wallpaper w = Scene.Started();
        Assert.Equal(3, OnDemandRendering.renderFrameInterval);
        w.Take("Offset_100");
        w.Take("Lock");
        w.Frame();
        Assert.Equal(w.ctrl.startRate, OnDemandRendering.renderFrameInterval);

        w.Take("Offset_0");
        w.Run(10);
        Assert.Equal(3, OnDemandRendering.renderFrameInterval);
        // At 60 Hz, a Desk transition still renders at startRate, not at an idle interval.
        w.Take("Refresh_60");
        w.Take("Desk");
        w.Run(2);
        Assert.Equal(w.ctrl.startRate, OnDemandRendering.renderFrameInterval);
    }
}
