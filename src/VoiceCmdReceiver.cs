/*
 * Implements a Java callback interface through AndroidJavaProxy. When the Java side invokes
 * callback with an integer command or passmsg with a string, the value is forwarded to the C#
 * handler set through the matching setter. If no handler is set, the value is dropped.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.UI;

public class VoiceCmdReceiver : AndroidJavaProxy
{
    private System.Action<int> acCmdHandler = null;
    private System.Action<string> acStrHandler = null;
   
	public VoiceCmdReceiver() : base("com.baidu.sw.eagleeyes.EagleCallback"){}

    public void setVoiceCmdHandler(System.Action<int> cmdHandler)
    {    
        this.acCmdHandler = cmdHandler;
    }

    public void setVoiceStrHandler(System.Action<string> strHandler)
    {
        this.acStrHandler = strHandler;
    }

    void callback(int cmd)
    {
        if(acCmdHandler != null)
            acCmdHandler(cmd);
    }

    void passmsg(string msg)
    {
        if(acStrHandler != null)
            acStrHandler(msg);
    }
}
