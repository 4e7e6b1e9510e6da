using UnityEngine;

/// <summary>
/// Empty component; it only exists so the script can be attached to objects.
/// </summary>
public class AnimationComponent : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	void Update(){

	}
}
