/*
 * Checks the game's links to outside services and its small utilities. Analytics events are
 * checked through the log, with Tail joining the last log lines and stripping their prefix. Remote
 * logging and the local HTTP listener are checked by collecting each request's fields into the
 * shared got list, which is filled by Receive. Other tests cover the signature check, string
 * encryption round trips, and camera fitting after a resolution change. A final test covers the
 * button, progress, trigger, tween and bool helpers, driving private Unity message methods through
 * reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using Coffee.UIExtensions;
using DG.Tweening;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
    /// <summary>
    /// Each entry is the field dictionary of one request. Additions are made under a lock on the
    /// list itself.
    /// </summary>
    List<Dictionary<string, string>> got = new List<Dictionary<string, string>>();

    void Receive(Dictionary<string, string> fields)
    {
        lock (got) got.Add(fields);
    }

    [Fact]
    public void DesignEventsUmengAndProgressionReachTheServices()
    {
        Start();
        Play("wait 8", "click Canvas/scroll/content/line_0/wheel_0", "pause", "resume", "gui StartLevel", "gui FinishLevel");
        // Intersect counts how many of the three expected design events are in the log; all three
        // must appear.
        Assert.Equal(3, log.Intersect(new[] { "WhenStart_WheelClick_Num 0", "Hamster_2_unlock_Appear", "Guide_ClickWheel" }.Select(e => "[GameAnalytics] design " + e)).Count());
        Assert.Equal("onPause|onResume|startLevel your level name|finishLevel your level name", Tail(4, "[Umeng] "));
        // Sending exactly the current level-up need as experience is enough to trigger the
        // level-up design event.
        KLFrame.Observer.Send(null, UniEventType.OnUpdateExperience, GameController.GetCurrentLevelupNeed());
        Assert.Contains("[GameAnalytics] design PlayerLvUp_Appear", log);
        Play("quit");
        Assert.Equal("[Umeng] onKillProcess", log.Last());
        Start();
        Play("wait 0.1");
        // The one wheel click from the previous session is reported in the restarted session as
        // the 1-5 bucket.
        Assert.Contains("[GameAnalytics] design WhenStart_WheelClick_Num:1-5", log);

        var fields = new Dictionary<string, object> { { "f", 1.5 } };
        GA_Progression.NewEvent(GAProgressionStatus.Start, "w", fields);
        GA_Progression.NewEvent(GAProgressionStatus.Complete, "w", "l", null);
        GA_Progression.NewEvent(GAProgressionStatus.Fail, "w", "l", "s", fields);
        GA_Progression.NewEvent(GAProgressionStatus.Start, "w", 0, null);
        GA_Progression.NewEvent(GAProgressionStatus.Complete, "w", "l", 5, fields);
        GA_Progression.NewEvent(GAProgressionStatus.Fail, "w", "l", "s", 7, null);
        // Each progression line has the form status, world, level, sub-level (with "-" for missing
        // ones), then a score when an overload passes one, then the field count. A null fields
        // argument counts 0.
        Assert.Equal("Start w - - fields 1|Complete w l - fields 0|Fail w l s fields 1|Start w - - score 0 fields 0|Complete w l - score 5 fields 1|Fail w l s score 7 fields 0",
            Tail(6, "[GameAnalytics] progression "));
    }

    string Tail(int count, string prefix)
    {
        // Joins the last count log lines with "|". Replace removes the prefix wherever it occurs,
        // not only at the start of each line.
        return string.Join("|", log.TakeLast(count)).Replace(prefix, "");
    }

    [Fact]
    public void RemoteLogReachesTheListener()
    {
        StartPlaying();
        HttpListenUtility.StartListen(35888, Receive);
        try
        {
            RemoteDebug.Log("hello");
            RemoteDebug.Warning("careful");
            RemoteDebug.Error("oops");
            // Polls for up to 5 s until all three messages arrive, advancing the game 0.1 s and
            // sleeping 10 ms on each pass.
            for (Stopwatch w = Stopwatch.StartNew(); w.ElapsedMilliseconds < 5000 && got.Count < 3; System.Threading.Thread.Sleep(10)) Play("wait 0.1");
            Play("wait 0.2");
        }
        finally
        {
            HttpListenUtility.StopListen();
        }
        // The order of arrival is not fixed, so results are sorted. The numbers follow Unity's
        // LogType: Error 0, Warning 2, Log 3.
        Assert.Equal(new[] { "careful2", "hello3", "oops0" }, got.Select(d => d["Log"] + d["LogType"]).OrderBy(s => s));
    }

    [Fact]
    public void ListenerServesGetFieldsAndWarnsOnSecondStartOrStop()
    {
        // Binding to port 0 makes the OS pick a free port, which is read back and released for the
        // listener to use.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListenUtility.StartListen(port, Receive);
        // The second start logs the already-started warning and keeps the first handler: its
        // throwing callback is never reached, since got ends with exactly one entry.
        HttpListenUtility.StartListen(port + 1, d => throw new Exception());
        Assert.Contains("已经启动,无法再次启动!", log);
        try
        {
            using HttpClient client = new HttpClient();
            Assert.Equal("OKOK", client.GetStringAsync("http://127.0.0.1:" + port + "/?a=1&b=two&c").Result + client.GetStringAsync("http://127.0.0.1:" + port).Result);
        }
        finally
        {
            HttpListenUtility.StopListen();
        }
        // Both requests are answered "OK". Only one field set is recorded, c has no value and is
        // absent, and the query-less request adds no entry.
        Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "two" } }, Assert.Single(got));
        HttpListenUtility.StopListen();
        // Stopping a listener that is already stopped logs the not-started warning as the last
        // line.
        Assert.Equal("未启动,无法停止!", log.Last());
    }

    [Fact]
    public void SignatureCheckAsksTheDeviceAndFails()
    {
        // The check returns false, and on its way it queries the INTERNET permission.
        Assert.False(EndGame.ComPare());
        Assert.Contains("has permission android.permission.INTERNET", log);
        Assert.DoesNotContain(log, l => l.StartsWith("Android stand-in"));
    }

    [Fact]
    public void EncryptionRoundTrips()
    {
        // The plaintext mixes digits, punctuation and a non-ASCII character to check that they all
        // survive encryption and decryption.
        string secret = Encryption.Encrypt("k3y!", "money 1,000 金");
        Assert.Equal("money 1,000 金", Encryption.Decrypt("k3y!", secret));
    }

    [Fact]
    public void CameraFitsTheScreen()
    {
        StartPlaying();
        Play("wait 0.1");
        Camera cam = Obj("Camera").GetComponent<Camera>();
        Assert.Equal(960f, cam.orthographicSize, 2);
        Screen.SetResolution(1080, 2340, true);
        Singleton.GetInstance<ResolutionAdaptation>().Adaptate();
        // At 1080×2340 the orthographic size becomes 1170, half the height, and y becomes 960 −
        // 1170 = −210.
        Assert.Equal(1170f, cam.orthographicSize, 2);
        Assert.Equal(-210f, cam.transform.position.y, 2);
    }

    [Fact]
    public void HelpersDoTheirJob()
    {
        StartPlaying();
        GameObject o = new GameObject("helper");
        Button button = o.AddComponent<Button>();
        UIEffect effect = o.AddComponent<UIEffect>();
        Text text = o.AddComponent<Text>();
        Image image = o.AddComponent<Image>();
        ButtonUtility.SetInteraction(false, button, text, image);
        // Turning interaction off also disables the UIEffect and dims the graphics so that text
        // alpha × image alpha is 0.25. Turning it on with only the text restores full alpha.
        Assert.False(button.interactable || effect.enabled || text.color.a * image.color.a != 0.25f);
        ButtonUtility.SetInteraction(true, button, text);
        Assert.True(button.interactable && effect.enabled && text.color.a == 1);

        BatteryProgressNew battery = o.AddComponent<BatteryProgressNew>();
        battery.progress = image;
        battery.Value = 1.5f;
        Progress progress = o.AddComponent<Progress>();
        progress.rect_fill = new GameObject("fill").GetComponent<RectTransform>();
        progress.Value = -1;
        // Passes when the out-of-range values are clamped: progress −1 to 0, and battery 1.5 to 1.
        Assert.Equal(0f, progress.Value + battery.Value - 1);

        ExportTrigger trigger = o.AddComponent<ExportTrigger>();
        Collider2D cell = new GameObject("cell") { tag = "Battery" }.AddComponent<Collider2D>();
        Touch(trigger, "OnTriggerEnter2D", cell);
        Touch(trigger, "OnTriggerEnter2D", new GameObject("other").AddComponent<Collider2D>());
        // Only the collider tagged Battery counts as an entry, and its exit frees the trigger.
        Assert.Equal(1, trigger.entryCount);
        Touch(trigger, "OnTriggerExit2D", cell);
        Assert.False(trigger.occupied);

        bool done = false;
        button.StartCoroutine(WaitFor(o.transform.DOScale(2, 1), () => done = true));
        Play("wait 0.5");
        Assert.False(done);
        // The 1 s DOScale tween is unfinished at 0.5 s and complete by 1.1 s, and only then does
        // the coroutine run its callback.
        Play("wait 0.6");
        Assert.True(done);

        string calls = "";
        true.IsTrueTodo(null, () => calls += "F");
        false.IsTrueTodo(() => calls += "T", () => calls += "f");
        // true with a null first action runs neither action, and false runs only the second, so
        // calls is just "f".
        Assert.Equal("f", calls);
    }

    static void Touch(ExportTrigger trigger, string message, Collider2D collider)
    {
        // The trigger's Unity message handlers are non-public instance methods, so they are found
        // and invoked by reflection.
        typeof(ExportTrigger).GetMethod(message, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(trigger, new object[] { collider });
    }

    static IEnumerator WaitFor(Tween tween, Action then)
    {
        yield return new DOTweenCYInstruction.WaitForCompletion(tween);
        then();
    }
}
