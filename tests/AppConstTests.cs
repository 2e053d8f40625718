/*
 * Checks AppConst.Delay three ways: a callback after a frame count, one after a time in seconds,
 * and one stopped by its Parameter, with EngineLoop.Frame stepping time by hand. The assembly
 * attribute runs every test in sequence, because the tests share statics such as AppConst.Ins.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppConstTests
{
    /// <summary>The AppConst object as the scene holds it; Start (the app's start-up) is kept out.</summary>
    static AppConst Const()
    {
        if (AppConst.Ins == null)
        {
            var go = new GameObject("ConstObj");
            go.AddComponent<AppConst>().enabled = false;
        }
        return AppConst.Ins;
    }

    [Fact]
    public void DelayRunsAfterFramesOrSecondsUnlessCancelled()
    {
        Const();
        int frames = 0, seconds = 0, cancelled = 0;
        var cancel = new Parameter(true);
        AppConst.Delay(() => frames++, 3);
        AppConst.Delay(() => seconds++, 0.5f);
        AppConst.Delay(() => cancelled++, 2, cancel);
        // Clearing the flag after the call still cancels that callback.
        cancel.value = false;

        EngineLoop.Frame(0.1f);
        EngineLoop.Frame(0.1f);
        Assert.Equal(0, frames);
        EngineLoop.Frame(0.1f);
        Assert.Equal(1, frames);
        Assert.Equal(0, seconds);
        // Six 0.1 s frames total 0.6 s, past the 0.5 s wait, whereas 0.3 s was not; the frame
        // callback stays at one run.
        EngineLoop.Frame(0.1f);
        EngineLoop.Frame(0.1f);
        EngineLoop.Frame(0.1f);
        Assert.Equal(1, seconds);
        Assert.Equal(1, frames);
        Assert.Equal(0, cancelled);
    }
}
