/*
 * Loops its sprites endlessly at one frame every 0.1 s, returning to the first after the last.
 */
using UnityEngine;

public class CharSetAnimStart : MonoBehaviour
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
            // With 5 sprites tekStage runs 0 to 4 and back to 0, since the test is true only at
            // index 4.
            tekStage = tekStage + 2 > sprites.Length ? 0 : tekStage + 1;
            cont++;
        }
    }
}
