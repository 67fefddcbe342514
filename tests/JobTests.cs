using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using FyberPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its objects with the example's Scene, from a clean scene.
public class JobTests
{
    public JobTests() { Scene.Clear(); }

    [Fact]
    public void LoadingBarFillsThenLoadsMainmenu()
    {
        var bar = Scene.LoadingBar(4);
        // The first frame runs Start; each later frame adds 0.25 with unit 4, and the frame that
        // reaches 1 also loads Mainmenu.
        Engine.Frame();
        foreach (var value in new[] { 0f, 0.25f, 0.5f, 0.75f, 1f })
        {
            Assert.Null(SceneManager.activeScene);
            Engine.Frame();
            Assert.Equal(value, bar.fillAmount);
        }
        Assert.Equal("Mainmenu", SceneManager.activeScene);
    }

    [Fact]
    public void PlayerWalksAlongItsFacingAndTurns()
    {
        var body = Scene.Player();
        var anim = body.GetComponent<Animator>();
        Engine.Frame();
        TouchControls.playerMoveAxsisTouch = 1;
        Engine.Frame();
        // 0.0625 per frame at 1/32 s per frame is 2 units a second along the facing.
        Assert.Equal(0.0625f, body.transform.position.z);
        Assert.True((bool)anim.parameters["iswalk"]);
        TouchControls.playerTurnAxisTouch = 90;
        Engine.Frame();
        TouchControls.playerTurnAxisTouch = 0;
        Engine.Frame();
        // The turning frame still moves along z, to 0.125; only the next frame moves along x,
        // since TransformDirection at 90 degrees maps (0, 0, 1) to (1, 0, 0).
        Assert.Equal(0.0625f, body.transform.position.x, 5);
        Assert.Equal(0.125f, body.transform.position.z, 5);
        TouchControls.playerMoveAxsisTouch = 0;
        Engine.Frame();
        Assert.False((bool)anim.parameters["iswalk"]);
        Assert.Equal("FPS: 32", GameObject.Find("Fps").GetComponent<Text>().text);
    }

    [Fact]
    public void PlayerInTheAirFallsUntilItLands()
    {
        var body = Scene.Player();
        body.transform.position = new Vector3(0, 1, 0);
        TouchControls.playerMoveAxsisTouch = 1;
        Engine.Frame();
        // Forward input moves nothing in the air: x and z stay 0 while y drops.
        Assert.Equal(new Vector3(0, 1 - 0.01953125f, 0), body.transform.position);
        Scene.Frames(20);
        // CharacterController.Move stops the fall at the plane y = 0 and sets isGrounded.
        Assert.Equal(0, body.transform.position.y);
        Assert.True(body.GetComponent<CharacterController>().isGrounded);
    }

    [Fact]
    public void TriggersActOnTheirTags()
    {
        var body = Scene.Player();
        var anim = body.GetComponent<Animator>();
        Engine.Frame();
        Scene.Hit(body, "Untagged");
        Assert.NotNull(GameObject.Find("Untagged"));
        // Endpanel starts inactive, and Find returns only active objects.
        Assert.Null(GameObject.Find("Endpanel"));
        Assert.Null(anim.state);
        Scene.Hit(body, "coin");
        Assert.Null(GameObject.Find("coin"));
        Scene.Hit(body, "exit");
        Assert.NotNull(GameObject.Find("Endpanel"));
        Scene.Hit(body, "lose");
        Assert.Equal("lose", anim.state);
        Scene.Hit(body, "win");
        Assert.Equal("won", anim.state);
    }

    [Fact]
    public void AnimationsPlayTheirStates()
    {
        var body = Scene.Player();
        var anim = body.GetComponent<Animator>();
        var actions = body.GetComponent<player>();
        Engine.Frame();
        actions.jump();
        Assert.Equal("jump-up", anim.state);
        foreach (var (act, state) in new (Action, string)[] { (actions.con_anim, "front"), (actions.jumping, "flip") })
        {
            // Set to 3 first, so the assert shows that each action resets it to 0.
            anim.SetInteger("NewInt", 3);
            act();
            Assert.Equal(state, anim.state);
            Assert.Equal(0, anim.parameters["NewInt"]);
        }
    }

    [Fact]
    public void SoundsPlayTheirClips()
    {
        var source = Scene.Audio();
        Engine.Frame();
        audiomanager.player("fullgame");
        Assert.True(source.isPlaying);
        // Resources.Load names the clip by the path it was given.
        Assert.Equal("audio", source.clip.name);
        audiomanager.player("jingle");
        Assert.True(source.isPlaying);
        Assert.Null(source.lastOneShot);
        foreach (var name in new[] { "hammer", "end" })
        {
            audiomanager.player(name);
            Assert.Equal(name, source.lastOneShot.name);
        }
        audiomanager.player("stop");
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void ServerAnswersOnceWithTheRequest()
    {
        var events = Scene.CallServer("1234");
        Scene.Frames(3);
        Assert.Equal("SUCCESS", Assert.Single(events).type);
        // The stub server answers with the jsonString it got, so the data echoes the request.
        Assert.Contains("\"fbId\":\"1234\"", events[0].data);
        Assert.Contains("\"tableName\":\"robberbag\"", events[0].data);
    }

    [Fact]
    public void UnreachableServerAnswersFailed()
    {
        // A proxy on port 1 normally refuses the connection, so the GET ends in a network error.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
        var events = Scene.CallServer("1234");
        Scene.Frames(3);
        Assert.Equal("FAILED", Assert.Single(events).type);
        Assert.Null(events[0].data);
    }

    [Fact]
    public void PromoPopupShowsAnotherGameAndCloses()
    {
        var promo = Scene.Promo();
        var panel = promo.transform.GetChild(0).GetComponent<Animator>();
        var banner = panel.transform.GetChild(0).GetComponent<Image>();
        var (stub, dead) = (HttpClient.DefaultProxy, new WebProxy("http://127.0.0.1:1"));
        // Counts config.json requests over the whole run, because the log is never cleared.
        int Configs() => Scene.server.requests.Count(path => path.EndsWith("config.json"));

        // Offline, the pop-up still animates and hides after 32 frames, and no config is fetched.
        Application.internetReachability = NetworkReachability.NotReachable;
        promo.startPopup();
        Assert.Equal("scaleup", panel.state);
        promo.closepopup();
        Assert.Equal("scaledown", panel.state);
        Scene.Frames(31);
        Assert.True(promo.gameObject.active);
        Engine.Frame();
        Assert.False(promo.gameObject.active);
        Assert.Equal(0, Configs());

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // With the server unreachable, the pop-up hides itself, and going to the game falls back
        // to the developer page.
        HttpClient.DefaultProxy = dead;
        promo.startPopup();
        Scene.Until(() => !promo.gameObject.active);
        Assert.False(promo.gameObject.active);
        promo.onGoToGame();
        Assert.Equal("https://play.google.com/store/apps/dev?id=DEVELOPER_ID", Application.openedURL);

        HttpClient.DefaultProxy = stub;
        promo.startPopup();
        // Lets the config through, then cuts the server off, so the image download fails and the
        // banner gets a 0-wide texture from empty data.
        Scene.Until(() => Configs() == 1);
        HttpClient.DefaultProxy = dead;
        Scene.Until(() => banner.sprite != null);
        Assert.Equal(0, banner.sprite.texture.width);
        promo.closepopup();
        Scene.Frames(32);
        HttpClient.DefaultProxy = stub;
        // Eight openings reuse the config that was fetched once, get the 16-pixel image, and must
        // each open game2 or game3.
        for (int opening = 0; opening < 8; opening++)
        {
            banner.sprite = null;
            promo.startPopup();
            Scene.Until(() => banner.sprite != null);
            Assert.Equal(16, banner.sprite.texture.width);
            Assert.Equal(1, Configs());
            promo.onGoToGame();
            Assert.Matches(@"^market://details\?id=com\.example\.game[23]$", Application.openedURL);
            promo.closepopup();
            Scene.Frames(32);
        }

        promo.startPopup();
        // closeapp waits the same 32 frames before Application.Quit and leaves the pop-up hidden.
        promo.closeapp();
        Scene.Frames(31);
        Assert.False(Application.quit);
        Engine.Frame();
        Assert.True(Application.quit);
        Assert.False(promo.gameObject.active);
    }

    [Fact]
    public void InterstitialIsHeldAndShownOnce()
    {
        var ads = Scene.Add<Admob>("Ads");
        int requested = 0, shown = 0;
        // The stub answers each request at once, so requested counts AdAvailable events and shown
        // counts started ads.
        FyberCallback.AdAvailable += ad => requested++;
        FyberCallback.AdStarted += ad => shown++;
        Engine.Frame();
        ads.RequestInterstitial();
        ads.RequestInterstitial();
        // The script does not request again while it holds an ad.
        Assert.Equal(1, requested);
        ads.showInterstitialAd();
        ads.showInterstitialAd();
        // Two shows start one ad and lead to one more request.
        Assert.Equal((2, 1), (requested, shown));
    }

    [Fact]
    public void RewardedVideoRaisesOneEventPerOutcome()
    {
        var ads = Scene.Add<Admob>("Ads");
        int completed = 0, closed = 0;
        ads.OnRewardCompleted += (sender, e) => completed++;
        ads.OnRewardClosed += (sender, e) => closed++;
        Engine.Frame();
        // FINISHED raises only OnRewardCompleted, ABORTED only OnRewardClosed, and ERROR neither;
        // the tuples are running totals.
        foreach (var (message, expected) in new[] { ("CLOSE_FINISHED", (1, 0)), ("CLOSE_ABORTED", (1, 1)), ("ERROR", (1, 1)) })
        {
            FyberCallback.finishMessage = message;
            ads.RequestRewardVideo();
            Assert.True(ads.isRewardVideoAvailable());
            ads.showRewardVideo();
            Assert.False(ads.isRewardVideoAvailable());
            Assert.Equal(expected, (completed, closed));
        }
        FyberCallback.hasAd = false;
        ads.RequestRewardVideo();
        Assert.False(ads.isRewardVideoAvailable());
        ads.showRewardVideo();
        Assert.Equal((1, 1), (completed, closed));
        FyberCallback.hasAd = true;
        // SetActive(false) calls OnDisable; after it, a request leaves no video available.
        ads.gameObject.SetActive(false);
        ads.RequestRewardVideo();
        Assert.False(ads.isRewardVideoAvailable());
    }
}
