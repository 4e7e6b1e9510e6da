/*
 * Option button of the word-replacement panel. Releasing the left button while the cursor is over
 * it, by mouse or a "Cursor"-tagged trigger, sends numero to OpcionElegida.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScriptOptions : MonoBehaviour {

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
        // The AudioInARow is two parents up; numero must be 1 to 3 because the option arrays are
        // indexed with it minus one.
        transform.parent.parent.GetComponent<AudioInARow>().OpcionElegida(numero);
    }
}
