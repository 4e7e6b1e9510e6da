/*
 * Tells NewsManager whether the mouse is over this object by setting its mouseOnPapers flag on
 * enter and clearing it on exit; cursorOn mirrors the same state locally.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MouseOver : MonoBehaviour {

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

    }

	void OnMouseEnter(){
		cursorOn = true;
        GameObject.FindGameObjectWithTag("nmgr").GetComponent<NewsManager>().mouseOnPapers = true;
    }

	void OnMouseExit(){
        cursorOn = false;
        GameObject.FindGameObjectWithTag("nmgr").GetComponent<NewsManager>().mouseOnPapers = false;
	}
}
