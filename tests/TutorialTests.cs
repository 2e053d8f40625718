/*
 * Checks the tutorials shown on first use. The home, detail and VR orientation tutorials are
 * driven through player processes whose PlayerPrefs.json is read back from a shared data
 * directory. The pay tutorial is paged by drags and dots. The orientation end event is checked by
 * stepping RotationAnimationFrame directly. The two runs in the first test share one directory, so
 * what the first run saves decides what the second run shows.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// PlayerRun passes dir to the player as PERSISTENT_DATA_PATH, which is where the saved prefs
    /// are read from.
    /// </summary>
    static string Prefs(string dir) => File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"));

    [Fact]
    public void FirstRunTutorialsShowOncePerKey()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // The same directory is passed to both runs, so the second run starts with the first run's
        // saved prefs.
        var dir = Directory.CreateTempSubdirectory("player").FullName;
        var first = PlayerRun.Run(@"
wait 3
show FirstTeachFrame
click FirstTeachFrame/btnClose
wait 0.5
show FirstTeachFrame
click HomeFrame/scrollViewNodes1/prefab2/btnTex
wait 1.5
show FirstTeachFrame
key Escape
wait 0.5
show FirstTeachFrame", server, dir);
        // On first start the home tutorial is open with its close button.
        Assert.Contains("FirstTeachFrame(Clone) [FirstTeachFrame, Canvas, CanvasTweenAlpha]\n  TeachHome\n  btnClose", first.Output);
        Assert.Contains("  TeachDetail\n  btnClose", first.Output);
        // Once after the tap, once after Back closed the detail, whose Close dismissed it.
        Assert.Equal(2, first.Output.Split("no such object: FirstTeachFrame").Length - 1);
        // Closing the home tutorial saved its key; the detail tutorial was left by Back, so its
        // key was not saved.
        Assert.Contains("TeachHome", Prefs(dir));
        Assert.DoesNotContain("TeachDetail", Prefs(dir));

        var second = PlayerRun.Run(@"
wait 3
show FirstTeachFrame
click HomeFrame/scrollViewNodes1/prefab2/btnTex
wait 1.5
show FirstTeachFrame
click FirstTeachFrame/btnClose
wait 0.5
show FirstTeachFrame", server, dir);
        // Its saved key keeps the home tutorial from showing again.
        Assert.DoesNotContain("TeachHome\n", second.Output);
        Assert.Contains("  TeachDetail\n  btnClose", second.Output);
        Assert.Equal(2, second.Output.Split("no such object: FirstTeachFrame").Length - 1);
        // This time Close dismissed the detail tutorial, so its key is saved now.
        Assert.Contains("TeachDetail", Prefs(dir));
    }

    [Fact]
    public void PayTutorialPagesWithDragAndDotsAndCloses()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        // A 2-second trial ends within the script's 5-second wait, so the tutorial button is
        // already shown.
        server.Catalogue.Play("V102")["freeTime"] = 2;
        var run = PlayerRun.Run(@"
wait 3
click HomeFrame/scrollViewNodes0/prefab/btnTex
wait 5
show DetailVideoFrame_Tips/btnTeach
click DetailVideoFrame_Tips/btnTeach
wait 0.5
show TeachPayFrame/toggles0
drag TeachPayFrame/scroll/listeners0 -600 0
wait 0.5
show TeachPayFrame/toggles1
click TeachPayFrame/scroll/listeners1
wait 0.5
show TeachPayFrame/toggles1
drag TeachPayFrame/scroll/listeners1 -600 0
wait 0.5
show TeachPayFrame/toggles2
drag TeachPayFrame/scroll/listeners2 600 0
wait 0.5
show TeachPayFrame/toggles1
click TeachPayFrame/btnClose
wait 0.5
show TeachPayFrame", server);
        Assert.Contains("btnTeach [Text, UIEventListener] \"开通教程\"", run.Output);
        // The dot of the page shown is the one whose foreground is visible; a tap after a drag pages nothing.
        Assert.Contains("toggles0 [ZToggle]\n  fg [Image]\ntoggles1 [ZToggle]\n  fg [Image]\ntoggles1 [ZToggle]\n  fg [Image]\ntoggles2 [ZToggle]\n  fg [Image]\ntoggles1 [ZToggle]\n  fg [Image]\n", run.Output);
        Assert.Contains("no such object: TeachPayFrame", run.Output);
    }

    [Fact]
    public void OrientationTutorialShowsUntilTheDeviceTurnsAndNeverAgain()
    {
        using var _ = new Stopper(PlayerRun.StartServer(), out var server);
        var dir = Directory.CreateTempSubdirectory("player").FullName;
        var run = PlayerRun.Run(@"
wait 3
click HomeFrame/scrollViewNodes1/prefab2/btnTex
wait 2
click DetailVideoFrame/btnEyeMode
wait 1.5
show RotationAnimationFrame/rotate
tilt -1 0 0
wait 0.5
show RotationAnimationFrame/rotate
key Escape
wait 1
click DetailVideoFrame/btnEyeMode
wait 1
show RotationAnimationFrame/rotate", server, dir);
        // The rotate object is printed only before the tilt, once.
        Assert.Single(run.Output.Split('\n'), l => l == "rotate");
        // It is absent after the tilt and again after eye mode is reopened.
        Assert.Equal(2, run.Output.Split("no such object: RotationAnimationFrame/rotate").Length - 1);
        // Turning the phone saves the VR key, which keeps the tutorial from showing a second time.
        Assert.Contains("TeachVR", Prefs(dir));
    }

    [Fact]
    public void OrientationEndFiresOnceWhenTurnedToLandscape()
    {
        var frame = new GameObject("RotationAnimationFrame").AddComponent<RotationAnimationFrame>();
        frame.rotate = new GameObject("rotate");
        int ended = 0;
        frame.OrentationRotateEnd = () => ended++;
        // With no delay, the end fires as soon as the gravity shows landscape.
        frame.orentationTime = 0;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        // Gravity straight down is upright, so the two frames below must not fire the end.
        Input.gyro.gravity = new Vector3(0, -1, 0);
        EngineLoop.Frame(0.1f);
        EngineLoop.Frame(0.1f);
        Assert.Equal(0, ended);
        Input.gyro.gravity = new Vector3(-1, 0, 0);
        // Four frames with sideways gravity fire the end once, not once per frame.
        for (int i = 0; i < 4; i++) EngineLoop.Frame(0.1f);
        Assert.Equal(1, ended);
        UnityEngine.Object.Destroy(frame.gameObject);
        // Screen and gyro values are static, so they are restored for other tests.
        Input.gyro.gravity = new Vector3(0, -1, 0);
        Screen.orientation = ScreenOrientation.Portrait;
    }
}
