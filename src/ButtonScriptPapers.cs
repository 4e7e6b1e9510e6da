/*
 * Reports which paper was clicked: a left-button release while the cursor is over it writes this
 * object's tag into NewsManager.buttonPressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScriptPapers : MonoBehaviour {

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
        // Only counts while the BoxCollider2D is a trigger, so clearing isTrigger turns the button
        // off without removing it. NewsManager is looked up by the nmgr tag on each click.
        if (GetComponent<BoxCollider2D>().isTrigger)
        {
            GameObject.FindGameObjectWithTag("nmgr").GetComponent<NewsManager>().buttonPressed = tag;
        }
    }
}
