using UnityEngine;

/// <summary>
/// Play動画シーンのみ、カメラ画像を直接レンダリングしない。
/// </summary>
public class noDirectRender : MonoBehaviour {

	bool bInitialized;

	// Use this for initialization
	void Start (){
		

	}
	
	// Update is called once per frame
	void Update () {
		// Searching stops once a StereoController has been found and updated.
		if (bInitialized) {
			return;
		}

		// FindObjectOfType runs every frame until a StereoController exists, which covers one
		// created later.
		StereoController stereoController = UnityEngine.Object.FindObjectOfType<StereoController> (); 
		if (stereoController){
			stereoController.directRender = false;
			bInitialized = true;
		}
	}
}
