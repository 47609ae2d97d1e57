/*
 * Bridges a native Android web view into Unity. XBaseViewPlugin owns the Java plugin object and a
 * texture that the native side draws page contents into, and binds that texture to target meshes
 * from Update. Native callbacks arrive as public string-taking methods on XBaseViewPlugin. Page
 * events are routed to an XBaseUIClient and media events to an XBaseVideoClient, and each client
 * wraps the payload in WebModuleArgs and raises private events filled from its constructor.
 * XBaseVideoClient also sends playback commands back through the view to Java. Initialize must run
 * before the other native calls.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Receives page-level callbacks forwarded by XBaseViewPlugin and re-raises each one to the
/// handlers supplied at construction.
/// </summary>
public class XBaseUIClient
{
    private XBaseViewPlugin mXBaseView;

    public XBaseUIClient(XBaseViewPlugin xbaseView
        ,System.EventHandler<WebModuleArgs> handlePageLoadStarted
        , System.EventHandler<WebModuleArgs> handlePageLoadStopped
        , System.EventHandler<WebModuleArgs> handleTitleReceived
        , System.EventHandler<WebModuleArgs> handleUrlChanged
        , System.EventHandler<WebModuleArgs> handleIconReceived
        )
    {
        mXBaseView = xbaseView;
        // Registers with the view and replaces any UI client it already held, so only the most
        // recently built instance receives page callbacks.
        mXBaseView.SetXBaseUIClient(this);

        // Adding a null handler leaves that event null, so the matching On method for that event
        // does nothing.
        eHandlePageLoadStarted += handlePageLoadStarted;
        eHandlePageLoadStopped += handlePageLoadStopped;
        eHandleTitleReceived += handleTitleReceived;
        eHandleUrlChanged += handleUrlChanged;
        eHandleIconReceived += handleIconReceived;

    }

    #region Event
    /// <summary>
    /// The events are private, so handlers can be attached only through the constructor and can
    /// only be removed all at once by Reset.
    /// </summary>
    private event System.EventHandler<WebModuleArgs> eHandlePageLoadStarted;
    private event System.EventHandler<WebModuleArgs> eHandlePageLoadStopped;
    private event System.EventHandler<WebModuleArgs> eHandleTitleReceived;
    private event System.EventHandler<WebModuleArgs> eHandleUrlChanged;
    private event System.EventHandler<WebModuleArgs> eHandleIconReceived;
    #endregion

    /// <summary>
    /// The finalizer only clears this object's handler fields. It does not unregister the client
    /// from the view.
    /// </summary>
    ~XBaseUIClient()
    {
        Reset();
    }

    /// <summary>
    /// The view still holds this client after Reset, so later page callbacks still arrive but are
    /// ignored.
    /// </summary>
    public void Reset()
    {
        eHandlePageLoadStarted = null;
        eHandlePageLoadStopped = null;
        eHandleTitleReceived = null;
        eHandleUrlChanged = null;
        eHandleIconReceived = null;
    }

    #region FuncEvent

    /// <summary>
    /// Called by XBaseViewPlugin.OnPageLoadStarted after the media type has been reset to "none".
    /// The url becomes WebModuleArgs.data, and the sender is this client, not the view.
    /// </summary>
    public void OnPageLoadStarted(string url)
    {
        if (eHandlePageLoadStarted != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = url;
            eHandlePageLoadStarted.Invoke(this, args);
        }
        else
        {
        }
    }

    public void OnPageLoadStopped(string url)
    {
        if (eHandlePageLoadStopped != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = url;
            eHandlePageLoadStopped.Invoke(this, args);
        }
        else
        {
        }
    }
    public void OnTitleReceived(string title)
    {
        if (eHandleTitleReceived != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = title;
            eHandleTitleReceived.Invoke(this, args);
        }
        else
        {
        }
    }

    public void OnUrlChanged(string url)
    {
        if (eHandleUrlChanged != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = url;
            eHandleUrlChanged.Invoke(this, args);
        }
        else
        {
        }
    }

    /// <summary>
    /// Passes the string the view received in OnIconReceived through as data, unchanged.
    /// </summary>
    public void OnIconReceived(string url)
    {
        if (eHandleIconReceived != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = url;
            eHandleIconReceived.Invoke(this, args);
        }
        else
        {
        }
    }
    #endregion
}

/// <summary>
/// A two-way media wrapper. The PluginFunc methods forward playback commands to the view, and the
/// FuncEvent methods are called by the view and raise the handlers given at construction.
/// </summary>
public class XBaseVideoClient
{
    private XBaseViewPlugin m_XBaseView;

    public XBaseVideoClient(XBaseViewPlugin xbaseView
        ,System.EventHandler<WebModuleArgs> handleSniffWebType
        ,System.EventHandler<WebModuleArgs> handleDetectMediaFormat
        ,System.EventHandler<WebModuleArgs> handleMediaVolumeUpdate
        ,System.EventHandler<WebModuleArgs> handleEnterWebMode
        ,System.EventHandler<WebModuleArgs> handleExitWebMode
        ,System.EventHandler<WebModuleArgs> handleVideoCompletion
        ,System.EventHandler<WebModuleArgs> handleVideoError
        ,System.EventHandler<WebModuleArgs> handleVideoStarted
        ,System.EventHandler<WebModuleArgs> handleVideoPaused
        )
    {
        m_XBaseView = xbaseView;
        // Replaces any video client the view held, so media callbacks reach only the latest
        // constructed instance.
        m_XBaseView.SetXBaseVideoClient(this);

        // As in the UI client, a null argument leaves that event without handlers, and its
        // callback is then skipped.
        eHandleSniffWebType += handleSniffWebType;
        eHandleDetectMediaFormat += handleDetectMediaFormat;
        eHandleMediaVolumeUpdate += handleMediaVolumeUpdate;
        eHandleEnterWebMode += handleEnterWebMode;
        eHandleExitWebMode += handleExitWebMode;
        eHandleVideoCompletion += handleVideoCompletion;
        eHandleVideoError += handleVideoError;
        eHandleVideoStarted += handleVideoStarted;
        eHandleVideoPaused += handleVideoPaused;
    }

    #region Event
    private event System.EventHandler<WebModuleArgs> eHandleSniffWebType;
    private event System.EventHandler<WebModuleArgs> eHandleDetectMediaFormat;
    private event System.EventHandler<WebModuleArgs> eHandleMediaVolumeUpdate;
    private event System.EventHandler<WebModuleArgs> eHandleEnterWebMode;
    private event System.EventHandler<WebModuleArgs> eHandleExitWebMode;
    private event System.EventHandler<WebModuleArgs> eHandleVideoCompletion;
    private event System.EventHandler<WebModuleArgs> eHandleVideoError;
    private event System.EventHandler<WebModuleArgs> eHandleVideoStarted;
    private event System.EventHandler<WebModuleArgs> eHandleVideoPaused;
    #endregion

    ~XBaseVideoClient()
    {
        Reset();
    }

    /// <summary>
    /// Clears only the handlers. The view keeps its reference to this client and keeps forwarding
    /// media callbacks to it.
    /// </summary>
    public void Reset()
    {
        eHandleSniffWebType = null;
        eHandleDetectMediaFormat = null;
        eHandleMediaVolumeUpdate = null;
        eHandleEnterWebMode =null;
        eHandleExitWebMode = null;
        eHandleVideoCompletion = null;
        eHandleVideoError = null;
        eHandleVideoStarted = null;
        eHandleVideoPaused = null;
    }

    #region PluginFunc
    /// <summary>
    /// Every command method here checks the view reference and does nothing when it is null.
    /// </summary>
    public void EnterWebMode(string mediaType)
    {
        if (m_XBaseView != null)
        {
            m_XBaseView.EnterWebMode(mediaType);
        }
    }

    public void ExitWebMode(string mediaType)
    {
        if (m_XBaseView != null)
        {   
            m_XBaseView.ExitWebMode(mediaType);
        }
    }

    public void PauseWebVRVideo()
    {
        if (m_XBaseView != null)
        {
            m_XBaseView.PauseWebVRVideo();
        }
    }

    public void PlayWebVRVideo()
    {
        if (m_XBaseView != null)
        {
            m_XBaseView.PlayWebVRVideo();
        }
    }
    public void PauseVideo()
    {
        if(m_XBaseView != null)
        {
            m_XBaseView.PauseVideo();
        }
    }

    /// <summary>
    /// Maps to the view's StartVideo method.
    /// </summary>
    public void PlayVideo()
    {
        if(m_XBaseView != null)
        {
            m_XBaseView.StartVideo();
        }
    }

    /// <summary>
    /// The volume is passed through as a double with no range check at this level.
    /// </summary>
    public void SetMediaVolume(double vol)
    {
        if(m_XBaseView != null)
        {
            m_XBaseView.SetVideoVolume(vol);
        }
    }

    /// <summary>
    /// Returns false when there is no view; otherwise it returns the native isVideoPlaying result.
    /// </summary>
    public bool IsPlaying()
    {
        bool bIsPlaying = false;
        if(m_XBaseView != null)
        {
            bIsPlaying = m_XBaseView.IsVideoPlaying();
        }
        return bIsPlaying;
    }

    public int GetDuration()
    {
        // -1 is returned only when there is no view; otherwise the value comes from the view's
        // GetVideoDuration.
        int videoDuration = -1;
        if(m_XBaseView != null)
        {
            videoDuration = m_XBaseView.GetVideoDuration();
        }
        return videoDuration;
    }

    public int GetCurrentPosition()
    {
        int videoCurrentPosition = -1;
        if(m_XBaseView != null)
        {
            videoCurrentPosition = m_XBaseView.GetVideoCurrentPosition();
        }
        return videoCurrentPosition;
    }

    /// <summary>
    /// The position is forwarded unchanged to the view's SeekVideoTo.
    /// </summary>
    public void SeekTo(int msec)
    {
        if(m_XBaseView != null)
        {
            m_XBaseView.SeekVideoTo(msec);
        }
    }
    #endregion

    #region FuncEvent

    /// <summary>
    /// The view also calls this with "none" at the start of every page load, so handlers see the
    /// sniffed type reset before the new page reports its own.
    /// </summary>
    public void OnSniffedWebPageMediaType(string mediaType)
    {
        if (eHandleSniffWebType != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = mediaType;
            eHandleSniffWebType.Invoke(this,args);
        }
        else
        {
        }
    }

    /// <summary>
    /// By the time this runs, the view has already stored the format. The shaders are switched only
    /// after these handlers return.
    /// </summary>
    public void OnDetectedWebPageMediaFormat(string mediaFormat)
    {
        if (eHandleDetectMediaFormat != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = mediaFormat;
            eHandleDetectMediaFormat.Invoke(this, args);
        }
        else
        {
        }
    }

    public void OnEnterWebMode(string mediaType)
    {
        if (eHandleEnterWebMode != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = mediaType;
            eHandleEnterWebMode.Invoke(this, args);
        }
        else
        {
        }
    }

    public void OnExitWebMode(string mediaType)
    {
        if (eHandleExitWebMode != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = mediaType;
            eHandleExitWebMode.Invoke(this, args);
        }
        else
        {
        }
    }

    public void OnVideoPrepared(string mediaType)
    {
        
    }

    public void OnVideoCompletion(string mediaType)
    {
        if (eHandleVideoCompletion != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = mediaType;
            eHandleVideoCompletion.Invoke(this, args);
        }
        else
        {
        }
    }

    /// <summary>
    /// The view parses the native error string to an int before calling this method, and this
    /// method turns it back into text. For example, a native "-1" reaches handlers as "-1".
    /// </summary>
    public void OnVideoError(int errorCode)
    {
        if (eHandleVideoError != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = errorCode.ToString();
            eHandleVideoError.Invoke(this, args);
        }
        else
        {
        }
    }

    /// <summary>
    /// No payload: the args are created but their data is never set.
    /// </summary>
    public void OnVideoStarted()
    {
        if (eHandleVideoStarted != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            eHandleVideoStarted.Invoke(this, args);
        }
        else
        {
        }
    }

    public void OnVideoPaused()
    {
        if (eHandleVideoPaused != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            eHandleVideoPaused.Invoke(this, args);
        }
        else
        {
        }
    }
    #endregion
}

/// <summary>
/// Unity component that owns the native web view. It drives the per-frame texture update, exposes
/// navigation and video commands, and receives the string callbacks the native side sends to this
/// object.
/// </summary>
public class XBaseViewPlugin : MonoBehaviour 
{
    /// <summary>
    /// Objects that display the page. Each active entry needs a MeshRenderer, and entries that also
    /// have a ChangeShader get their shader mode set. Null or inactive entries are skipped.
    /// </summary>
    public GameObject[] mTargetMaterial = null;

    private XBaseVideoClient mXBaseVideoClient;
    private XBaseUIClient mXBaseUIClient;
    /// <summary>
    /// Assigned to the GameObject's name in Start and passed to the native initialize call, so the
    /// object's name matches what the native side was given.
    /// </summary>
    private string mXBaseViewName = "XBaseViewPlugin";

    private GameObject mObjResize;
    /// <summary>
    /// Starts true so the first Update applies the aspect ratio to a resize object set before it;
    /// SetResizeObject raises it again.
    /// </summary>
    private bool mIsObjectResize = true;
    /// <summary>
    /// Created in Initialize. Its native texture id is handed to the Java plugin, which draws page
    /// contents into it.
    /// </summary>
    private Texture2D mWebContentsTexture;
    private AndroidJavaObject mXBasePluginJavaObject;

    /// <summary>
    /// Playing state captured by SuspendMediaSession and read by ResumeMediaSession.
    /// </summary>
    private bool mIsPlayingBefore = false;

    /// <summary>
    /// Set by Initialize on success and by SetDisplayAreaSize. The resize in Update uses them for
    /// the aspect ratio.
    /// </summary>
    private int mDisplayWidth;
    private int mDisplayHeight;

    /// <summary>
    /// True only after the native initialize call returned without throwing. It gates the per-frame
    /// texture work and blocks a repeat Initialize.
    /// </summary>
    private bool mIsXBaseViewPluginInitialized = false;
    /// <summary>
    /// The last format from OnDetectedWebPageMediaFormat, cleared by OnExitWebMode.
    /// ChangeActiveShaderByMediaFormat maps it to a shader mode.
    /// </summary>
    private string mMediaFormat = string.Empty;

    #region EventVariables
    /// <summary>
    /// Raised from native callbacks. Subscribers attach only through the Add and Remove observer
    /// methods below.
    /// </summary>
    private event System.EventHandler<WebModuleArgs> eHandleHoverEnterWebItem;
    private event System.EventHandler<WebModuleArgs> eHandleHoverExitWebItem;
    private event System.EventHandler<WebModuleArgs> triggerVoiceControl;
   
    #endregion

    void Start()
    {
        name = mXBaseViewName;
    }
	
	void Update () 
    {
        // One-shot: the flag is cleared before the null check, so if no resize object is set the
        // request is dropped rather than retried.
        if (mIsObjectResize)
        {
            mIsObjectResize = false;
            if (mObjResize != null)
            {
                // Height over width keeps the display's aspect. For a 1280x720 area fScale is
                // 0.5625, so a localScale.x of 2 gives a y scale of 1.125; x and z are unchanged.
                float fScale = (float)mDisplayHeight / mDisplayWidth;
                mObjResize.transform.localScale = new Vector3(mObjResize.transform.localScale.x, mObjResize.transform.localScale.x * fScale, mObjResize.transform.localScale.z);
            }
        }

        UpdateWebTexture();
	}

    private void UpdateWebTexture()
    {
        if (CheckIfAndroid() && mIsXBaseViewPluginInitialized)
        {
            // The native side refreshes the texture it was given through GetNativeTextureID. Once
            // initialized, this runs every frame, before the material check, whether or not any
            // target is active.
            mXBasePluginJavaObject.Call("updateWebContentsTexture");
            if (mTargetMaterial != null)
            {
                for (int materialIndex = 0; materialIndex < mTargetMaterial.Length; materialIndex++)
                {
                    GameObject child = mTargetMaterial[materialIndex];
                    // Null or inactive targets are skipped each frame and get the texture once
                    // they become active.
                    if (child == null || !child.activeInHierarchy)
                    {
                        continue;
                    }
                    // Reassigns only when the material shows a different texture, so the shader
                    // switch below runs once per binding instead of every frame.
                    if (child.GetComponent<MeshRenderer>().material.mainTexture != mWebContentsTexture)
                    {
                        child.GetComponent<MeshRenderer>().material.mainTexture = mWebContentsTexture;
                        // A newly bound target gets the shader for the current format, which
                        // covers a format that was detected before this target became active.
                        ChangeActiveShaderByMediaFormat();
                    }
                }
            }
        }
    }
    private void OnApplicationPause(bool bPause)
    {
 
    }

    void OnDestroy()
    {
        // Reads the dwell-time report first, because Destroy then tells the native object to tear
        // down.
        GetLastPageDwellTime();
        Destroy();
        mIsXBaseViewPluginInitialized = false;
    }

    /// <summary>
    /// A private overload with no parameters. The inner Destroy(mWebContentsTexture) call resolves
    /// to UnityEngine.Object.Destroy for the texture.
    /// </summary>
    private void Destroy()
    {
        if (mWebContentsTexture != null)
        {
            Destroy(mWebContentsTexture);
        }

        if (CheckIfAndroid() && mXBasePluginJavaObject != null)
        {
            mXBasePluginJavaObject.Call("destroy");
        }
    }

    private bool CheckIfAndroid()
    {
        // Returns true unconditionally, so every guard built on it passes and the native object is
        // always called.
        return true;
    }

    public void Initialize(int iDisplayWidth
        ,int iDisplayHeight
        ,string xbaseInjectJSFilePath
        ,string xbaseConfigFilePath
        )
    {
        // A second call after success is ignored. After a failed native initialize the flag stays
        // false, so a retry builds a new texture and a new Java object.
        if (mIsXBaseViewPluginInitialized)
        {
            return;
        }
        // The texture matches the display area size and uses ARGB32 without mipmaps. Clamp wrap
        // mode keeps edge pixels from repeating across the mesh.
        mWebContentsTexture = new Texture2D(iDisplayWidth 
            , iDisplayHeight 
            , TextureFormat.ARGB32, false);
        mWebContentsTexture.filterMode = FilterMode.Bilinear;
        mWebContentsTexture.wrapMode = TextureWrapMode.Clamp;

        // Created before the platform check and outside the try, so later native calls have an
        // object even if initialize throws.
        mXBasePluginJavaObject = new AndroidJavaObject("com.baidu.bbs.unityplugin.XBaseViewU3DPlugin");

        if (CheckIfAndroid())
        {
            AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // The current Unity activity is read from the player class and passed as the first
            // initialize argument.
            AndroidJavaObject currentActivityObject = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            try
            {
                // Sends the screen size and the display area size separately, followed by the two
                // file paths and the object name.
                mXBasePluginJavaObject.Call("initialize", currentActivityObject
                    , mWebContentsTexture.GetNativeTextureID()
                    , Screen.width
                    , Screen.height
                    , iDisplayWidth
                    , iDisplayHeight
                    , xbaseInjectJSFilePath
                    , xbaseConfigFilePath
                    , mXBaseViewName
                    );
                // The sizes and the flag are stored only on success. On failure they keep their
                // previous values, and the exception is logged rather than rethrown.
                mDisplayHeight = iDisplayHeight;
                mDisplayWidth = iDisplayWidth;
                mIsXBaseViewPluginInitialized = true;
            }
            catch (System.Exception ex)
            {
                DebugWrapper.Log("XBaseViewPlugin initialize failed: " + ex);
            }
        }
    }

    /// <summary>
    /// Called from the XBaseVideoClient constructor. Only one client is held, so each new client
    /// replaces the last.
    /// </summary>
    public void SetXBaseVideoClient(XBaseVideoClient xbaseVideoClient)
    {
        mXBaseVideoClient = xbaseVideoClient;
    }

    public void SetXBaseUIClient(XBaseUIClient xbaseUIClient)
    {
        mXBaseUIClient = xbaseUIClient;
    }

    /// <summary>
    /// Null handlers are skipped, so either argument may be null to add only the other.
    /// </summary>
    public void AddHoverStateObserver(System.EventHandler<WebModuleArgs> handleHoverEnterWebItem
        , System.EventHandler<WebModuleArgs> handleHoverExitWebItem)
    {
        if (handleHoverEnterWebItem != null)
        {
            eHandleHoverEnterWebItem += handleHoverEnterWebItem;
        }

        if (handleHoverExitWebItem != null)
        {
            eHandleHoverExitWebItem += handleHoverExitWebItem;
        }
    }

    /// <summary>
    /// Removing a handler that was never added leaves the event unchanged.
    /// </summary>
    public void RemoveHoverStateObserver(System.EventHandler<WebModuleArgs> handleHoverEnterWebItem
        , System.EventHandler<WebModuleArgs> handleHoverExitWebItem)
    {
        if (handleHoverEnterWebItem != null)
        {
            eHandleHoverEnterWebItem -= handleHoverEnterWebItem;
        }

        if (handleHoverExitWebItem != null)
        {
            eHandleHoverExitWebItem -= handleHoverExitWebItem;
        }
    }

    /// <summary>
    /// The parameter shadows the event field, which is why the field is reached through this.
    /// </summary>
    public void AddVoiceControlTriggerObserver(System.EventHandler<WebModuleArgs> triggerVoiceControl)
    {
        if (triggerVoiceControl != null)
        {
            this.triggerVoiceControl += triggerVoiceControl;
        }
    }

    public void RemoveVoiceControlTriggerObserver(System.EventHandler<WebModuleArgs> triggerVoiceControl)
    {
        if (triggerVoiceControl != null)
        {
            this.triggerVoiceControl -= triggerVoiceControl;
        }
    }
    /// <summary>
    /// Only stores the object and flags the resize. Scaling happens in the next Update, using the
    /// display size stored at that time.
    /// </summary>
    public void SetResizeObject(ref GameObject resizeObject)
    {
        mObjResize = resizeObject;
        mIsObjectResize = true;
    }

    public int GetDisplayWidth()
    {
        return mDisplayWidth;
    }

    public int GetDisplayHeight()
    {
        return mDisplayHeight;
    }

    /// <summary>
    /// Queries the native side on every call. The false default applies only if the guard fails.
    /// </summary>
    public bool CanScrollUp()
    {
        bool bValue = false;
        if (CheckIfAndroid())
        {
            bValue = mXBasePluginJavaObject.Call<bool>("canScrollUp");
        }
        return bValue;
    }

    public bool CanScrollDown()
    {
        bool bValue = false;
        if (CheckIfAndroid())
        {
            bValue = mXBasePluginJavaObject.Call<bool>("canScrollDown");
        }
        return bValue;
    }
    /// <summary>
    /// The native side returns a JSON report string. It is null when there is no Java object, and
    /// SumitReportData ignores null.
    /// </summary>
    private void GetLastPageDwellTime()
    {
        string reportData = null;
        if (CheckIfAndroid() && mXBasePluginJavaObject != null)
        {
            reportData = mXBasePluginJavaObject.Call<string>("getLastPageDwellTime");
        }
        SumitReportData(reportData);
    }

    public void Load(string strUrl)
    {
        // The url is trimmed before it is sent, and a null strUrl throws here before any native
        // call.
        string url = strUrl.Trim();
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("load", url);
        }
    }

    public void GoBack()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("goBack");
        }
    }

    public void GoForward()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("goForward");
        }
    }

    public void Refresh()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("refresh");
        }
    }

    public void SetWhetherEnableWebInteract(bool enableInteract)
    {
        if (CheckIfAndroid())
        {
            // The object array is passed in order as the Java method's arguments.
            mXBasePluginJavaObject.Call("setWhetherEnableWebInteract", new object[] { enableInteract });
        }
    }

    /// <summary>
    /// Forwards the gaze point and the enter flag to the native method setGazeEnterLeaveWebPage.
    /// </summary>
    public void SetGazeEnterExitWebPage(float fX, float fY, bool enter)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("setGazeEnterLeaveWebPage", new object[] { fX, fY, enter });
        }
    }

    public void ClickEvent(float fX, float fY)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("clickEvent", new object[] { fX, fY });
        }
    }

    public void GenericMotionEvent(float fX, float fY)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("genericMotionEvent", new object[] { fX, fY });
        }
    }

    public void PageUp(float length)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("pageUp", new object[] { length });
        }
    }

    public void PageDown(float length)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("pageDown", new object[] { length });
        }
    }
    
    public void ZoomBy(float delta)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("zoomBy", new object[] { delta });
        }
    }

    public void ScrollBy(float length)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("scrollBy", new object[] { length });
        }
    }

    public void SetDisplayAreaSize(int width, int height)
    {
        // Skips the native call when the size is unchanged; for example, after Initialize(1280,
        // 720), a call with 1280 and 720 returns at once. The texture keeps its original size, and
        // no resize is flagged.
        if (width == mDisplayWidth && height == mDisplayHeight)
        {
            return;
        }

        mDisplayWidth = width;
        mDisplayHeight = height;

        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("setDisplayAreaSize", new object[] { width, height });
        }
    }

    public void SuspendMediaSession()
    {
        if (CheckIfAndroid())
        {
            // Records whether a video was playing before suspending, so that resume restarts only
            // playback that was running.
            mIsPlayingBefore = mXBasePluginJavaObject.Call<bool>("isVideoPlaying");
            mXBasePluginJavaObject.Call("suspendMediaSession");
        }
    }

    public void ResumeMediaSession()
    {
        if (CheckIfAndroid())
        {
            // The flag is not cleared here, so every later Resume repeats the native call until
            // the next Suspend records a new state.
            if (mIsPlayingBefore)
            {
                mXBasePluginJavaObject.Call("resumeMediaSession");
            }
        }
    }

    /// <summary>
    /// Called by XBaseVideoClient.EnterWebMode with the same media type string.
    /// </summary>
    public void EnterWebMode(string mediaType)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("enterWebMode", new object[]{mediaType});
        }
    }

    public void ExitWebMode(string mediaType)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("exitWebMode", new object[] { mediaType });
        }
    }
    public void PauseWebVRVideo()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("pauseWebVRVideo");
        }    
    }
    public void PlayWebVRVideo()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("playWebVRVideo");
        }
    }

    public void EnableHighLight()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("enableHighLight");
        }
    }

    public void DisableHighLight()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("disableHighLight");
        }
    }

    public void PauseVideo()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("pauseVideo");
        }
    }

    public void StartVideo()
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("startVideo");
        }
    }

    public void SetVideoVolume(double vol)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("setVideoVolume", new object[] { vol });
        }
    }

    public bool IsVideoPlaying()
    {
        // As in the other query methods, the false and -1 defaults apply only if the guard fails.
        bool bValue = false;
        if (CheckIfAndroid())
        {
            bValue = mXBasePluginJavaObject.Call<bool>("isVideoPlaying");
        }
        return bValue;
    }

    public int GetVideoDuration()
    {
        int nValue = -1;
        if (CheckIfAndroid())
        {
            nValue = mXBasePluginJavaObject.Call<int>("getVideoDuration");
        }
        return nValue;
    }

    public int GetVideoCurrentPosition()
    {
        int nValue = -1;
        if (CheckIfAndroid())
        {
            nValue = mXBasePluginJavaObject.Call<int>("getVideoCurrentPosition");
        }
        return nValue;
    }

    public void SeekVideoTo(int msec)
    {
        if (CheckIfAndroid())
        {
            mXBasePluginJavaObject.Call("seekVideoTo", new object[] { msec });
        }
    }
    #region PanoramaCallback
    /// <summary>
    /// Native hover callback. Info becomes data, and the sender is this component.
    /// </summary>
    public void OnHoverEnterWebElement(string info)
    {
        if (eHandleHoverEnterWebItem != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = info;
            eHandleHoverEnterWebItem.Invoke(this, args);
        }
        else
        {
        }
    }

    public void OnHoverExitWebElement(string info)
    {
        if (eHandleHoverExitWebItem != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = info;
            eHandleHoverExitWebItem.Invoke(this, args);
        }
        else
        {
        }
    }

    /// <summary>
    /// Raised from a native call with info as data. Subscribers come from
    /// AddVoiceControlTriggerObserver.
    /// </summary>
    public void TriggerHeiChaVoiceControl(string info)
    {
        if (this.triggerVoiceControl != null)
        {
            WebModuleArgs args = new WebModuleArgs();
            args.data = info;
            triggerVoiceControl(this, args);
        }
        else
        {
        }
    }

    /// <summary>
    /// Input is a JSON object with a "type" field. Null input, input without "type" and unknown
    /// types are ignored, and parse errors are swallowed.
    /// </summary>
    public void SumitReportData(string jsonFormatData)
    {
        try
        {
            if (jsonFormatData == null)
            {
                return;
            }

            // Keys are tested through the parsed object's IDictionary view.
            LitJson.JsonData reportJsonData = LitJson.JsonMapper.ToObject(jsonFormatData);
            System.Collections.IDictionary reportData = reportJsonData;
            if (reportData == null)
            {
                return;
            }

            if (!reportData.Contains("type"))
            {
                return;
            }

            // For example, {"type":"pageDwellTime","url":"a","pageDwellTime":12} dispatches the
            // whole object to ReportPageDwellTime.
            string typeVal = reportData["type"].ToString();

            switch (typeVal)
            {
                case "pageVisitInfo":
                    ReportPageVisitInfo(reportJsonData);
                    break;
                case "pageDwellTime":
                    ReportPageDwellTime(reportJsonData);
                    break;
                case "loadErrorInfo":
                    ReportLoadErrorInfo(reportJsonData);
                    break;
                default:
                    break;
            }
        }
        catch (System.Exception)
        {
        }
    }

    private void ReportPageVisitInfo(LitJson.JsonData reportJsonData)
    {
        try
        {
            System.Collections.IDictionary reportData = reportJsonData;
            if (reportData==null)
            {
                return;
            }

            // Reports only when both url and title are present. The third argument is passed as
            // the constant "1".
            if (reportData.Contains("url") && reportData.Contains("title"))
            {
                string url = reportData["url"].ToString();
                string title = reportData["title"].ToString();
                
                ReportWebScene.ReportLoadInfo(url, title, "1");
            }
        }
        catch (System.SystemException)
        {
        }
    }

    private void ReportPageDwellTime(LitJson.JsonData reportJsonData)
    {
        try
        {
            System.Collections.IDictionary reportData = reportJsonData;
            if (reportData == null)
            {
                return;
            }

            // Nothing is reported without pageDwellTime. A url is also required, while title is
            // optional and goes through as null when absent.
            if (reportData.Contains("pageDwellTime"))
            {
                string url;
                if (reportData.Contains("url"))
                {
                    url = reportData["url"].ToString();
                }
                else
                {
                    //中止数据上报
                    return;
                }
                // Parses the value's string form, so 12 and "12" both give 12. Non-numeric or
                // out-of-range text throws a SystemException, which is caught below, and the
                // report is skipped.
                int pageDwellTime = int.Parse(reportData["pageDwellTime"].ToString());
                string title = null;
                if (reportData.Contains("title"))
                {
                    title = reportData["title"].ToString();
                }
                
                ReportWebScene.ReportWebXbaseDuration(pageDwellTime,title, url);
            }
        }
        catch (System.SystemException)
        {
        }
    }

    private void ReportLoadErrorInfo(LitJson.JsonData reportJsonData)
    {
        try
        {
            System.Collections.IDictionary reportData = reportJsonData;
            if (reportData == null)
            {
                return;
            }

            // Requires both errorCode and url. The code is parsed the same way as the dwell time,
            // and parse failures are caught below.
            if (reportData.Contains("errorCode"))
            {
                string url;
                if (reportData.Contains("url"))
                {
                    url = reportData["url"].ToString();
                }
                else
                {
                    //中止数据上报
                    return;
                }
                string errorCodeStr = reportData["errorCode"].ToString();
                int errorCode = int.Parse(errorCodeStr);

                // Zero is not reported. With a url present, errorCode "-2" is sent and "0" is
                // dropped.
                if (errorCode != 0)
                {
                    ReportWebScene.ReportErrorCode(url, null, errorCode);
                }
            }
        }
        catch (System.SystemException)
        {
        }
    }
    #endregion

    #region Ui Call
    public void OnPageLoadStarted(string info)
    {
        // Every page start first reports media type "none" to the video client, clearing the
        // previous page's sniff result before the UI client hears of the new load.
        OnSniffedWebPageMediaType("none");

        if (mXBaseUIClient != null)
        {
            mXBaseUIClient.OnPageLoadStarted(info);
        }
        else
        {
        }
    }

    public void OnPageLoadStopped(string info)
    {
        if (mXBaseUIClient != null)
        {
            mXBaseUIClient.OnPageLoadStopped(info);
        }
        else
        {
        }
    }

    public void OnTitleReceived(string title)
    {
        if (mXBaseUIClient != null)
        {
            mXBaseUIClient.OnTitleReceived(title);
        }
        else
        {
        }
    }

    public void OnUrlChanged(string url)
    {
        if (mXBaseUIClient != null)
        {
            mXBaseUIClient.OnUrlChanged(url);
        }
        else
        {
        }
    }

    public void OnIconReceived(string url)
    {
        if (mXBaseUIClient != null)
        {
            mXBaseUIClient.OnIconReceived(url);
        }
        else
        {
        }
    }
    #endregion

    public void OnSniffedWebPageMediaType(string mediaType)
    {
        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnSniffedWebPageMediaType(mediaType);

        }
        else
        {
        }
    }

    public void OnDetectedWebPageMediaFormat(string mediaFormat)
    {
        // Stored before forwarding, so the shader switch below and any later target binding in
        // UpdateWebTexture both use it.
        mMediaFormat = mediaFormat;

        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnDetectedWebPageMediaFormat(mediaFormat);
        }
        else
        {
        }

        // Runs after the client handlers return. Only active targets with a ChangeShader component
        // change.
        ChangeActiveShaderByMediaFormat();
    }

    public void OnEnterWebMode(string mediaType)
    {
        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnEnterWebMode(mediaType);
        }
        else
        {
        }
    }

    public void OnExitWebMode(string mediaType)
    {
        // With the format cleared, targets bound later get no 3D mode. Shaders already set are not
        // switched back here.
        mMediaFormat = string.Empty;

        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnExitWebMode(mediaType);
        }
        else
        {
        }
    }

    public void OnVideoPrepared(string mediaType)
    {
        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnVideoPrepared(mediaType);
        }
        else
        {
        }
    }

    public void OnVideoCompletion(string mediaType)
    {
        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnVideoCompletion(mediaType);
        }
        else
        {
        }
    }

    public void OnVideoError(string strErrorCode)
    {
        // Parsed before the client check and outside any try, so a non-numeric code throws even
        // when no video client is set.
        int errorCode = int.Parse(strErrorCode);
        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnVideoError(errorCode);
        }
        else
        {
        }
    }

    public void OnVideoStarted(string info)
    {
        // Info is not forwarded; the client raises its event without data.
        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnVideoStarted();
        }
        else
        {
        }
    }

    public void OnVideoPaused(string info)
    {
        if (mXBaseVideoClient != null)
        {
            mXBaseVideoClient.OnVideoPaused();
        }
        else
        {
        }
    }
    
    /// <summary>
    /// Picks each active target's ChangeShader mode from the last detected format and passes the
    /// web texture's size. An empty or unrecognized format leaves the shaders unchanged. PANO_3D_LR
    /// and PANO_3D_TB are sent as "FULL_3D_LR" and "FULL_3D_TB".
    /// </summary>
    private void ChangeActiveShaderByMediaFormat()
    {
        if (mTargetMaterial != null)
        {
            for (int materialIndex = 0; materialIndex < mTargetMaterial.Length; materialIndex++)
            {
                GameObject child = mTargetMaterial[materialIndex];
                if (child == null || !child.activeInHierarchy)
                {
                    continue;
                }

                ChangeShader changeShader = child.GetComponent<ChangeShader>();
                if (null != changeShader)
                {
                    // Each comparison is exact and case-sensitive.
                    if (mMediaFormat.Equals("NORMAL_3D_LR"))
                    {
                        // Texture width and height are the sizes given to Initialize.
                        // SetDisplayAreaSize does not change them.
                        changeShader.Change("NORMAL_3D_LR", mWebContentsTexture.width, mWebContentsTexture.height);
                    }
                    else if (mMediaFormat.Equals("PANO_3D_LR"))
                    {
                        changeShader.Change("FULL_3D_LR", mWebContentsTexture.width, mWebContentsTexture.height);
                    }
                    else if (mMediaFormat.Equals("NORMAL_3D_TB"))
                    {
                        changeShader.Change("NORMAL_3D_TB", mWebContentsTexture.width, mWebContentsTexture.height);
                    }
                    else if(mMediaFormat.Equals("PANO_3D_TB"))
                    {
                        changeShader.Change("FULL_3D_TB", mWebContentsTexture.width, mWebContentsTexture.height);
                    }
                }
            }
        }
    }
}
