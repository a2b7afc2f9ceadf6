/*
 * Checks how screen-space messages move the scene: an AOD offset sets the mountain's height and
 * Lock freezes it, the height settles within one frame, SysRes and ResScale rescale offsets and
 * the screen, a desk swipe eases the mountain's yaw, and a drag turns the camera within maxRot.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class MotionTests
{
    [Fact]
    public void AODOffsetRaisesTheMountainToTheRayHeight()
    {
        Wallpaper w = Scene.Started();
        w.Take("AODOffset_0_1170");
        Assert.Equal(w.ctrl.startRate, OnDemandRendering.renderFrameInterval);
        Assert.Equal(0, w.anim.speed);
        w.Frame();
        // The centre's ray runs level to z = 0 at the camera's height 2; |lookAt| is 2.
        float centre = Scene.Height(w);
        Assert.Equal(2 + 2 - 0.16314f, centre, 4);
        w.Take("AODOffset_0_600");
        // Each height is read after a single Frame, which HeightEasingNeverOvershoots shows is
        // already the settled value.
        w.Frame();
        Assert.True(Scene.Height(w) > centre + 0.5f);

        w.Take("Lock");
        float kept = Scene.Height(w);
        // After Lock the offset is still taken, but a further second of frames leaves the height
        // where it was.
        w.Take("AODOffset_0_1800");
        w.Run(1);
        Assert.Equal(kept, Scene.Height(w));
    }

    [Fact]
    public void HeightEasingNeverOvershoots()
    {
        Wallpaper w = Scene.Started();
        w.Take("AODOffset_0_600");
        w.Frame();
        float high = Scene.Height(w);
        w.Run(1);
        Assert.Equal(high, Scene.Height(w));
        w.Take("AODOffset_0_1800");
        w.Frame();
        float low = Scene.Height(w);
        w.Run(1);
        Assert.Equal(low, Scene.Height(w));
        Assert.True(low < high);
    }

    [Fact]
    public void ResolutionScalesTheScreenAndSystemResRescalesOffsets()
    {
        Wallpaper w = Scene.Started();
        w.Take("AODOffset_0_1200");
        w.Frame();
        float before = Scene.Height(w);
        // Moving the mountain away first keeps the later equality from holding trivially.
        w.Take("AODOffset_0_300");
        w.Frame();
        // Offsets now arrive in 540 x 1170 space against a 1080 x 2340 screen, so each is doubled:
        // 600 lands where 1200 did before.
        w.Take("SysRes_540_1170");
        Assert.Equal(1080, Screen.width);
        Assert.Equal(2340, Screen.height);
        w.Take("AODOffset_0_600");
        w.Frame();
        Assert.Equal(before, Scene.Height(w), 4);

        w.Take("ResScale_0.5");
        Assert.Equal(540, Screen.width);
        Assert.Equal(1170, Screen.height);
        // The host writes the scale with a point, whatever the phone's locale.
        Scene.InCommaLocale(() => w.Take("ResScale_0.25"));
        // In the comma locale the point is the group separator, so 0.25 read with that culture
        // would be 25; a width of 270 (1080 x 0.25) shows the scale is read independently of the
        // current culture.
        Assert.Equal(270, Screen.width);
    }

    [Fact]
    public void DeskSwipeEasesTheMountainYaw()
    {
        Wallpaper w = Scene.Started();
        w.Take("Offset_50");
        w.Run(1);
        Assert.InRange(w.ctrl.mountain.localEulerAngles.y, 1, 4.5f);
        w.Run(2);
        // Three seconds in, the yaw is still easing; by five it has stopped.
        Assert.True(w.ctrl.DeskChanging());
        w.Run(2);
        Assert.False(w.ctrl.DeskChanging());
        // maxYaw 10 x 0.5, with rotValue 1.
        Assert.Equal(5, w.ctrl.mountain.localEulerAngles.y, 1);
        Scene.InCommaLocale(() => w.Take("Offset_25.5"));
        w.Run(5);
        // 25.5 percent of maxYaw 10 with rotValue 1 is 2.55 degrees, so the point is still read as
        // a decimal point in the comma locale.
        Assert.InRange(w.ctrl.mountain.localEulerAngles.y, 2.55f, 2.6f);
    }

    [Fact]
    public void DragTurnsTheCameraWithinUpdateThenLateUpdateFacesLookAt()
    {
        Wallpaper w = Scene.Started();
        Transform cam = w.camera.transform;
        // Pressing at the screen's centre gives the drag its start; the first Update only records
        // it.
        Input.mousePosition = new Vector3(540, 1170, 0);
        Input.mouseButtons[0] = true;
        w.camera.SendMessage("Update");
        Input.mousePosition.x += 200;
        w.camera.SendMessage("Update");
        // Moving 200 pixels right turned the camera 2 degrees.
        Assert.Equal(2, cam.localEulerAngles.y, 3);
        Input.mousePosition.x += 2000;
        w.camera.SendMessage("Update");
        // A further 2000 pixels would pass the limit, so yaw is clamped to maxRot.x.
        Assert.Equal(w.ctrl.maxRot.x, cam.localEulerAngles.y, 3);
        Input.mousePosition.x -= 4000;
        w.camera.SendMessage("Update");
        // Dragging far left clamps to -maxRot.x, which Transform wraps into 0..360 as 360 -
        // maxRot.x.
        Assert.Equal(360 - w.ctrl.maxRot.x, cam.localEulerAngles.y, 3);
        w.camera.SendMessage("LateUpdate");
        Assert.Equal(0, cam.forward.x, 4);
        // Input is static and shared with later tests, so the button is released.
        Input.mouseButtons[0] = false;
    }
}
