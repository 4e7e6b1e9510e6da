/*
 * Plays its sprites once at one frame per 0.1 s and stops on the last. CharSetAnimCabecera enables
 * it, so timing starts when it is switched on.
 */
using UnityEngine;

public class CharSetAnimWithTom : MonoBehaviour
{

    SpriteRenderer mainSprite;
    public Sprite[] sprites;
    int tekStage;
    float nextTime;
    // Use this for initialization
    void Start()
    {
        mainSprite = GetComponent<SpriteRenderer>();
        nextTime = Time.time + .1f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time >= nextTime && tekStage !=-1)
        {

            nextTime = Time.time + .1f;
            mainSprite.sprite = sprites[tekStage];
            if (tekStage+2 > sprites.Length)
            {
                // -1 blocks the Update branch from then on, leaving the last sprite on screen.
                tekStage = -1;
            }
            else
            {
                tekStage++;
            }
            
        }
    }
}
