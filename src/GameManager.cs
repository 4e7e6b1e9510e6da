/*
 * Keeps the audience score, 0 to 100 and starting at 50, plus a counter, across scene loads. Each
 * FixedUpdate shows the score on the fundBar sprite as the material float _CutoffX = score/100.
 * UpdateScoreDelayed changes land 2 s later and are clamped: 95 + 10 gives 100, and 5 + failScore
 * -10 gives 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    public int contFinal;
    public int failScore = -10;
    public float score = 50f;

	void Start () {
        DontDestroyOnLoad(this);
	}


    void FixedUpdate()
    {
        if (GameObject.FindGameObjectWithTag("fundBar")!=null)
        {
            GameObject.FindGameObjectWithTag("fundBar").GetComponent<SpriteRenderer>().material.SetFloat("_CutoffX",score/100);
        }
    }

    public void UpdateScoreDelayed(float sc)
    {
        StartCoroutine(UpdateScoreDelayedCo(sc));
    }

    IEnumerator UpdateScoreDelayedCo(float sc)
    {
        yield return new WaitForSeconds(2f);
        score += sc;
        if (score > 100f)
        {
            score = 100f;
        }
        if (score < 0f)
        {
            score = 0f;
        }
        yield return null;
    }

    public int GetCont()
    {
        return contFinal;
    }



}
