/*
 * Start-menu button: a left-button release while the cursor is over it plays the "click" sound and
 * loads the scene after the current one in build order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScriptStartMenu : MonoBehaviour {

	public bool cursorOn;
	public Vector3 originalScale;
	public string changeTo;
	public float scaleAmount;
	public int numero;
	void Start () {
		cursorOn = false;
        
	}

	public void OnEnable(){
		cursorOn = false;
	}

	void Update(){

		if (cursorOn) {
			if (Input.GetMouseButtonUp(0)) {
                Click();
			}
		}
    }

	void OnMouseEnter(){
		cursorOn = true;
	}

	void OnMouseExit(){

		cursorOn = false;
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.tag == "Cursor") {
			cursorOn = true;
		}
	}

	void OnTriggerExit2D(Collider2D other){

		if (other.gameObject.tag == "Cursor") {
			cursorOn = false;
		}
	}



    void Click()
    {
        GameObject.FindGameObjectWithTag("smgr").GetComponent<SoundManagerScript>().PlaySound("click",false);
        // Loads by the current build index plus one, so another scene must follow this one in the
        // build list.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
