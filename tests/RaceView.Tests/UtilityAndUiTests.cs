/*
 * Covers small utilities and UI scripts one test each: the paged scroll rect, fades, button text
 * highlight, initial tab selection, created tables, sign-up validation, quality levels, the
 * Etcetera wrappers, byte and rank helpers, averages, log filtering, transform snapshots, the time
 * keeper, JSON helpers, the message buffer and the race-state differ. Each test starts from a
 * cleared scene. Dispose puts Log.Level back to Error, because UtilityCalls changes that static
 * setting and it would otherwise carry over into later tests. Helpers build rect hierarchies and a
 * pager that has already started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BelleBex;
using BelleBex.Data;
using BelleBex.Data.Messages;
using BelleBex.Util;
using bellebex.unity;
using callemex.table;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UtilityAndUiTests : IDisposable
{
    public UtilityAndUiTests() { EngineHost.ClearScene(); }

    public void Dispose() { Log.Level = LogLevel.Error; EngineHost.ClearScene(); }

    /// <summary>
    /// An empty behaviour that exists only so StartCoroutine has a host.
    /// </summary>
    private class Runner : MonoBehaviour { }

    /// <summary>
    /// The smallest ITimestamped there can be, so MessageBuffer can be filled with known times.
    /// </summary>
    private class Stamp : ITimestamped
    {
        public Stamp(double t) { Timestamp = t; }
        public double Timestamp { get; }
    }

    /// <summary>
    /// Passing worldPositionStays false keeps the size set here as local layout; a null parent
    /// makes the object a root.
    /// </summary>
    private static RectTransform Rect(string name, Transform parent, float w, float h)
    {
        var rt = new GameObject(name).AddComponent<RectTransform>();
        rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>
    /// The viewport is 400x300 and each page 50x50, but the pager resizes the content to pages ×
    /// viewport width by viewport height, so 3 pages give 1200x300.
    /// </summary>
    private static HorizontalPaginatedScrollRect Pager(int pages, out RectTransform content, List<int> changes)
    {
        var viewport = Rect("Viewport", null, 400, 300);
        content = Rect("Content", viewport, 10, 10);
        for (int i = 0; i < pages; i++) Rect("Page" + i, content, 50, 50);
        var pager = viewport.gameObject.AddComponent<HorizontalPaginatedScrollRect>();
        pager.content = content; pager.viewport = viewport;
        pager.OnPageChange += changes.Add;
        EngineHost.RunFrames(3); // Start, then the deferred Init
        return pager;
    }

    [Fact]
    public void PagedScrolling_FlickTurnsThePageSlowDragSnapsBackWithinThePages()
    {
        var changes = new List<int>();
        var pager = Pager(3, out var content, changes);
        Assert.Equal(new Vector2(1200, 300), content.sizeDelta);
        // Five frames of -2 px leave the content 10 px off; because that is too slow to flick, it
        // eases back to 0 within half a second.
        EngineHost.Drag(pager.gameObject, new Vector2(-2, 0), 5); // 120 px/s, under the flick speed
        Assert.Equal(-10f, content.anchoredPosition.x);
        EngineHost.RunFor(0.5f);
        Assert.Equal(0f, content.anchoredPosition.x);

        // The faster drag flicks to page 1, which sits one viewport width (400 px) to the left.
        EngineHost.Drag(pager.gameObject, new Vector2(-10, 0), 5); // 600 px/s
        EngineHost.RunFrames(3);
        Assert.InRange(content.anchoredPosition.x, -399f, -51f); // eased over frames
        EngineHost.RunFor(1f);
        Assert.Equal(-400f, content.anchoredPosition.x);
        // Two rightward flicks: the first returns to page 0, and the second is held at page 0
        // because there is no page before it.
        for (int i = 0; i < 2; i++) { EngineHost.Drag(pager.gameObject, new Vector2(12, 0), 4); EngineHost.RunFor(1f); }
        Assert.Equal(0f, content.anchoredPosition.x); // no page before the first
        Assert.Equal(new[] { 0, 1, 0, 0 }, changes);

        // With a single page, the content stays at 0.
        Pager(1, out var one, changes);
        Assert.Equal(0f, one.anchoredPosition.x);
    }

    [Fact]
    public void Fades_PanelFaderAndTransitionsUtil()
    {
        // The canvas group and the fader are on separate objects. The fade takes longer than six
        // frames and finishes within a further quarter second, and its callback runs once.
        var ui = new GameObject("UI").AddComponent<CanvasGroup>();
        var fader = new GameObject("Fader").AddComponent<PanelFader_uGUI>();
        Assert.Equal(0f, ui.alpha);
        int done = 0;
        fader.FadeIn(() => done++);
        EngineHost.RunFrames(6);
        Assert.InRange(ui.alpha, 0.2f, 0.8f);
        EngineHost.RunFor(0.25f);
        Assert.Equal(1f, ui.alpha);
        Assert.Equal(1, done);

        // The fade panel starts fully transparent, with a black RawImage.
        var panel = TransitionsUtil.CreateFadePanel();
        Assert.Equal(0f, panel.alpha);
        Assert.Equal(Color.black, panel.GetComponentInChildren<RawImage>().color);
        var runner = new GameObject("Runner").AddComponent<Runner>();
        runner.StartCoroutine(TransitionsUtil.FadeTo(0.5f, panel));
        EngineHost.RunFor(0.25f);
        // A half-second fade is about halfway after a quarter second, and fully opaque after it
        // ends.
        Assert.InRange(panel.alpha, 0.3f, 0.7f);
        EngineHost.RunFor(0.3f);
        Assert.Equal(1f, panel.alpha);
        Time.timeScale = 0f; // the fade runs on unscaled time
        // With the t*t easing, halfway through the time gives .5² = .25 of the way from 1 to 0, an
        // alpha of .75.
        runner.StartCoroutine(TransitionsUtil.FadeFrom(0.5f, panel, t => t * t));
        EngineHost.RunFor(0.25f);
        Assert.InRange(panel.alpha, 0.7f, 0.8f);
        EngineHost.RunFor(0.3f);
        Assert.Equal(0f, panel.alpha);
    }

    [Fact]
    public void SmallUiScripts_HighlightTabsAndTable()
    {
        // Adding ButtonTextHighlight also gives the object an EventTrigger. A pointer-down entry
        // placed on that trigger by hand still fires once alongside the highlight, so the
        // highlight does not replace existing entries.
        var go = new GameObject("Button");
        var label = new GameObject("Label").AddComponent<Text>();
        var highlight = go.AddComponent<ButtonTextHighlight>();
        highlight.mg = label;
        highlight.button = go.AddComponent<Button>();
        highlight.colorOn = Color.red; highlight.colorOff = Color.white;
        int inspectorCalls = 0;
        var entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        entry.callback.AddListener(d => inspectorCalls++);
        go.GetComponent<EventTrigger>().triggers.Add(entry);
        EngineHost.RunFrame();
        EngineHost.Pointer(go, EventTriggerType.PointerDown);
        Assert.Equal(Color.red, label.color);
        Assert.Equal(1, inspectorCalls);
        EngineHost.Pointer(go, EventTriggerType.PointerUp);
        Assert.Equal(Color.white, label.color);

        var tabs = new GameObject("Tabs");
        // The tabs stay inactive while they are set up, so InitialTabSelection applies only when
        // the object is activated. The sub-toggle was turned on silently, so its listener records
        // it going off and then on again, while the initial toggle ends up on.
        tabs.SetActive(false);
        var first = new GameObject("First").AddComponent<Toggle>();
        var sub = new GameObject("Sub").AddComponent<Toggle>();
        var fired = new List<bool>();
        sub.SetIsOnWithoutNotify(true);
        sub.onValueChanged.AddListener(fired.Add);
        var selection = tabs.AddComponent<InitialTabSelection>();
        selection.initialtoggle = first;
        selection.subToggles = new[] { sub };
        tabs.SetActive(true);
        EngineHost.RunFrame();
        Assert.True(first.isOn);
        Assert.Equal(new[] { false, true }, fired);

        var rowPrefab = EngineHost.CreatePrefab("Row").AddComponent<Row>();
        var cellPrefab = EngineHost.CreatePrefab("Cell").AddComponent<Cell>();
        var tableGo = new GameObject("Table");
        var table = tableGo.AddComponent<TableWithCreatedContent>();
        // Cells are created row by row, indices 0 to 5, and each row object holds its cells as
        // children, so GetCell(1, 2) is the third child of the second row.
        table.rowCount = 2; table.columnCount = 3;
        table.rowPrefab = rowPrefab; table.cellPrefab = cellPrefab;
        table.cellInitializer = new InitializeCellEvent();
        var initialized = new List<int>();
        table.cellInitializer.AddListener(c => initialized.Add(c.Index));
        EngineHost.RunFrame();
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, initialized);
        Assert.Same(tableGo.transform.GetChild(1).GetChild(2).GetComponent<Cell>(), table.GetCell(1, 2));
        // A negative index counts back from the last cell: -1 gives 5 and -6 gives 0, while -7 is
        // out of range and gives null.
        Assert.Equal(5, table.GetCell(-1).Index);
        Assert.Equal(0, table.GetCell(-6).Index);
        Assert.Null(table.GetCell(-7));
    }

    [Fact]
    public void SignUpChecks_ReportTheFirstFailedRule()
    {
        var check = new SSO.EmailVerification();
        var message = new GameObject("Message").AddComponent<Text>();
        // Each check writes the message for the first rule it fails: empty input, then format
        // ("name@host" has no domain suffix), then a password shorter than 6 characters. A valid
        // zip code clears the message.
        Assert.False(check.validateEmail("", message));
        Assert.Equal("This field is required", message.text);
        Assert.False(check.validateEmail("name@host", message));
        Assert.Equal("E-mail address is invalid", message.text);
        Assert.True(check.validateEmail("name@host.com"));
        Assert.False(check.validatePassword("abcde", message));
        Assert.Equal("Password must be at least 6 characters", message.text);
        Assert.True(check.validatePassword("abcdef", message));
        Assert.False(check.validateZipCode(null, message));
        Assert.True(check.validateZipCode("12345", message));
        Assert.Equal("", message.text);
        // privacyPolicyAccepted is non-public, so it is reached through reflection.
        var privacy = typeof(SSO.EmailVerification).GetMethod("privacyPolicyAccepted", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.False((bool)privacy.Invoke(check, new object[] { false, message }));
        Assert.StartsWith("In order to register", message.text);
    }

    [Fact]
    public void Quality_MapsLevelsToTheSixNames()
    {
        // The levels follow Unity's six default quality names, with Fastest as level 0. Increase
        // and Decrease each move one step, so Fastest goes to Fast and Fantastic goes to
        // Beautiful.
        Assert.Equal((int)Quality.Level.Good, Quality.Current());
        Quality.Set((int)Quality.Level.Fastest);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Quality.Increase();
        Assert.Equal((int)Quality.Level.Fast, Quality.Current());
        Quality.Set((int)Quality.Level.Fantastic);
        Quality.Decrease();
        Assert.Equal((int)Quality.Level.Beautiful, Quality.Current());
    }

    [Fact]
    public void Etceteras_ShowWhatTheDeviceWouldShow()
    {
        // Shown is a static list, so it is cleared first. Each call adds one description, and an
        // alert records only its first button.
        Prime31.EtceteraAndroid.Shown.Clear();
        Etceteras.showWebPage("http://127.0.0.1/faq", true);
        Etceteras.inlineWebViewShow("http://127.0.0.1/ad", 0, 10, 320, 50);
        Etceteras.messaging("Feed", "Connection lost", new[] { "OK", "Retry" });
        Assert.Equal(new[] { "webview http://127.0.0.1/faq", "inline webview http://127.0.0.1/ad at 0,10 size 320x50",
            "alert Feed | Connection lost | OK" }, Prime31.EtceteraAndroid.Shown);
    }

    [Fact]
    public void UtilityCalls()
    {
        Assert.Equal(0x78563412, Utils.SwapByteOrder(0x12345678));
        Assert.Equal(0x0807060504030201L, Utils.SwapByteOrder(0x0102030405060708L));
        // 11 and 13 take "th" while 21 takes "st", so the teens are an exception to the last
        // digit.
        Assert.Equal("st nd rd th th th st", string.Join(" ",
            Array.ConvertAll(new[] { 1, 2, 3, 4, 11, 13, 21 }, Utils.rankToStringSuffix)));
        Assert.Equal("127.0.0.1", Utils.LookupIPv4Address("LocalHost").ToString());

        // Average keeps a window of 3. At first only filled slots count, so one push of 1 gives 1.
        // After 10 is pushed, 1 drops out and (2 + 3 + 10) / 3 = 5.
        var average = new Average(3);
        average.push(1);
        Assert.Equal(1f, average.Value); // only the filled slots count
        average.push(2); average.push(3); average.push(10);
        Assert.Equal(5f, average.Value); // the oldest sample was overwritten
        // A trailing suffix is not taken as the last name.
        var name = new NameSplitter("Kyle Busch Jr");
        Assert.Equal("Busch", name.LastName);

        // The red channel holds each pixel's index in row-major order. The 5x3 texture scales down
        // to two pixels whose red values are 0 and 2, the first and third pixels of the bottom
        // row.
        var texture = new Texture2D(5, 3);
        var pixels = new Color32[15];
        for (int i = 0; i < 15; i++) pixels[i].r = (byte)i;
        texture.SetPixels32(pixels);
        Assert.Equal(new byte[] { 0, 2 }, Array.ConvertAll(ImageUtil.DownScale(texture).GetPixels32(), p => p.r));

        var logged = new List<LogType>();
        Application.LogCallback onLog = (c, s, t) => logged.Add(t);
        Application.logMessageReceived += onLog;
        // At Warning level, the Info call reaches no log listener and the Warning call reaches
        // one.
        Log.Level = LogLevel.Warning;
        Log.Info("filtered");
        Log.Warning("kept");
        Application.logMessageReceived -= onLog;
        Assert.Equal(new[] { LogType.Warning }, logged);

        var parent = new GameObject("Parent").transform;
        var t1 = new GameObject("T").transform;
        t1.SetParent(parent);
        t1.position = new Vector3(1, 2, 3);
        t1.localRotation = Quaternion.Euler(0, 90, 0);
        // The snapshot restores the world position even though the parent has since moved, and it
        // restores the local rotation.
        var snapshot = new TransformSnapshot(t1);
        parent.position = new Vector3(10, 0, 0);
        t1.localRotation = Quaternion.identity;
        snapshot.CopyTo(t1);
        Assert.True(t1.position == new Vector3(1, 2, 3));
        Assert.True(t1.localRotation == Quaternion.Euler(0, 90, 0));

        var keeper = new TimeKeeper();
        // Immediately after Play(100) and one Update, Vitc is between 100 and 101.
        keeper.Play(100);
        keeper.Update();
        Assert.InRange(keeper.Vitc, 100, 101);
    }

    [Fact]
    public void JsonBufferAndDifferRules()
    {
        // JSON numbers come back as doubles. Truncated text gives null, and so does an object
        // parsed as an array.
        var table = "{\"a\":1,\"n\":{\"x\":1,\"z\":3},\"l\":[true,null,\"s\"]}".hashtableFromJson();
        Assert.Null("{\"a\":".hashtableFromJson());
        Assert.Null("{}".arrayListFromJson());
        // merge is deep: n.x is overwritten, n.z is kept and the new key m is added, and all of
        // this survives a round trip through toJson.
        table.merge("{\"a\":2,\"n\":{\"x\":9},\"m\":{\"k\":1}}".hashtableFromJson());
        var again = table.toJson().hashtableFromJson();
        Assert.Equal(2.0, again["a"]);
        Assert.Equal(9.0, ((Hashtable)again["n"])["x"]);
        Assert.Equal(3.0, ((Hashtable)again["n"])["z"]);

        var buffer = new MessageBuffer<Stamp>();
        foreach (var t in new[] { 1.0, 2.0, 3.0, 4.0 }) buffer.Add(new Stamp(t));
        // Syncing to 2.5 brackets that time with the stamps 2 (Pre) and 3 (Post); Tail(2) returns
        // the last two stamps, oldest first.
        buffer.SyncTo(2.5);
        Assert.Equal(2.0, buffer.Pre.Timestamp);
        Assert.Equal(3.0, buffer.Post.Timestamp);
        Assert.True(buffer.HasTime(3.0));
        Assert.Equal(new[] { 3.0, 4.0 }, Array.ConvertAll(buffer.Tail(2), s => s.Timestamp));

        // The differ type is found by name and built through reflection with the argument 5.0, and
        // each check is invoked by method name.
        var differType = typeof(Utils).Assembly.GetType("BelleBex.Simulation.RaceStateDiffer");
        object differ = Activator.CreateInstance(differType, new object[] { 5.0 });
        Func<string, object[], bool> check = (m, a) => (bool)differType.GetMethod(m).Invoke(differ, a);
        var status = new object[] { new MsgRaceStatus(6, 3, MsgRaceStatus.Flag.GREEN, 0, 0, 0, 0, 0, null) };
        // The same status counts as a new lap only the first time. For car 7, an UNKNOWN status is
        // not reported as a change, but PIT is.
        Assert.True(check("CheckNewLap", status));
        Assert.False(check("CheckNewLap", status));
        Assert.False(check("CheckNewCarStatus", new object[] { 7, MsgRaceStatus.CarStatus.STATE.UNKNOWN }));
        Assert.True(check("CheckNewCarStatus", new object[] { 7, MsgRaceStatus.CarStatus.STATE.PIT }));
    }
}
