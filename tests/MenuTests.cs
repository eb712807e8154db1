using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PlayStartsTheCentredLevelThroughTheLoadingPanel()
    {
        Play.Open("Menu");
        Play.Do("tap ButtonLevels", "wait 0.1", "tap 1");

        Assert.True(Play.Active("PanelLoading"));
        Play.Do("wait 0.1");
        Assert.Equal("1", Application.loadedLevelName);
        Assert.NotNull(Object.FindObjectOfType<PlayerController>());
    }
}
