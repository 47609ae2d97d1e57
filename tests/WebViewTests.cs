/*
 * Tests XBaseViewPlugin and its UI and video clients against the stub browser. xUnit builds a
 * fresh instance per test, so the constructor gives each test a new browser and screen, clears the
 * stub's told list and captures the console in mLog. Dispose takes both objects out of the shared
 * scene. Tests then compare the browser calls in told, the client events in mGot, or the report
 * lines in mLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.baidu.bbs.unityplugin;
using UnityEngine;
using Xunit;

// The web view as a caller joins it: Start and Update sent by the engine, native callbacks sent to
// the object named "XBaseViewPlugin" as Java's UnitySendMessage does.
public class WebViewTests : IDisposable
{
    private readonly StringWriter mLog = new StringWriter();
    private readonly TextWriter mConsole = Console.Out;
    private readonly List<string> mGot = new List<string>();
    private readonly GameObject mBrowser = new GameObject("browser");
    private readonly GameObject mScreen = new GameObject("screen");
    private readonly XBaseViewPlugin mPlugin;

    public WebViewTests()
    {
        // Redirected first, so report lines written through Debug.Log during the test land in
        // mLog.
        Console.SetOut(mLog);
        // told is static and outlives each test, so it is cleared here; told[0] is then this
        // test's initialize call.
        XBaseViewU3DPlugin.told.Clear();
        mScreen.AddComponent<MeshRenderer>();
        mScreen.AddComponent<ChangeShader>();
        mPlugin = mBrowser.AddComponent<XBaseViewPlugin>();
        mPlugin.mTargetMaterial = new[] { mScreen };
        // After this set-up the browser object answers to the name XBaseViewPlugin, which is what
        // Native looks up.
        mBrowser.SendMessage("Start");
        mPlugin.Initialize(1280, 720, "inject.js", "config.json");
    }

    public void Dispose()
    {
        // A test may already have destroyed mBrowser; a second Destroy returns at once, since a
        // destroyed object counts as false.
        UnityEngine.Object.Destroy(mBrowser);
        UnityEngine.Object.Destroy(mScreen);
        Console.SetOut(mConsole);
    }

    private static void Native(string method, string text)
    {
        // Plays Java's UnitySendMessage: the message goes by name to the active object called
        // XBaseViewPlugin.
        GameObject.Find("XBaseViewPlugin").SendMessage(method, text);
    }

    private EventHandler<WebModuleArgs> Record(string name)
    {
        return (sender, args) => mGot.Add(name + ":" + args.data);
    }

    private static IEnumerable<string> ToldAfterInitialize()
    {
        // Skip(1) drops the constructor's initialize call, and updateWebContentsTexture() is left
        // out so the lists don't depend on how many Update frames ran.
        return XBaseViewU3DPlugin.told.Skip(1).Where(call => call != "updateWebContentsTexture()");
    }

    private Material ScreenMaterial()
    {
        return mScreen.GetComponent<MeshRenderer>().material;
    }

    [Fact]
    public void SetUpIsNotRepeatedAndTearDownReportsAndReleases()
    {
        // A second Initialize must not reach the browser: told[0] keeps 1280x720 and the first
        // file names.
        mPlugin.Initialize(640, 360, "other.js", "other.json");
        mPlugin.Load("http://example.com/");
        mBrowser.SendMessage("Update");
        Texture texture = ScreenMaterial().mainTexture;
        UnityEngine.Object.Destroy(mBrowser);

        // The activity prints as its type name, the texture id is that of the texture Update put
        // on the screen, and 1920,1080 is the stub Screen's size.
        Assert.Equal("initialize(com.unity3d.player.UnityPlayerActivity," + texture.GetNativeTextureID()
            + ",1920,1080,1280,720,inject.js,config.json,XBaseViewPlugin)", XBaseViewU3DPlugin.told[0]);
        Assert.Single(XBaseViewU3DPlugin.told, call => call.StartsWith("initialize"));
        Assert.Equal("destroy()", XBaseViewU3DPlugin.told.Last());
        // The web texture is destroyed with the browser, so it converts to false; the title is
        // empty because this test sends no title callback.
        Assert.False(texture);
        Assert.Equal("ReportWebXbaseDuration duration=0 title= url=http://example.com/", mLog.ToString().Trim());
    }

    [Fact]
    public void NavigationTellsTheBrowser()
    {
        mPlugin.Load("  http://example.com/  ");
        mPlugin.GoBack();
        mPlugin.GoForward();
        mPlugin.Refresh();
        Assert.Equal(new[] { "load(http://example.com/)", "goBack()", "goForward()", "refresh()" }, ToldAfterInitialize());
    }

    [Fact]
    public void InteractionTellsTheBrowserAndScrollingAnswersFromIt()
    {
        // pageLength is static and stays 100 for later tests. The offset starts at 0, so up is
        // false (0 > 0 fails) and down is true (0 < 100).
        XBaseViewU3DPlugin.pageLength = 100f;
        Assert.False(mPlugin.CanScrollUp());
        Assert.True(mPlugin.CanScrollDown());
        mPlugin.SetWhetherEnableWebInteract(true);
        mPlugin.SetGazeEnterExitWebPage(0.5f, 0.25f, false);
        mPlugin.ClickEvent(1f, 2f);
        mPlugin.GenericMotionEvent(3f, 4f);
        mPlugin.ZoomBy(1.5f);
        mPlugin.EnableHighLight();
        mPlugin.DisableHighLight();
        // 60 + 40 brings the offset to 100, so up holds and down fails (100 < 100 is false);
        // PageUp(200) would give -100 and is clamped to 0.
        mPlugin.PageDown(60f);
        mPlugin.ScrollBy(40f);
        Assert.True(mPlugin.CanScrollUp());
        Assert.False(mPlugin.CanScrollDown());
        mPlugin.PageUp(200f);
        Assert.False(mPlugin.CanScrollUp());
        // Bools print as True and False, floats in invariant culture, and SetGazeEnterExitWebPage
        // reaches the browser as setGazeEnterLeaveWebPage.
        Assert.Equal(new[] { "setWhetherEnableWebInteract(True)", "setGazeEnterLeaveWebPage(0.5,0.25,False)"
            , "clickEvent(1,2)", "genericMotionEvent(3,4)", "zoomBy(1.5)", "enableHighLight()", "disableHighLight()"
            , "pageDown(60)", "scrollBy(40)", "pageUp(200)" }, ToldAfterInitialize());
    }

    [Fact]
    public void DisplayAreaSkipsAnUnchangedSizeAndResizeKeepsItsAspect()
    {
        // 1280x720 is already the size from Initialize, so this call reaches no browser method;
        // only the 800x600 call is recorded.
        mPlugin.SetDisplayAreaSize(1280, 720);
        GameObject resize = mScreen;
        resize.transform.localScale = new Vector3(2f, 1f, 1f);
        mPlugin.SetResizeObject(ref resize);
        mBrowser.SendMessage("Update");
        // Update keeps x and sets y from the display aspect: 2 × 720 / 1280 = 1.125.
        Assert.Equal(1.125f, resize.transform.localScale.y, 5);

        mPlugin.SetDisplayAreaSize(800, 600);
        Assert.Equal(new[] { "setDisplayAreaSize(800,600)" }, ToldAfterInitialize());
        Assert.Equal(800, mPlugin.GetDisplayWidth());
        Assert.Equal(600, mPlugin.GetDisplayHeight());
    }

    [Fact]
    public void UpdatePutsTheWebTextureOnEachActiveTarget()
    {
        var hidden = new GameObject("hidden");
        hidden.AddComponent<MeshRenderer>();
        hidden.SetActive(false);
        // The null entry and the inactive object are both passed over; only the active screen's
        // material gets the web texture.
        mPlugin.mTargetMaterial = new[] { null, mScreen, hidden };
        mBrowser.SendMessage("Update");
        UnityEngine.Object.Destroy(hidden);
        Assert.NotNull(ScreenMaterial().mainTexture);
        Assert.Null(hidden.GetComponent<MeshRenderer>().material.mainTexture);
    }

    [Fact]
    public void ShaderFollowsTheDetectedFormatUntilWebModeExits()
    {
        // PANO_ formats select the FULL_ shaders, and NORMAL_ formats keep their own name.
        var modes = new Dictionary<string, string> { { "NORMAL_3D_LR", "NORMAL_3D_LR" }, { "PANO_3D_LR", "FULL_3D_LR" }
            , { "NORMAL_3D_TB", "NORMAL_3D_TB" }, { "PANO_3D_TB", "FULL_3D_TB" } };
        foreach (var format in modes)
        {
            Native("OnDetectedWebPageMediaFormat", format.Key);
            Assert.Equal(format.Value, ScreenMaterial().shader.name);
        }
        Native("OnDetectedWebPageMediaFormat", "NORMAL_3D_LR");
        // Exiting web mode and the next Update leave the last shader, NORMAL_3D_LR, in place.
        Native("OnExitWebMode", "video");
        mBrowser.SendMessage("Update");
        Assert.Equal("NORMAL_3D_LR", ScreenMaterial().shader.name);
    }

    [Fact]
    public void VideoClientControlsTheBrowserAndAnswersFromIt()
    {
        var video = new XBaseVideoClient(mPlugin, null, null, null, null, null, null, null, null, null);
        XBaseViewU3DPlugin.videoLength = 60000;
        video.PlayVideo();
        Assert.True(video.IsPlaying());
        video.PauseVideo();
        Assert.False(video.IsPlaying());
        video.PlayWebVRVideo();
        video.PauseWebVRVideo();
        video.EnterWebMode("video");
        video.ExitWebMode("video");
        video.SetMediaVolume(0.5);
        video.SeekTo(1500);
        Assert.Equal(1500, video.GetCurrentPosition());
        Assert.Equal(60000, video.GetDuration());
        Assert.Equal(new[] { "startVideo()", "pauseVideo()", "playWebVRVideo()", "pauseWebVRVideo()", "enterWebMode(video)"
            , "exitWebMode(video)", "setVideoVolume(0.5)", "seekVideoTo(1500)" }, ToldAfterInitialize());

        // Once the plugin is destroyed, the client is expected to answer not playing and -1 for
        // both duration and position.
        UnityEngine.Object.Destroy(mBrowser);
        Assert.False(video.IsPlaying());
        Assert.Equal(-1, video.GetDuration());
        Assert.Equal(-1, video.GetCurrentPosition());
    }

    [Fact]
    public void MediaSessionResumesOnlyWhatWasPlaying()
    {
        mPlugin.StartVideo();
        // The stub's suspendMediaSession clears isVideoPlaying, so resumeMediaSession is expected
        // only after the first suspend, when a video was playing.
        mPlugin.SuspendMediaSession();
        mPlugin.ResumeMediaSession();
        Assert.True(mPlugin.IsVideoPlaying());
        mPlugin.PauseVideo();
        mPlugin.SuspendMediaSession();
        mPlugin.ResumeMediaSession();
        Assert.False(mPlugin.IsVideoPlaying());
        Assert.Single(XBaseViewU3DPlugin.told, "resumeMediaSession()");
    }

    [Fact]
    public void PageEventsReachTheUIClientAfterTheSniffResetUntilReset()
    {
        // The video client's sniff handler is expected to get "none" at each page load start,
        // before the UI client's handler.
        new XBaseVideoClient(mPlugin, Record("sniff"), null, null, null, null, null, null, null, null);
        var ui = new XBaseUIClient(mPlugin, Record("started"), Record("stopped"), Record("title"), Record("url"), Record("icon"));
        Native("OnPageLoadStarted", "a");
        Native("OnPageLoadStopped", "a");
        Native("OnTitleReceived", "Title");
        Native("OnUrlChanged", "b");
        Native("OnIconReceived", "c");
        // After Reset the UI handlers get nothing: load start "d" and title "Other" add only the
        // video client's sniff:none.
        ui.Reset();
        Native("OnPageLoadStarted", "d");
        Native("OnTitleReceived", "Other");
        Assert.Equal(new[] { "sniff:none", "started:a", "stopped:a", "title:Title", "url:b", "icon:c", "sniff:none" }, mGot);
    }

    [Fact]
    public void VideoEventsReachTheVideoClient()
    {
        new XBaseVideoClient(mPlugin, Record("sniff"), Record("format"), null, Record("enter"), Record("exit")
            , Record("completion"), Record("error"), Record("started"), Record("paused"));
        // OnVideoPrepared adds no entry, so nine callbacks give eight.
        Native("OnSniffedWebPageMediaType", "video");
        Native("OnDetectedWebPageMediaFormat", "NORMAL_3D_LR");
        Native("OnEnterWebMode", "video");
        Native("OnExitWebMode", "video");
        Native("OnVideoPrepared", "video");
        Native("OnVideoCompletion", "video");
        Native("OnVideoError", "404");
        Native("OnVideoStarted", "");
        Native("OnVideoPaused", "");
        Assert.Equal(new[] { "sniff:video", "format:NORMAL_3D_LR", "enter:video", "exit:video", "completion:video"
            , "error:404", "started:", "paused:" }, mGot);
        // Error text must be an integer: "404" passes on, while "none" throws FormatException.
        Assert.Throws<FormatException>(() => mPlugin.OnVideoError("none"));
    }

    [Fact]
    public void HoverObserversGetTheInfoUntilRemoved()
    {
        EventHandler<WebModuleArgs> enter = Record("enter"), exit = Record("exit");
        mPlugin.AddHoverStateObserver(enter, exit);
        // An observer with a null exit handler still gets enter events.
        mPlugin.AddHoverStateObserver(Record("kept"), null);
        Native("OnHoverEnterWebElement", "a");
        Native("OnHoverExitWebElement", "b");
        mPlugin.RemoveHoverStateObserver(enter, exit);
        Native("OnHoverEnterWebElement", "c");
        Native("OnHoverExitWebElement", "d");
        // Observers run in the order added; after removal only kept:c is added, and exit "d"
        // reaches no handler.
        Assert.Equal(new[] { "enter:a", "kept:a", "exit:b", "kept:c" }, mGot);
    }

    [Fact]
    public void VoiceControlObserversGetTheInfoUntilRemoved()
    {
        EventHandler<WebModuleArgs> removed = Record("removed");
        mPlugin.AddVoiceControlTriggerObserver(removed);
        mPlugin.AddVoiceControlTriggerObserver(Record("kept"));
        Native("TriggerHeiChaVoiceControl", "a");
        mPlugin.RemoveVoiceControlTriggerObserver(removed);
        Native("TriggerHeiChaVoiceControl", "b");
        Assert.Equal(new[] { "removed:a", "kept:a", "kept:b" }, mGot);
    }

    [Fact]
    public void ReportDataReachesReportWebSceneAndBadInputReportsNothing()
    {
        // The three good reports become ReportLoadInfo with type=1, ReportErrorCode with an empty
        // title, and ReportWebXbaseDuration with an empty title.
        mPlugin.SumitReportData("{\"type\":\"pageVisitInfo\",\"url\":\"u\",\"title\":\"t\"}");
        mPlugin.SumitReportData("{\"type\":\"loadErrorInfo\",\"url\":\"u\",\"errorCode\":-2}");
        mPlugin.SumitReportData("{\"type\":\"pageDwellTime\",\"url\":\"u\",\"pageDwellTime\":5}");
        // Each bad input is expected to log nothing and throw nothing. These are a zero error
        // code, a missing url, title or field, a non-numeric value, no type, a JSON array, text
        // that isn't JSON, and null.
        foreach (string bad in new[] { "{\"type\":\"loadErrorInfo\",\"url\":\"u\",\"errorCode\":0}"
            , "{\"type\":\"loadErrorInfo\",\"errorCode\":-2}", "{\"type\":\"loadErrorInfo\",\"url\":\"u\",\"errorCode\":\"x\"}"
            , "{\"type\":\"pageVisitInfo\",\"url\":\"u\"}", "{\"type\":\"pageDwellTime\",\"pageDwellTime\":5}"
            , "{\"type\":\"pageDwellTime\",\"url\":\"u\",\"pageDwellTime\":\"x\"}", "{\"url\":\"u\"}", "[1]", "no json", null })
        {
            mPlugin.SumitReportData(bad);
        }
        // Lines are split on Environment.NewLine, which WriteLine writes after each report.
        Assert.Equal(new[] { "ReportLoadInfo url=u title=t type=1", "ReportErrorCode url=u title= errorCode=-2"
            , "ReportWebXbaseDuration duration=5 title= url=u" }, mLog.ToString().Trim().Split(Environment.NewLine));
    }
}
