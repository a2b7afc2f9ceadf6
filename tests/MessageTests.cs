/*
 * Checks how the wallpaper parses host messages: a name that only ends in a known one is ignored,
 * a malformed number throws FormatException and leaves the state as it was, and BindClass sends
 * InitFinish through the Android stub's printed call.
 */
using System;
using System.IO;
using Xunit;

public class MessageTests
{
    [Fact]
    public void LongerNamesAreNotTakenForShorterOnesAndIgnoredOnesChangeNothing()
    {
        Wallpaper w = Scene.Started();
        string state = w.State();
        // LandTime_3 and LandOffset_50 end in the known names Time_3 and Offset_50, so taking
        // either as the shorter one would show up in State, autoTime or tgtRot.
        foreach (string op in new[] { "ZoomIn", "ZoomOut", "LoadAll", "LandTime_3", "LandOffset_50" })
            w.Take(op);
        Assert.Equal(state, w.State());
        Assert.True(w.ctrl.autoTime);
        Assert.Equal(0, w.ctrl.tgtRot);

        // An AOD offset moves the mountain's height, not the swipe target, so tgtRot must stay 0.
        w.Take("AODOffset_0_600");
        Assert.Equal(0, w.ctrl.tgtRot);
        w.Take("SunTime_100_200");
        Assert.True(w.ctrl.autoTime);
        Assert.Equal(100, w.ctrl.sunriseTime);
    }

    [Fact]
    public void AMalformedNumberThrowsAndLeavesTheState()
    {
        Wallpaper w = Scene.Started();
        string state = w.State();
        Assert.Throws<FormatException>(() => w.Take("Offset_x"));
        Assert.Throws<FormatException>(() => w.Take("Refresh_"));
        Assert.Equal(state, w.State());
        Assert.Equal(0, w.ctrl.tgtRot);
    }

    [Fact]
    public void BindClassTellsTheBoundClassThatInitHasFinished()
    {
        Wallpaper w = Scene.Started();
        TextWriter console = Console.Out;
        StringWriter sent = new StringWriter();
        // The Android stub prints each Java call to standard output, so capturing Console.Out is
        // how the test sees what was sent; finally restores it even if Take throws.
        Console.SetOut(sent);
        try
        {
            w.ctrl.SendMsgToOS("Unbound");
            Assert.Equal("", sent.ToString());
            w.Take("BindClass_com.example.Wallpaper");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("com.example.Wallpaper", w.ctrl.javaClass);
        Assert.Equal("com.example.Wallpaper.mCurrentWallpaper.OnUnityMessage(InitFinish)" + Environment.NewLine, sent.ToString());
    }
}
