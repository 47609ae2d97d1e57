// The start: plays the Unity engine's part for the scripts. It builds the scene, sends Start and
// Update, passes the Java side's callbacks as UnitySendMessage does, and destroys the web view.
using System;
using UnityEngine;

/// <summary>
/// Builds a handler that prints each client event as "name: data", so every callback shows on the
/// console under its own label.
/// </summary>
public static class Program
{
    private static System.EventHandler<WebModuleArgs> Print(string name)
    {
        return (sender, args) => Console.WriteLine(name + ": " + args.data);
    }

    public static int Main(string[] args)
    {
        // Both the url and the media format are required; with fewer arguments the usage goes to
        // stderr and the exit code is 2.
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Host <url> <media format, such as PANO_3D_LR>");
            return 2;
        }

        GameObject screen = new GameObject("screen");
        screen.AddComponent<MeshRenderer>();
        screen.AddComponent<ChangeShader>();
        GameObject browser = new GameObject("browser");
        XBaseViewPlugin webView = browser.AddComponent<XBaseViewPlugin>();
        // The screen is both the only texture target and the resize object, so the plugin's
        // per-frame work applies to its material and its scale.
        webView.mTargetMaterial = new[] { screen };
        webView.SetResizeObject(ref screen);
        GameObject reticle = new GameObject("reticle");
        Canvas canvas = reticle.AddComponent<Canvas>();
        reticle.AddComponent<ReticleCanvas>();
        GameObject rig = new GameObject("rig");
        StereoController stereoController = rig.AddComponent<StereoController>();
        GameObject videoScene = new GameObject("videoScene");
        videoScene.AddComponent<noDirectRender>();
        GameObject[] scene = { screen, browser, reticle, rig, videoScene };
        // Every object gets Start before Initialize and Load are called.
        Array.ForEach(scene, gameObject => gameObject.SendMessage("Start"));

        webView.Initialize(1280, 720, "xbase/inject.js", "xbase/config.json");
        new XBaseUIClient(webView, Print("page load started"), Print("page load stopped"), Print("title"), Print("url"), Print("icon"));
        new XBaseVideoClient(webView, Print("media type"), Print("media format"), Print("volume"), Print("enter web mode")
            , Print("exit web mode"), Print("video completion"), Print("video error"), Print("video started"), Print("video paused"));

        webView.Load(args[0]);
        // The callbacks below carry the trimmed url, as Load trims it; GameObject.Find succeeds
        // only if the plugin's object is by now named XBaseViewPlugin, and a null result would
        // throw here.
        string url = args[0].Trim();
        GameObject.Find("XBaseViewPlugin").SendMessage("OnPageLoadStarted", url);
        GameObject.Find("XBaseViewPlugin").SendMessage("OnPageLoadStopped", url);
        GameObject.Find("XBaseViewPlugin").SendMessage("OnDetectedWebPageMediaFormat", args[1]);

        // Three Update frames run after the callbacks, so the printed scale and shader are those
        // left by per-frame work.
        for (int frame = 0; frame < 3; frame++)
        {
            Array.ForEach(scene, gameObject => gameObject.SendMessage("Update"));
        }

        Material material = screen.GetComponent<MeshRenderer>().material;
        Console.WriteLine("screen scale: " + screen.transform.localScale.x + " x " + screen.transform.localScale.y);
        // The shader is tested through Object's bool conversion; "none" is printed when no shader
        // was ever set.
        Console.WriteLine("screen shader: " + (material.shader ? material.shader.name : "none"));
        Console.WriteLine("reticle sorting order: " + canvas.sortingOrder);
        Console.WriteLine("direct render: " + stereoController.directRender);
        // Destroy sends OnDestroy to the browser's components and takes the object out of the
        // scene.
        UnityEngine.Object.Destroy(browser);
        return 0;
    }
}
