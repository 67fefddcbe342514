// The host: builds the scene objects that the scripts look up, sets what a scene file would set,
// and runs frames on the stand-in engine, driving each job once.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using FyberPlugin;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the scene objects for the example and the tests; call Clear first, because each builder
/// adds fresh GameObjects beside any that are left over.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Started once per run on a free port; Clear never empties its request log.
    /// </summary>
    public static readonly StubServer server = new StubServer();

    public static void Clear()
    {
        // Drops all objects, coroutines and pending Invoke calls, zeroes Time.time, and clears the
        // Fyber stub's handlers and its started flag.
        Engine.Reset();
        FyberCallback.Reset();
        // 1/32 s is exact in binary, so 32 frames add exactly 1 to Time.time.
        Time.deltaTime = 0.03125f;
        TouchControls.playerMoveAxsisTouch = TouchControls.playerTurnAxisTouch = 0;
        // A new HttpClient uses this proxy, so each GET goes to the stub server whatever host its
        // URL names.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.port);
    }

    public static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

    // Runs frames until the work that waits on the server is done.
    public static void Until(Func<bool> done) { for (int i = 0; i < 500 && !done(); i++) { Engine.Frame(); Thread.Sleep(10); } }

    public static T Add<T>(string name) where T : Component, new() { return new GameObject(name).AddComponent<T>(); }

    public static Image LoadingBar(float unit)
    {
        var bar = Add<Image>("Fill");
        var load = Add<loadscript>("Loading");
        // Writes the private fields a scene file would fill, before the next frame runs
        // loadscript's Start; a renamed field makes GetField return null and this line throw.
        foreach (var (field, value) in new (string, object)[] { ("unit", unit), ("fill", bar) })
            typeof(loadscript).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(load, value);
        return bar;
    }

    public static GameObject Player()
    {
        Add<Text>("Fps");
        // Inactive, so GameObject.Find cannot see it until the exit trigger activates it.
        var panel = new GameObject("Endpanel");
        panel.SetActive(false);
        Add<Gamescreen>("Script").endpanel = panel;
        var body = new GameObject("Player");
        body.AddComponent<CharacterController>();
        body.AddComponent<Animator>();
        body.AddComponent<player>();
        return body;
    }

    public static GameObject Hit(GameObject body, string tag)
    {
        var thing = new GameObject(tag) { tag = tag };
        // The new thing is not attached to the body; each component on the body that has an
        // OnTriggerEnter method gets its collider.
        body.SendMessage("OnTriggerEnter", thing.AddComponent<Collider>());
        return thing;
    }

    public static List<EventParam> CallServer(string fbId)
    {
        var events = new List<EventParam>();
        var http = Add<HTTPCommunication>("Http");
        // Listening starts before the call so an early answer is not missed; the list keeps every
        // answer, so callers can check that only one came.
        http.StartListening("SERVER_RESPONSE", events.Add);
        http.callServer(Uri.EscapeDataString(JsonUtility.ToJson(new GetUserData { request = "getUser", fbId = fbId })));
        // Gives up after 500 frames with 10 ms sleeps, about 5 s, and then returns whatever has
        // arrived.
        Until(() => events.Count > 0);
        return events;
    }

    public static AudioSource Audio()
    {
        var source = Add<AudioSource>("Audio");
        source.gameObject.AddComponent<audiomanager>();
        return source;
    }

    public static EvlaRixPromoBanner Promo()
    {
        var popup = new GameObject("Promo");
        var panel = Add<Animator>("Panel");
        panel.transform.parent = popup.transform;
        Add<Image>("Banner").transform.parent = panel.transform;
        // Deactivated before the script is added, so the script gets no OnEnable, and no Start or
        // Update until the pop-up is activated.
        popup.SetActive(false);
        return popup.AddComponent<EvlaRixPromoBanner>();
    }
}

public static class Program
{
    public static void Main()
    {
        Scene.Clear();
        // With unit 4 the fill steps through 0, 0.25, 0.5, 0.75 and 1 after Start, and the last
        // step loads Mainmenu.
        var bar = Scene.LoadingBar(4);
        for (int i = 0; i < 6; i++) { Engine.Frame(); Debug.Log("Loading bar " + bar.fillAmount); }
        Debug.Log("Scene: " + SceneManager.activeScene);

        var body = Scene.Player();
        var anim = body.GetComponent<Animator>();
        // This frame runs every Start with both axes at 0.
        Engine.Frame();
        TouchControls.playerMoveAxsisTouch = 1;
        Engine.Frame();
        TouchControls.playerTurnAxisTouch = 90;
        Engine.Frame();
        TouchControls.playerTurnAxisTouch = 0;
        Engine.Frame();
        Debug.Log("Player at " + body.transform.position.x + ", " + body.transform.position.z + ", iswalk " + anim.parameters["iswalk"]);
        Debug.Log(GameObject.Find("Fps").GetComponent<Text>().text);
        foreach (var tag in new[] { "coin", "exit", "lose", "win" })
            Scene.Hit(body, tag);
        Debug.Log("Coin left: " + (GameObject.Find("coin") != null) + ", end screen: " + GameObject.Find("Endpanel").active + ", animation " + anim.state);
        var actions = body.GetComponent<player>();
        foreach (var act in new Action[] { actions.jump, actions.con_anim, actions.jumping }) { act(); Debug.Log("Animation " + anim.state); }

        var source = Scene.Audio();
        Engine.Frame();
        audiomanager.player("fullgame");
        Debug.Log("Music " + source.clip.name + " playing " + source.isPlaying);
        audiomanager.player("hammer");
        Debug.Log("One-shot " + source.lastOneShot.name);

        var response = Scene.CallServer("1234")[0];
        Debug.Log("SERVER_RESPONSE " + response.type + " " + response.data);

        var promo = Scene.Promo();
        var banner = promo.transform.GetChild(0).GetChild(0).GetComponent<Image>();
        promo.startPopup();
        // The image arrives on another thread, so frames run until the sprite is set.
        Scene.Until(() => banner.sprite != null);
        Debug.Log("Pop-up shows a " + banner.sprite.texture.width + "x" + banner.sprite.texture.height + " image");
        promo.onGoToGame();
        promo.closepopup();
        // 32 frames, one second of Time.time, are what the closed pop-up needs before it hides.
        Scene.Frames(32);
        Debug.Log("Pop-up shown: " + promo.gameObject.active);

        var ads = Scene.Add<Admob>("Ads");
        ads.OnRewardCompleted += (sender, e) => Debug.Log("Reward completed");
        Engine.Frame();
        ads.RequestInterstitial();
        ads.showInterstitialAd();
        ads.RequestRewardVideo();
        Debug.Log("Reward video available: " + ads.isRewardVideoAvailable());
        ads.showRewardVideo();
    }
}
