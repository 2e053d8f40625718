using Xunit;

public class StartTests
{
    [Fact]
    public void StartsWithoutServerShowsScreensTipsAndQuitsOnSecondBack()
    {
        var run = PlayerRun.Run(@"
wait 2
show TitleFrame
show HomeFrame
show TipsFrame
net off
wait 1.5
click Find
wait 0.5
show FindFrame
click IMAX
wait 0.5
show IMAXFrame
click Mine
wait 0.5
show MineListFrame
key Escape
wait 0.2
show MineListFrame
key Escape
show TipsFrame
key Escape
wait 1
show TitleFrame");
        Assert.Contains("TitleFrame(Clone) [TitleFrame", run.Output);
        Assert.Contains("\"VR视频\"", run.Output);
        Assert.Contains("HomeFrame(Clone) [HomeFrame", run.Output);
        Assert.Contains("网络连接异常,请联系客服", run.Output);
        Assert.Contains("FindFrame(Clone) [Find", run.Output);
        Assert.Contains("IMAXFrame(Clone) [IMAXFrame", run.Output);
        Assert.Contains("MineListFrame(Clone) [MineListFrame", run.Output);
        // Back closes Mine, then asks for a second press, which quits.
        Assert.Equal(1, run.Output.Split("MineListFrame(Clone) [MineListFrame").Length - 1);
        Assert.Contains("再按一次退出应用", run.Output);
        // With Wi-Fi off no retry replaces the tip; the second Back ends the process before the last show.
        Assert.Equal(1, run.Output.Split("TitleFrame(Clone) [TitleFrame").Length - 1);
    }
}
