/*
 * Loops its sprites at one frame per 0.1 s and counts the frames shown. After the hundredth, about
 * 10 s in, it enables the CharSetAnimWithTom on the object tagged withTom.
 */
using UnityEngine;

public class CharSetAnimCabecera : MonoBehaviour
{

    SpriteRenderer mainSprite;
    public Sprite[] sprites;
    int tekStage;
    float nextTime;
    int cont;
    // Use this for initialization
    void Start()
    {
        mainSprite = GetComponent<SpriteRenderer>();
        nextTime = Time.time + .1f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time >= nextTime)
        {

            nextTime = Time.time + .1f;
            mainSprite.sprite = sprites[tekStage];
            // tekStage+2 > Length holds only at the last index; with 3 sprites the order is 0, 1,
            // 2, 0.
            tekStage = tekStage + 2 > sprites.Length ? 0 : tekStage + 1;
            cont++;
        }

        // True only while cont is exactly 100, so the lookup repeats until the next frame advances
        // cont and then stops.
        if (cont == 100)
        {
            GameObject.FindGameObjectWithTag("withTom").GetComponent<CharSetAnimWithTom>().enabled = true;
        }
    }
}
