/*
 * Offers an overridable handler taking a sender and a ScenceSwitchInfo, whose default body only
 * writes a debug log.
 */
using System;
using UnityEngine;
using Google.ProtocolBuffers;
using NW;

/// <summary>
/// シーン切り替えアニメの見地
/// </summary>
public class SceneSwitcherListener : MonoBehaviour {
	public virtual void StartSceneAnimation(System.Object sender, ScenceSwitchInfo _args){
		DebugWrapper.Log ("ok");
	}
}
