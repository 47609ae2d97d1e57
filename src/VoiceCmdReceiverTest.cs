/*
 * Stores the given int callback, then calls it once with 10 right away.
 */
using UnityEngine;

public class VoiceCmdReceiverTest {

    System.Action<int> acHandler;

    public void setVoiceCmdHandler(System.Action<int> cmdHandler)
    {
        acHandler = cmdHandler;
        acHandler(10);
    }
}
