// Stand-in for the Java side's native browser plugin XBaseViewU3DPlugin: a renderer, not rebuilt,
// that draws nothing. Each call that tells it something is added to told as "name(arg,...)", and
// its getters answer from what earlier calls did.
using System;
using System.Collections.Generic;
using System.Globalization;
using com.unity3d.player;
using LitJson;

namespace com.baidu.bbs.unityplugin
{
    public class XBaseViewU3DPlugin
    {
        public static readonly List<string> told = new List<string>();
        // Set by the host: how far the page scrolls, and the video's length in msec.
        public static float pageLength;
        public static int videoLength;

        private float mScrollOffset;
        private bool mIsVideoPlaying;
        private int mVideoPosition;
        private string mLoadedUrl;
        private DateTime mLoadTime;

        private void Tell(string name, params object[] args)
        {
            string[] texts = Array.ConvertAll(args, arg => Convert.ToString(arg, CultureInfo.InvariantCulture));
            told.Add(name + "(" + string.Join(",", texts) + ")");
        }

        private void Scroll(float length)
        {
            mScrollOffset = Math.Max(0f, mScrollOffset + length);
        }

        private void Play(string name, bool isPlaying)
        {
            Tell(name);
            mIsVideoPlaying = isPlaying;
        }

        public void initialize(UnityPlayerActivity activity, int textureId, int screenWidth, int screenHeight
            , int displayWidth, int displayHeight, string injectJSFilePath, string configFilePath, string gameObjectName)
        {
            Tell("initialize", activity, textureId, screenWidth, screenHeight, displayWidth, displayHeight
                , injectJSFilePath, configFilePath, gameObjectName);
        }

        public void updateWebContentsTexture()
        {
            Tell("updateWebContentsTexture");
        }

        public void destroy()
        {
            Tell("destroy");
        }

        public void load(string url)
        {
            Tell("load", url);
            mLoadedUrl = url;
            mLoadTime = DateTime.UtcNow;
        }

        public void goBack()
        {
            Tell("goBack");
        }

        public void goForward()
        {
            Tell("goForward");
        }

        public void refresh()
        {
            Tell("refresh");
        }

        public void setWhetherEnableWebInteract(bool enableInteract)
        {
            Tell("setWhetherEnableWebInteract", enableInteract);
        }

        public void setGazeEnterLeaveWebPage(float x, float y, bool enter)
        {
            Tell("setGazeEnterLeaveWebPage", x, y, enter);
        }

        public void clickEvent(float x, float y)
        {
            Tell("clickEvent", x, y);
        }

        public void genericMotionEvent(float x, float y)
        {
            Tell("genericMotionEvent", x, y);
        }

        public void zoomBy(float delta)
        {
            Tell("zoomBy", delta);
        }

        public void enableHighLight()
        {
            Tell("enableHighLight");
        }

        public void disableHighLight()
        {
            Tell("disableHighLight");
        }

        public void setDisplayAreaSize(int width, int height)
        {
            Tell("setDisplayAreaSize", width, height);
        }

        public void enterWebMode(string mediaType)
        {
            Tell("enterWebMode", mediaType);
        }

        public void exitWebMode(string mediaType)
        {
            Tell("exitWebMode", mediaType);
        }

        public void setVideoVolume(double volume)
        {
            Tell("setVideoVolume", volume);
        }

        public void pageUp(float length)
        {
            Tell("pageUp", length);
            Scroll(-length);
        }

        public void pageDown(float length)
        {
            Tell("pageDown", length);
            Scroll(length);
        }

        public void scrollBy(float length)
        {
            Tell("scrollBy", length);
            Scroll(length);
        }

        public bool canScrollUp()
        {
            return mScrollOffset > 0f;
        }

        public bool canScrollDown()
        {
            return mScrollOffset < pageLength;
        }

        public void startVideo()
        {
            Play("startVideo", true);
        }

        public void playWebVRVideo()
        {
            Play("playWebVRVideo", true);
        }

        public void resumeMediaSession()
        {
            Play("resumeMediaSession", true);
        }

        public void pauseVideo()
        {
            Play("pauseVideo", false);
        }

        public void pauseWebVRVideo()
        {
            Play("pauseWebVRVideo", false);
        }

        public void suspendMediaSession()
        {
            Play("suspendMediaSession", false);
        }

        public bool isVideoPlaying()
        {
            return mIsVideoPlaying;
        }

        public void seekVideoTo(int msec)
        {
            Tell("seekVideoTo", msec);
            mVideoPosition = msec;
        }

        public int getVideoCurrentPosition()
        {
            return mVideoPosition;
        }

        public int getVideoDuration()
        {
            return videoLength;
        }

        public string getLastPageDwellTime()
        {
            if (mLoadedUrl == null)
            {
                return null;
            }
            JsonData report = new JsonData();
            report["type"] = "pageDwellTime";
            report["url"] = mLoadedUrl;
            report["pageDwellTime"] = (int)(DateTime.UtcNow - mLoadTime).TotalSeconds;
            return report.ToJson();
        }
    }
}
