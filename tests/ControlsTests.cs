/*
 * Builds each control from bare GameObjects and components, calls its methods or steps
 * EngineLoop.Frame, and checks the resulting transforms. No scripted session or server is
 * involved, and every test destroys the objects it made at its end.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Controls and animations driven alone: GameObjects, the component, frames.</summary>
public class ControlsTests
{
    [Fact]
    public void EulerLockTurnsParentAndChildInsteadOfMovingThem()
    {
        var parent = new GameObject("lockParent");
        var child = new GameObject("lock");
        child.transform.SetParent(parent.transform);
        child.AddComponent<EulerLock>().SetRotation(new Vector3(0, 100, 0));
        Assert.Equal(Vector3.zero, parent.transform.localPosition);
        Assert.Equal(Vector3.zero, child.transform.localPosition);
        Assert.Equal(45f, parent.transform.localEulerAngles.y, 2);
        UnityEngine.Object.Destroy(parent);
    }

    [Fact]
    public void MoveAndScaleSnapsToTheNearestSlot()
    {
        var frame = new GameObject("moveFrame").AddComponent<BaseFrame>();
        var grid = new GameObject("grid");
        grid.transform.SetParent(frame.transform);
        for (int i = 0; i < 3; i++)
        {
            var item = new GameObject("item" + i);
            item.transform.SetParent(grid.transform);
            // Items sit 440 apart, at x 0, 440 and 880.
            item.transform.localPosition = new Vector3(440 * i, 0, 0);
        }
        var move = frame.gameObject.AddComponent<MoveAndScale>();
        move.parent = frame;
        move.grid = grid;
        move.Init();
        grid.transform.localPosition = new Vector3(-500, 0, 0); // 60 past slot 1, 380 short of slot 2
        // Slot i is shown with the grid at -440 times i; EndDrag must pick the nearer slot, index
        // 1.
        move.EndDrag();
        Assert.Equal(1, move.GetIdx());
        UnityEngine.Object.Destroy(frame.gameObject);
    }

    [Fact]
    public void VerticalScrollViewSpringsBackToTheEdgeItWasPulledPast()
    {
        var view = new GameObject("zscroll").AddComponent<ZScrollView>();
        view.grid = new GameObject("zgrid");
        view.Init(0, -500, 0, -20, 1000); // start edge y 0, end edge y 520
        view.grid.transform.localPosition = new Vector3(0, -50, 0);
        // Thirty 0.02 s frames (0.6 s) must leave the grid exactly on the edge, since the checks
        // use exact equality.
        for (int i = 0; i < 30; i++) EngineLoop.Frame(0.02f);
        // -50 lies past the start edge 0, and 600 lies past the end edge 520; each must spring
        // back to the edge it crossed.
        Assert.Equal(0f, view.grid.transform.localPosition.y);
        view.grid.transform.localPosition = new Vector3(0, 600, 0);
        for (int i = 0; i < 30; i++) EngineLoop.Frame(0.02f);
        Assert.Equal(520f, view.grid.transform.localPosition.y);
        UnityEngine.Object.Destroy(view.grid);
        UnityEngine.Object.Destroy(view.gameObject);
    }

    [Fact]
    public void ForcedStepTowardALockedSideEndsWithoutAnotherStep()
    {
        var scroll = new GameObject("unlimit").AddComponent<ScrollUnlimit>();
        scroll.offset = new GameObject("unlimitOffset");
        scroll.listeners = new GameObject[0];
        scroll.CannotDragForward = CannotDegDrag.Left;
        int ends = 0;
        scroll.delta = 2; // as Tween(1, 0) sets it, toward the locked first page
        scroll.MoveEnd = () => ends++;
        // With the forward side locked, the forced MouseUp must neither call MoveEnd nor move
        // offsetCount from 0.
        scroll.MouseUp(true);
        Assert.Equal(0, ends);
        Assert.Equal(0, scroll.offsetCount);
        UnityEngine.Object.Destroy(scroll.offset);
        UnityEngine.Object.Destroy(scroll.gameObject);
    }

    [Fact]
    public void SliderHandleFollowsAVerticalDirection()
    {
        var go = new GameObject("zslider");
        go.AddComponent<UIEventListener>();
        var slider = go.AddComponent<ZSlider>();
        slider.fill = new GameObject("fill").AddComponent<Image>();
        slider.handle = new GameObject("handle").AddComponent<Image>().GetComponent<RectTransform>();
        slider.direction = Slider.Direction.BottomToTop;
        // For BottomToTop, the value 0.3 goes into both y anchors of the handle, so the handle
        // slides vertically while its x anchors stay 0.
        slider.SetValue(0.3f);
        Assert.Equal(0.3f, slider.handle.anchorMin.y, 3);
        Assert.Equal(0.3f, slider.handle.anchorMax.y, 3);
        Assert.Equal(0f, slider.handle.anchorMin.x);
        UnityEngine.Object.Destroy(slider.fill.gameObject);
        UnityEngine.Object.Destroy(slider.handle.gameObject);
        UnityEngine.Object.Destroy(go);
    }

    [Fact]
    public void SpinnerTurnsOnceADuringWhateverTheFrameRate()
    {
        var spinner = new GameObject("spinner").AddComponent<CircleAnimation>();
        // A single 0.25 s frame must turn the spinner to z 270 within 0.1, so the angle follows
        // elapsed time, not the number of frames.
        EngineLoop.Frame(0.25f);
        Assert.Equal(270f, spinner.transform.localEulerAngles.z, 1);
        UnityEngine.Object.Destroy(spinner.gameObject);
    }
}
