/*
 * Exercises the ad manager, back-key stack, sprite switcher and start-tile remover in the engine
 * host, pressing keys and running frames to move time on. AdRequest.NoFill makes ad loads fail;
 * callback order, console output and AudioListener.volume show what an ad did.
 */
using System.Collections.Generic;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    [Fact]
    public void VideoAdRewardsThenLoadsTheNext()
    {
        var ads = AdMobManager.GetSharedInstance();
        var calls = new List<string>();
        // Starts away from 1 so the test can see the ad leave the listener volume at 1 when it
        // ends.
        AudioListener.volume = 0.3f;

        ads.ShowVideoAd(() => calls.Add("finish"), () => calls.Add("close"), () => calls.Add("failed"));
        Host.RunUntilIdle(2);

        Assert.Equal(new[] { "close", "finish" }, calls);
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
        Assert.Equal(1f, AudioListener.volume);

        AudioManager.GetSharedInstance().SetSfxMute(true);
        ads.ShowVideoAd(() => { }, () => { }, () => { });
        Host.RunUntilIdle(2);
        // Read before unmuting so the assert sees the post-ad value, while the unmute still runs
        // ahead of it and later tests aren't left muted if it fails.
        float mutedVolume = AudioListener.volume;
        AudioManager.GetSharedInstance().SetSfxMute(false);
        Assert.Equal(0f, mutedVolume);
    }

    [Fact]
    public void VideoAdWithNoFillFailsAndAsksForAnother()
    {
        var ads = AdMobManager.GetSharedInstance();
        var calls = new List<string>();
        AdRequest.NoFill = true;
        ads.ShowVideoAd(() => { }, () => { }, () => { });
        Host.RunUntilIdle(2);
        AdRequest.NoFill = false;

        // With NoFill cleared, this call is expected to report failed at once, with no frames run,
        // and a loaded ad to be ready after.
        ads.ShowVideoAd(() => calls.Add("finish"), () => calls.Add("close"), () => calls.Add("failed"));

        Assert.Equal(new[] { "failed" }, calls);
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
    }

    [Fact]
    public void InterstitialIsRecreatedAfterItCloses()
    {
        var ads = AdMobManager.GetSharedInstance();
        var output = new StringWriter();
        System.Console.SetOut(output);

        ads.SetOnInterstitialAd();
        ads.SetOnInterstitialAd();
        int shownAtOnce = output.ToString().Split("Interstitial open").Length - 1;
        Host.RunUntilIdle(3);
        ads.SetOnInterstitialAd();
        // Of the three later calls only two are expected to open an ad, one of them finding none
        // after the load made under NoFill.
        AdRequest.NoFill = true;
        Host.RunUntilIdle(3);
        AdRequest.NoFill = false;
        ads.SetOnInterstitialAd();
        Host.RunUntilIdle(3);
        ads.SetOnInterstitialAd();
        Host.RunUntilIdle(3);
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });

        Assert.Equal(1, shownAtOnce);
        Assert.Equal(3, output.ToString().Split("Interstitial open").Length - 1);
    }

    [Fact]
    public void BackKeyRunsTheLastHandlerAndKeepsTheBottomOne()
    {
        var back = new GameObject("back").AddComponent<AndroidBackButtonManager>();
        var calls = new List<string>();
        AndroidBackButtonManager.VoidCallback first = () => calls.Add("first"), second = () => calls.Add("second"), third = () => calls.Add("third");
        back.SetBackButtonEvent(first);
        back.SetBackButtonEvent(second);
        back.SetBackButtonEvent(third);
        // Handlers form a stack: removing third leaves second on top, and the bottom handler first
        // stays for every later press until the stack is cleared.
        back.RemoveBackButtonEvent(third);

        for (int i = 0; i < 3; i++)
        {
            Host.PressKey(KeyCode.Escape);
            Host.RunFrame();
        }
        // While disabled, and after clearing, Escape is expected to call nothing.
        back._isEnabled = false;
        Host.PressKey(KeyCode.Escape);
        Host.RunFrame();
        back._isEnabled = true;
        back.ClearBackButtonEvent();
        Host.PressKey(KeyCode.Escape);
        Host.RunFrame();
        Object.Destroy(back.gameObject);

        Assert.Same(back, AndroidBackButtonManager._sharedInstance);
        Assert.Equal(new[] { "second", "first", "first" }, calls);
    }

    [Fact]
    public void SpriteChangeShowsTheSpriteAndTakesItsSizeWhenAsked()
    {
        var gameObject = new GameObject("image");
        var image = gameObject.AddComponent<Image>();
        var controller = gameObject.AddComponent<SpriteChangeController>();
        controller._sprite = new[] { new Sprite { size = new Vector2(10, 20) }, new Sprite { size = new Vector2(30, 40) } };

        // Only the call passing true takes the sprite's size, so the image keeps 30 by 40 while
        // showing sprite 0.
        controller.SetSprite(1, true);
        controller.SetSprite(0, false);

        Assert.Same(controller._sprite[0], image.sprite);
        Assert.Equal((30f, 40f), (image.size.x, image.size.y));
    }

    [Fact]
    public void StartTileIsDestroyedOncePlayerIsFiftyPast()
    {
        var player = new GameObject("player").AddComponent<PlayerController>();
        var tile = new GameObject("tile").AddComponent<StartTileDestroyer>();
        tile.transform.position = new Vector3(0, 0, 10);
        // The player is exactly 50 past the tile, which is expected not to remove it; 60.5 puts it
        // past 50 and the tile is destroyed.
        player.transform.position = new Vector3(0, 0, 60);

        Assert.False(Host.RunUntilIdle(1.5f));
        Assert.True(tile != null);
        player.transform.position = new Vector3(0, 0, 60.5f);
        Assert.True(Host.RunUntilIdle(1.5f));
        Assert.True(tile == null);
        Object.Destroy(player.gameObject);
    }
}
