/*
 * Checks the started wallpaper's canvas: how the ButtonClic message toggles children, and the FPS
 * readout after frames run.
 */
using UnityEngine;
using Xunit;

public class UiTests
{
    [Fact]
    public void ButtonClicFlipsAllButTheFirstTwoChildren()
    {
        Wallpaper w = Scene.Started();
        Transform canvas = w.canvas.transform;
        canvas.GetChild(3).gameObject.SetActive(false);
        // Child 3 starts hidden, and each click flips only children 2 and 3, so the second click
        // restores the starting state.
        bool[][] expected = { new[] { true, true, false, true }, new[] { true, true, true, false } };
        for (int click = 0; click < 2; click++)
        {
            w.canvas.SendMessage("ButtonClic");
            for (int i = 0; i < canvas.childCount; i++)
                Assert.Equal(expected[click][i], canvas.GetChild(i).gameObject.activeSelf);
        }
    }

    [Fact]
    public void ShowFPSCountsRenderedFrames()
    {
        Wallpaper w = Scene.Started();
        w.Run(2);
        Assert.Equal("FPS:40 INTER:3", w.fpsText.text);
    }
}
