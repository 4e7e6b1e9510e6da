/*
 * Runs a news screen as a string-keyed state machine that FixedUpdate steps through on each
 * physics tick. A black plane fades in and out, a stack of papers slides up to be paged through
 * and dismissed, then an intro clip and a looping clip play while every child tagged "Noticia"
 * scrolls upward, and a final fade loads the next scene. The fade coroutines report back only
 * through the shared fadedIn and fadedOut flags, which FixedUpdate polls to move on. mouseOnPapers
 * is only read here, and buttonPressed is only cleared here, so both change from outside this
 * class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewsManager : MonoBehaviour {
	public float speed;
	/// <summary>
	/// Filled once in Start, so it holds this object's transform and the children that exist then;
	/// the "Noticia" scroll loops only move these.
	/// </summary>
	Transform[] ts;

	//phases: intro, preNextScene, fadingNextScene, nextScene
	public string phase;
	/// <summary>
	/// Compared against "paper2", "12" and "22" in the "papers" phase and set back to "none" once
	/// handled, so each press acts once.
	/// </summary>
	public string buttonPressed;
	public AudioClip[] audios;
	public AudioSource aud;
	/// <summary>
	/// Starts at 0 and only becomes 1 in "playLoop", so SwitchAudios does nothing before the loop
	/// music starts.
	/// </summary>
	int currentAudioLoop; //1 - waiting audio; 2 - call_audio

	/// <summary>
	/// fadedIn is set by FadeInBlackPlane and cleared after the first fade in, so the later
	/// "fadingNextScene" wait needs a fresh fade; fadedOut is never cleared.
	/// </summary>
	bool fadedOut, fadedIn;

	GameObject paper1, paper2, papers;
	public GameObject transparentLayer;
	Vector3 downPapersPosition, upPapersPosition, rightBottomPosition, rightUpPosition;

	/// <summary>
	/// The first pair times the papers rising and the second pair times them sliding aside.
	/// </summary>
	float startTime, journeyLength, startTime2, journeyLength2;

	//for ending
	public GameObject StartingPlane, EndingPlane;

	/// <summary>
	/// In "intro", "introPlaying", "playLoop" and "go" this picks rightUpPosition or
	/// rightBottomPosition on every tick.
	/// </summary>
	public bool mouseOnPapers;

	// Use this for initialization
	void Start () {
		ts = GetComponentsInChildren<Transform> ();
		aud = GetComponent<AudioSource> ();
 
		papers = GameObject.FindGameObjectWithTag("papers");
		paper1 = GameObject.FindGameObjectWithTag("paper1");
		paper2 = GameObject.FindGameObjectWithTag("paper2");

		downPapersPosition = papers.transform.position;
		// The raised stop is 8.29 units straight above where the papers start.
		upPapersPosition = new Vector3(downPapersPosition.x, downPapersPosition.y + 8.29f, downPapersPosition.z);
		print(papers.transform.position + " " + upPapersPosition);

		rightBottomPosition = new Vector3(6.39f, -6.98f, 0);
		rightUpPosition = new Vector3(6.39f, -1.53f, 0);

		buttonPressed = "none";
	}

	void FixedUpdate () {
		// The sequence only starts once phase is set to "preFadingIn" from outside this class.
		// Alpha is forced to 0 first, so the fade in starts from transparent.
		if (phase == "preFadingIn") {
			Material material = StartingPlane.GetComponent<SpriteRenderer>().material;
			material.color = new Color (material.color.r, material.color.g, material.color.b, 0);
			phase = "startFadingIn";
		}
		if (phase == "startFadingIn") {
			StartCoroutine(FadeInBlackPlane(StartingPlane, 0.1f));
			phase = "fadingIn";
		}
		if (phase == "fadingIn" && fadedIn) {
			phase = "startFadingOut";
			fadedIn = false;
		}
		if (phase == "startFadingOut") {
			StartCoroutine(FadeOutBlackPlane(StartingPlane, 0.5f));
			StartCoroutine(FadeOutBlackPlane(EndingPlane, 0.1f));
			phase = "fadingOut";
		}
		// In the credits scene the papers are skipped and it jumps to "go" with a slower scroll.
		// startTime and journeyLength are set either way.
		if (phase == "fadingOut" && fadedOut) {
			phase = "incomingPapers";
			if (SceneManager.GetActiveScene().name == "SceneCreditosTerry") {
				print ("fin!");
				GameObject.FindGameObjectWithTag ("smgr").GetComponent<SoundManagerScript> ().PlaySound ("fondo", true);
				phase = "go";
				speed = 0.011f;
			}
			startTime = Time.time;
			journeyLength = Vector3.Distance (papers.transform.position, upPapersPosition);
		}
			
		if (phase == "incomingPapers") {
			// Lerp starts from the current position each tick, so the motion eases out. Example:
			// with journeyLength 8.29, fracJourney is about 0.24 after one second. Once it reaches
			// 1, Lerp lands exactly on the target.
			float distCovered = (Time.time - startTime) * 2;
			float fracJourney = distCovered / journeyLength;

			papers.transform.position = Vector3.Lerp (papers.transform.position, upPapersPosition, fracJourney);
			if (Vector3.Distance (papers.transform.position, upPapersPosition) < 0.3f) {
				GameObject.FindGameObjectWithTag ("22").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("paper2").GetComponent<BoxCollider2D>().enabled = false;

				phase = "papers";
				transparentLayer.SetActive (true);
			}
		}
		// Colliders are switched so that only the buttons valid for the shown page respond. "12"
		// pushes paper1 one unit along +z and enables "22" and "paper2", "22" undoes that, and
		// "paper2" dismisses the stack.
		if (phase == "papers") {
			if (buttonPressed == "paper2") {
				phase = "removingPaper";
				GameObject.FindGameObjectWithTag ("smgr").GetComponent<SoundManagerScript> ().PlaySound ("click", false);

				startTime2 = Time.time;
				journeyLength2 = Vector3.Distance (upPapersPosition, rightUpPosition);

				transparentLayer.SetActive (false);
				buttonPressed = "none";

				GameObject.FindGameObjectWithTag ("22").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("paper2").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("12").GetComponent<BoxCollider2D>().enabled = false;
				
			}else if(buttonPressed == "12"){
				GameObject.FindGameObjectWithTag ("smgr").GetComponent<SoundManagerScript> ().PlaySound ("paper", false);
				print ("gotopage2");
				GameObject.FindGameObjectWithTag("paper1").transform.position += new Vector3 (0, 0, 1);
				GameObject.FindGameObjectWithTag ("22").GetComponent<BoxCollider2D>().enabled = true;
				GameObject.FindGameObjectWithTag ("paper2").GetComponent<BoxCollider2D>().enabled = true;
				GameObject.FindGameObjectWithTag ("12").GetComponent<BoxCollider2D>().enabled = false;
				buttonPressed = "none";
			}else if (buttonPressed == "22") {
				GameObject.FindGameObjectWithTag ("smgr").GetComponent<SoundManagerScript> ().PlaySound ("paper", false);
				GameObject.FindGameObjectWithTag ("paper1").transform.position += new Vector3 (0, 0, -1);
				GameObject.FindGameObjectWithTag ("22").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("paper2").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("12").GetComponent<BoxCollider2D>().enabled = true;
				buttonPressed = "none";
			}


		}
		// Same eased motion toward rightBottomPosition with a tighter 0.1 snap, after which the
		// "22" object is deactivated.
		if (phase == "removingPaper") {
			float distCovered = (Time.time - startTime2) * 2;
			float fracJourney = distCovered / journeyLength2;
			papers.transform.position = Vector3.Lerp (papers.transform.position, rightBottomPosition, fracJourney);
			if (Vector3.Distance (papers.transform.position, rightBottomPosition) < 0.1f) {
				GameObject.FindGameObjectWithTag ("22").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("12").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("paper2").GetComponent<BoxCollider2D>().enabled = false;
				GameObject.FindGameObjectWithTag ("22").SetActive (false);
				phase = "intro";
			}
		}
		// Runs for one tick only. It starts the header animation and plays audios[0] once at full
		// volume, and "introPlaying" then waits until that clip stops.
		if (phase == "intro") {
			if (mouseOnPapers) {
				papers.transform.position = rightUpPosition;
			} else {
				papers.transform.position = rightBottomPosition;
			}
			GameObject.FindGameObjectWithTag ("cabecera").GetComponent<CharSetAnimCabecera> ().enabled = true;
			aud.clip = audios [0]; 
			aud.loop = false;
			aud.volume = 1;
			aud.Play ();
			phase = "introPlaying";
		}
		if (phase == "introPlaying") {
			if (mouseOnPapers) {
				papers.transform.position = rightUpPosition;
			} else {
				papers.transform.position = rightBottomPosition;
			}
			if (!aud.isPlaying) {
				phase = "playLoop";
			}
		}
		// Also one tick: it loops audios[1] at 0.15 volume, enables SwitchAudios by setting
		// currentAudioLoop, and hides the header and "withTom" objects.
		if (phase == "playLoop") {
			if (mouseOnPapers) {
				papers.transform.position = rightUpPosition;
			} else {
				papers.transform.position = rightBottomPosition;
			}
			aud.clip = audios [1]; 
			aud.loop = true;
			aud.volume = 0.15f;
			aud.Play ();
			phase = "go";
			currentAudioLoop = 1;
			GameObject.FindGameObjectWithTag ("cabecera").SetActive (false);
			GameObject.FindGameObjectWithTag ("withTom").SetActive(false);
		}
		if (phase == "go") {
			if (SceneManager.GetActiveScene ().name != "SceneCreditosTerry") {
				if (mouseOnPapers) {
					papers.transform.position = rightUpPosition;
				} else {
					papers.transform.position = rightBottomPosition;
				}	
			}
				
			// Moves each scrolled object by speed per physics tick, and the two-argument Vector3
			// sets z to 0. Example: speed 0.011 at Unity's default 0.02 s fixed step gives about
			// 0.55 units per second.
			for (int i = 0; i < ts.Length; i++) {
				if (ts [i].tag == "Noticia") {
					ts [i].position = new Vector3 (ts [i].position.x, ts [i].position.y + speed);
					ts [i].gameObject.GetComponent<AudioInARow>().SetOpcionesPos(new Vector3(2,1,-4));
				}
			}
		}
		// phase becomes "preNextScene" from outside this class. EndingPlane then fades in while
		// the news keeps scrolling until fadedIn is set.
		if (phase == "preNextScene") {
			StartCoroutine(FadeInBlackPlane(EndingPlane, 0.3f));
			phase = "fadingNextScene";
		}
		if (phase == "fadingNextScene") {
			for (int i = 0; i < ts.Length; i++) {
				if (ts [i].tag == "Noticia") {
					ts [i].position = new Vector3 (ts [i].position.x, ts [i].position.y + speed);
					ts [i].gameObject.GetComponent<AudioInARow>().SetOpcionesPos(new Vector3(2,1,-4));
				}
			}
			if (fadedIn) {
				phase = "nextScene";
			}
		}
		// Outside "Day6", a score of 0 loads build index 8 and any other score loads the next
		// index. "Day6" starts DelayedEnding and parks in "extraPhase" so it is started only once.
		if (phase == "nextScene") {
			print (SceneManager.GetActiveScene ().name);
			if (SceneManager.GetActiveScene ().name != "Day6") {
				if (GameObject.FindGameObjectWithTag ("gmgr").GetComponent<GameManager> ().score == 0) { //GAMEOVER
					SceneManager.LoadScene (8);
				} else {
					SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
				}
			}
			else {
				StartCoroutine(DelayedEnding());
				phase = "extraPhase";
			}
		}
		if (phase == "extraPhase") {
			
		}
	}

	/// <summary>
	/// to chooses which sting and follow-up loop CorLerpVol plays after the fade down.
	/// </summary>
	public void LerpVolume(AudioSource aud, float init, float fin, float multi, int to){
		StartCoroutine(CorLerpVol(aud, init, fin, multi, to));
	}

	public void LerpVolumeDown(AudioSource aud, float init, float fin, float multi){
		StartCoroutine(CorLerpVolDown(aud, init, fin, multi));
	}

	/// <summary>
	/// After a 2 s wait, volume moves by multi per second toward fin from either side. The last
	/// step can overshoot fin slightly.
	/// </summary>
	IEnumerator CorLerpVolDown(AudioSource aud, float init, float fin, float multi){
		yield return new WaitForSeconds (2f);
		if (init < fin) {
			while (init < fin) {
				init += Time.deltaTime * multi;
				aud.volume = init;
				yield return null;
			}
		} else {
			while (init > fin) {
				init -= Time.deltaTime * multi;
				aud.volume = init;
				yield return null;
			}
		}
	}
	/// <summary>
	/// Waits 0.75 s and fades down to fin. For to 1 it then plays audios[3] at 0.8 for 2 s, fades
	/// that down and resumes audios[1] at 0.15; for to 2 it uses audios[4] and then audios[2].
	/// aud.loop is left as it was.
	/// </summary>
	IEnumerator CorLerpVol(AudioSource aud, float init, float fin, float multi, int to){
		yield return new WaitForSeconds (0.75f);
		while (init > fin) {
			init -= Time.deltaTime * multi;
			aud.volume = init;
			yield return null;
		}
		if (to == 1) {
			
			aud.Stop ();
			aud.clip = audios [3]; 
			aud.volume = 0.8f;
			aud.Play ();
			yield return new WaitForSeconds (2);
			init = aud.volume;
			while (init > fin) {
				init -= Time.deltaTime * multi;
				aud.volume = init;
				yield return null;
			}
			aud.Stop ();
			aud.clip = audios [1];
			aud.volume = 0.15f;
			aud.Play ();
		}
		if (to == 2) {
			aud.Stop ();
			aud.clip = audios [4]; 
			aud.volume = 0.8f;
			aud.Play ();
			yield return new WaitForSeconds (2);
			init = aud.volume;
			while (init > fin) {
				init -= Time.deltaTime * multi;
				aud.volume = init;
				yield return null;
			}
			aud.Stop ();
			aud.clip = audios [2];
			aud.volume = 0.15f;
			aud.Play ();
		}
	}
	/// <summary>
	/// Toggles between the two loops, with speed as volume units per second. Example: from 0.15
	/// down to 0.05 at speed 0.1 takes about 1 s after the 0.75 s delay.
	/// </summary>
	public void SwitchAudios(float speed){
		if (currentAudioLoop == 1) { //descenso calma a ruidoso
			LerpVolume (aud, aud.volume, 0.05f, speed, 2);
			currentAudioLoop = 2;
		} else if (currentAudioLoop == 2) { //ruidoso a calma
			LerpVolume (aud, aud.volume, 0.05f, speed, 1);
			currentAudioLoop = 1;
		}
	}

	/// <summary>
	/// Waits 1.5 s, then raises alpha by fadeRate/10 each frame, so 0.1 gives 0.01 per frame, about
	/// 100 frames. It then snaps alpha to 1 and sets fadedIn.
	/// </summary>
	IEnumerator FadeInBlackPlane(GameObject plane, float fadeRate){
		yield return new WaitForSeconds (1.5f);
		Material material = plane.GetComponent<SpriteRenderer>().material;
		for (float i = 0; i< 1f; i += (fadeRate/10)) {
			material.color = new Color (material.color.r, material.color.g, material.color.b, i);
			yield return null;
		}
		print ("wtffff");
		material.color = new Color (material.color.r, material.color.g, material.color.b, 1);
		fadedIn = true;
		print (fadedIn);
		yield return null;
	}

	/// <summary>
	/// Steps alpha down by fadeRate/10 per frame, snaps to 0 and waits 2 s more before setting
	/// fadedOut. In "startFadingOut" two of these run at once. The StartingPlane fade (0.05 per
	/// frame) finishes first and advances the phase while EndingPlane (0.01 per frame) may still be
	/// fading.
	/// </summary>
	IEnumerator FadeOutBlackPlane(GameObject plane, float fadeRate){
		yield return new WaitForSeconds (2f);
		Material material = plane.GetComponent<SpriteRenderer>().material;
		for (float i = 1; i > 0f; i -= (fadeRate/10)) {
			material.color = new Color (material.color.r, material.color.g, material.color.b, i);
			yield return null;
		}
		material.color = new Color (material.color.r, material.color.g, material.color.b, 0);
		yield return new WaitForSeconds (2f);
		fadedOut = true;
	}

	/// <summary>
	/// Stops when the position equals fin, which Unity's Vector3 comparison treats approximately.
	/// Lerp clamps once fracJourney reaches 1, so the loop ends.
	/// </summary>
	IEnumerator LerpMovement(GameObject init, Vector3 fin, float speed){
		float startTime = Time.time;
		float journeyLength = Vector3.Distance (init.transform.position, fin);
		while (init.transform.position != fin) {
			float distCovered = (Time.time - startTime) * speed;
			float fracJourney = distCovered / journeyLength;
			print ("going");
			init.transform.position = Vector3.Lerp (init.transform.position, fin, fracJourney);
			yield return null;
		}
	}

	/// <summary>
	/// Plays "sigh" when contFinal is at least 2 and score is positive, and "gj" otherwise. It then
	/// waits 4 s and loads the next build index.
	/// </summary>
	IEnumerator DelayedEnding(){
		if (GameObject.FindGameObjectWithTag ("gmgr").GetComponent<GameManager> ().contFinal >= 2 && GameObject.FindGameObjectWithTag("gmgr").GetComponent<GameManager>().score > 0) {
			GameObject.FindGameObjectWithTag ("smgr").GetComponent<SoundManagerScript> ().PlaySound ("sigh", false);
		}else{
			GameObject.FindGameObjectWithTag ("smgr").GetComponent<SoundManagerScript> ().PlaySound ("gj", false);
		}
		yield return new WaitForSeconds (4);
		SceneManager.LoadScene(SceneManager.GetActiveScene ().buildIndex + 1);
		print ("derp");
		yield return null;

	}
}
