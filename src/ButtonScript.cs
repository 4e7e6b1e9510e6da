/*
 * Makes a word in the news text clickable. cursorOn follows mouse enter and exit, or a 2D trigger
 * with a "Cursor"-tagged collider. A left-button release while it is set casts a ray and calls
 * AudioInARow.Clicked if the ray hits this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonScript : MonoBehaviour {

	public bool cursorOn;
	public Vector3 originalScale;
	public string changeTo;
	public GameObject ScreenManager;
	public float scaleAmount;
	void Start () {
		cursorOn = false;
        
	}

	public void OnEnable(){
		cursorOn = false;
	}

	void Update(){

		if (cursorOn) {
			if (Input.GetMouseButtonUp(0)) {
                Debug.Log("Pressed left click, casting ray.");
                CastRay();
			}
		}
    }

	void OnMouseEnter(){
		cursorOn = true;
		print("cursor on");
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
        // The object's name must parse as an integer: a button named "4" sends 5, which is matched
        // against BannedWord.rootWord. The AudioInARow sits three parents up.
        transform.parent.parent.parent.GetComponent<AudioInARow>().Clicked(int.Parse(name) + 1);
    }

    void CastRay()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, Mathf.Infinity);
        // Clicks only if the ray hits this button's own collider.
        if (hit && hit.collider.gameObject == gameObject)
        {
            Debug.Log(hit.collider.gameObject.name);
            Click();
        }
    }
}
