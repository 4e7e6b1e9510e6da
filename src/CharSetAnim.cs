/*
 * Animates a head or body sprite, chosen by the object's tag, from the level AudioInARow writes
 * into currentRarity. At -1 it shows the first idle frame. Otherwise it advances one frame every
 * speed seconds and, at the start of each cycle, picks a random clip from the head or body set for
 * level 0, 1 or 2.
 */
using UnityEngine;

public class CharSetAnim : MonoBehaviour
{

    SpriteRenderer mainSprite;
    public Sprite[] sprites;
    int tekStage;
    /// <summary>
    /// -1 means idle; a level other than 0, 1 or 2 keeps whatever clip is already in sprites.
    /// </summary>
    public int currentRarity = -1;
    public float speed = .1f;
    float nextTime;
    public Sprite[] idleHead;
    public Sprite[] idleBody;
    bool animationFinished = true;

    [System.Serializable]
    public class Anim
    {
        public Sprite[] frames;
    }

    public Anim[] head0;
    public Anim[] head1;
    public Anim[] head2;

    public Anim[] body0;
    public Anim[] body1;
    public Anim[] body2;
    // Use this for initialization
    void Start()
    {
        mainSprite = GetComponent<SpriteRenderer>();
        nextTime = Time.time + speed;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentRarity !=-1){
        if (Time.time >= nextTime)
        {

            nextTime = Time.time + speed;
            if (tag == "animHead" && tekStage==0)
            {
                ChooseByRarityHead();
            }
            if (tag == "animBody" && tekStage == 0)
            {
                ChooseByRarityBody();
            }
            mainSprite.sprite = sprites[tekStage];
            // Wraps after the last frame and marks the cycle done: with 4 frames it shows 0, 1, 2,
            // 3, then picks a new clip and starts again.
            if (tekStage + 2 > sprites.Length)
            {
                    tekStage = 0;
                    animationFinished = true;
            }
            else
            {
                    animationFinished = false;
                    tekStage++;
            }
        }
        }
        else
        {
            // tekStage is not reset here, so a clip cut off by -1 resumes at the same frame once a
            // level is set again.
            if (tag == "animBody")
            {
                mainSprite.sprite = idleBody[0];
            }
            if (tag == "animHead")
            {
                mainSprite.sprite = idleHead[0];
            }
        }
    }

    void ChooseByRarityHead ()
    {
        if (currentRarity == 0)
        {
         // Integer Random.Range excludes the upper bound, so any entry can be chosen; an empty set
         // fails on indexing.
         int randomID = Random.Range(0,head0.Length);
            sprites = head0[randomID].frames;
        }
        if (currentRarity == 1)
        {
            int randomID = Random.Range(0, head1.Length);
            sprites = head1[randomID].frames;
        }
        if (currentRarity == 2)
        {
            int randomID = Random.Range(0, head2.Length);
            sprites = head2[randomID].frames;
        }
    }
    void ChooseByRarityBody()
    {
        if (currentRarity == 0)
        {
            int randomID = Random.Range(0, body0.Length);
            sprites = body0[randomID].frames;
        }
        if (currentRarity == 1)
        {
            int randomID = Random.Range(0, body1.Length);
            sprites = body1[randomID].frames;
        }
        if (currentRarity == 2)
        {
            int randomID = Random.Range(0, body2.Length);
            sprites = body2[randomID].frames;
        }
    }
}
