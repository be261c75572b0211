using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    // The splash fades to grey and back to black, then the loading overlay shows and the menu loads.
    [Fact]
    public void SplashFadesThenLoadsTheMenu()
    {
        var host = new Host();
        bool grey = false, loading = false;
        for (int frame = 0; frame < 12 * 60 && host.Current.Level == 0; frame++)
        {
            host.Frames(1);
            Host.Item splash = host.Item("Splash");
            if (splash == null) break;
            grey |= !splash.Detail.Contains("RGBA");
            if (host.Shows("LoadingScreen") && !loading)
            {
                loading = true;
                Assert.True(grey);
                Assert.Contains("RGBA(0.000, 0.000, 0.000, 1.000)", splash.Detail);
            }
        }
        Assert.True(loading);
        Assert.Equal(1, host.Current.Level);
    }

    // Start toggles the game modes; popups open, freeze the buttons and close; links; resize.
    [Fact]
    public void MainMenuButtonsPopupsLinksAndResize()
    {
        Host host = Play.Menu().Do("click Start");
        Assert.True(host.Shows("Multiplayer"));
        Assert.False(host.Do("click Start").Shows("Multiplayer"));

        host.Do("click Credits");
        Assert.True(host.Shows("CreditsWindow"));
        Assert.Equal("Normal", host.Item("Credits").Detail);
        Assert.False(host.Do("click CreditsBack").Shows("CreditsWindow"));
        host.Do("click Options");
        Assert.True(host.Shows("OptionsWindow"));
        Assert.Equal("Normal", host.Item("Options").Detail);
        Assert.False(host.Do("click OptionsBack").Shows("OptionsWindow"));
        Assert.Equal("Hover", host.Do("click Start").Item("Start").Detail);

        host.Do("click FB", "click TW", "click Web");
        Assert.Equal(3, host.Lines.Count(l => l.Contains("OpenURL http")));

        host.Do("screen 1280 960");
        Assert.Equal(new Rect(100, 106, 400, 90), host.Get<GUITexture>("Start").pixelInset);
        Assert.Equal(new Rect(-580, -212, 400, 90), host.Get<GUITexture>("Tutorial").pixelInset);
    }

    // The map list shows in place of the main column, Escape steps back, map 2 loads SinglePlayer.
    [Fact]
    public void MapListLoadsTheChosenMap()
    {
        Host host = Play.Menu().Do("click Start", "click Singleplayer");
        Assert.True(host.Shows("Map1") && host.Shows("Map3"));
        Assert.False(host.Shows("Start"));
        host.Do("key Escape");
        Assert.False(host.Shows("Map1"));
        Assert.True(host.Shows("Start"));
        host.Do("click Singleplayer", "click Map2");
        Assert.Equal(3, host.Current.Level);
    }

    // Escape closes an open popup first, then steps the view back from 2 to 1 to 0, then quits.
    [Fact]
    public void EscapeClosesPopupThenStepsBackThenQuits()
    {
        Host host = Play.Menu().Do("click Start", "click Singleplayer", "key Escape", "click Credits", "key Escape");
        Assert.False(host.Shows("CreditsWindow"));
        Assert.True(host.Shows("Multiplayer") && host.Shows("Start"));
        host.Do("key Escape");
        Assert.False(host.Shows("Multiplayer"));
        Assert.True(host.Current.Running);
        host.Do("key Escape");
        Assert.False(host.Current.Running);
        Assert.Equal(1, host.Current.Level);
    }
}
