/*
 * Tests the smaller scripts one at a time. Each test builds its own objects in the shared scene,
 * sends Start or Update by hand and destroys those objects, so later Find and FindObjectOfType
 * lookups don't meet them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NW;
using UnityEngine;
using Xunit;

// The stand-ins' scene and the console are shared: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    [Fact]
    public void BrightnessColourRunsFromGreyToWhiteUnclamped()
    {
        var brightness = new BrightnessCtrl();
        brightness.SetBrightnessValue(0f);
        // The expected colour is linear in the value: 0 gives 0.2, 50 gives 0.2 + 50 × 0.008 =
        // 0.6, and 150 gives 1.4, so a channel above 1 is not clamped.
        Assert.Equal(0.2f, brightness.GetBrightnessColor().r, 5);
        brightness.SetBrightnessValue(50f);
        Assert.Equal(0.6f, brightness.GetBrightnessColor().g, 5);
        brightness.SetBrightnessValue(150f);
        Assert.Equal(1.4f, brightness.GetBrightnessColor().b, 5);
    }

    [Fact]
    public void ReticleCanvasSortsAboveOtherCanvases()
    {
        var reticle = new GameObject("reticle");
        var canvas = reticle.AddComponent<Canvas>();
        reticle.AddComponent<ReticleCanvas>();
        reticle.SendMessage("Start");
        // Destroyed before the assertion, so the object leaves the scene even if it fails; the
        // canvas field stays readable.
        UnityEngine.Object.Destroy(reticle);
        Assert.Equal(100, canvas.sortingOrder);
    }

    [Fact]
    public void SceneSwitchAnimationLogsOk()
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        var listener = new GameObject("listener").AddComponent<SceneSwitcherListener>();
        listener.StartSceneAnimation(this, new ScenceSwitchInfo());
        // Restored before Destroy, so only what StartSceneAnimation writes is compared with "ok".
        Console.SetOut(console);
        UnityEngine.Object.Destroy(listener.gameObject);
        Assert.Equal("ok", log.ToString().Trim());
    }

    [Fact]
    public void VoiceCommandsFromJavaReachTheSetHandlers()
    {
        var got = new List<object>();
        var receiver = new VoiceCmdReceiver();
        // No handler is set yet, so these two calls must pass without throwing and add nothing to
        // got.
        receiver.Invoke("callback", new object[] { 1 });
        receiver.Invoke("passmsg", new object[] { "dropped" });
        receiver.setVoiceCmdHandler(cmd => got.Add(cmd));
        receiver.setVoiceStrHandler(msg => got.Add(msg));
        receiver.Invoke("callback", new object[] { 7 });
        receiver.Invoke("passmsg", new object[] { "next page" });
        Assert.Equal(new object[] { 7, "next page" }, got);
    }

    [Fact]
    public void VoiceCommandDoubleHandsTenAtOnce()
    {
        int got = 0;
        // The handler gets 10 during setVoiceCmdHandler itself, with no Invoke from Java.
        new VoiceCmdReceiverTest().setVoiceCmdHandler(cmd => got = cmd);
        Assert.Equal(10, got);
    }

    [Fact]
    public void NoDirectRenderTurnsOffAStereoControllerCreatedLater()
    {
        var switcher = new GameObject("switcher");
        switcher.AddComponent<noDirectRender>();
        // This Update runs while no StereoController exists and must not fail; the one after the
        // rig exists turns it off.
        switcher.SendMessage("Update");
        var rig = new GameObject("rig");
        var stereo = rig.AddComponent<StereoController>();
        switcher.SendMessage("Update");
        UnityEngine.Object.Destroy(switcher);
        UnityEngine.Object.Destroy(rig);
        Assert.False(stereo.directRender);
    }
}
