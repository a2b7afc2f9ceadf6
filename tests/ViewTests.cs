/*
 * Drives a started wallpaper with view messages and checks the controller state, the animator's
 * layer-0 state and time, particle playback and the reported scene height.
 */
using UnityEngine;
using Xunit;

public class ViewTests
{
    static AnimatorStateInfo Current(Wallpaper w)
    {
        return w.anim.GetCurrentAnimatorStateInfo(0);
    }

    [Fact]
    public void MessagesSwitchViewsThroughTransitions()
    {
        Wallpaper w = Scene.Started();
        // Going by the asserts below, this system plays once the home view is entered and stops on
        // the switch to AOD.
        ParticleSystem homePlay = Scene.Particles(w, 9)[1];

        w.Take("Lock");
        Assert.Equal(CameraCtrl.State.LOCK, w.ctrl.curState);
        Assert.True(Current(w).IsName("aod2lock"));
        w.Run(1);
        w.Take("Desk");
        Assert.Equal(CameraCtrl.State.HOME, w.ctrl.curState);
        Assert.True(Current(w).IsName("lock2home"));
        Assert.True(homePlay.isPlaying);
        w.Run(1);
        w.Take("AOD");
        Assert.Equal(CameraCtrl.State.AOD, w.ctrl.curState);
        Assert.True(Current(w).IsName("home2aod"));
        Assert.False(homePlay.isPlaying);

        // MsgIn and MsgOut both leave the controller in LOCK, here entered from AOD.
        w.Take("MsgIn");
        Assert.Equal(CameraCtrl.State.LOCK, w.ctrl.curState);
        w.Take("AOD");
        w.Take("MsgOut");
        Assert.Equal(CameraCtrl.State.LOCK, w.ctrl.curState);
        w.Run(1);
        // Sending Lock while already in aod2lock keeps that state running, so its normalized time
        // stays unchanged.
        float played = Current(w).normalizedTime;
        w.Take("Lock");
        Assert.True(Current(w).IsName("aod2lock"));
        Assert.Equal(played, Current(w).normalizedTime);
    }

    [Fact]
    public void ForcedJumpsGoStraightToTheView()
    {
        Wallpaper w = Scene.Started();
        w.Take("ForceLand");
        Assert.True(Current(w).IsName("home"));
        w.Take("ForceLock");
        Assert.True(Current(w).IsName("lock"));
        w.Take("ForceAOD_0");
        Assert.True(Current(w).IsName("aod"));
        Assert.Equal(CameraCtrl.State.AOD, w.ctrl.curState);
        w.Run(0.5f);
        // The height at 0.5 s must be at least 0.1, and at least 0.1 below the height one second
        // later.
        float rising = Scene.Height(w);
        w.Run(1);
        Assert.InRange(rising, 0.1f, Scene.Height(w) - 0.1f);
        Assert.True(Scene.Height(w) < 8);
    }

    [Fact]
    public void ATransitionCutShortStartsTheNextAtTheEasedRemainder()
    {
        Wallpaper w = Scene.Started();
        w.Take("Lock");
        w.Run(0.25f);
        // Reaching half of aod2lock after 0.25 s means that transition lasts 0.5 s.
        Assert.Equal(0.5f, Current(w).normalizedTime, 3);
        w.Take("AOD");
        // Half left: quartIn(0.5) * 2 = 0.125 s into lock2aod, a state 0.5 s long.
        Assert.True(Current(w).IsName("lock2aod"));
        Assert.Equal(0.25f, Current(w).normalizedTime, 3);
        w.Run(1);
        w.Take("Desk");
        // After a full second lock2aod has finished, so Desk starts its transition from zero.
        Assert.Equal(0, Current(w).normalizedTime);
    }
}
