/*
 * Plays a news item as a sequence of audio clips once its object rises above y -3.75, and lets the
 * player replace flagged words before their clip is reached. FixedUpdate starts each clip in turn,
 * adds that slot's score via GameManager and passes its animation level to the head and body
 * CharSetAnim. A slot still marked -1 scores failScore. Clicked, SwitchWords and OfrecerOpciones
 * highlight a matched word and open the three-option panel. OpcionElegida then writes the chosen
 * clip, score and level into the slot if it has not started. arrayAudios, posBannedWords and
 * arrayRarity are indexed per clip, and posicionASustituir counts slots from 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AudioInARowFinal : MonoBehaviour {
    public AudioClip[] arrayAudios;
    private TextMeshPro tm;
    public GameObject opciones;
    /// <summary>
    /// Score per clip. Start marks targeted slots -1, FixedUpdate turns -1 into failScore, and an
    /// accepted choice replaces it with puntuacionAudi.
    /// </summary>
    public int[] posBannedWords;
    //-1 significa negativo, 0 significa neutral, 1 significa positivo
    public int[] arrayRarity;
    /// <summary>
    /// False lets nmgr.SwitchAudios continue after the last clip; true fades nmgr.aud down and sets
    /// phase to "preNextScene".
    /// </summary>
    public bool lastNew;

    /// <summary>
    /// A replaceable word: rootWord matches Clicked's argument, cadena is the text to mark up,
    /// posicionASustituir is the 1-based slot, and each three-entry array is indexed by option
    /// number minus one.
    /// </summary>
    [System.Serializable]
    public class BannedWord
    {
        public int rootWord;
        public string cadena;
        public bool alreadyChanged;
        public int posicionASustituir;
        public string[] newPhrases = new string[3];
        public AudioClip[] newClips = new AudioClip[3];
        public int[] puntuacionAudi = new int[3];
        public int[] animationLevel = new int[3];
    };

    private AudioClip current;
    /// <summary>
    /// Clips started so far; it ends one past arrayAudios.Length so the closing branch runs once.
    /// </summary>
    private int countAudios;
    private bool playing;
    private AudioSource audioSource;
    /// <summary>
    /// Set while the option panel is open, blocking Clicked.
    /// </summary>
    private bool elegido;
    private BannedWord currentWord;
    public BannedWord[] bannedWords;
    private GameManager gmgr;
    private NewsManager nmgr;
    private bool finished;
    private CharSetAnim animHead;
    private CharSetAnim animBody;
    void Start () {
        // Reads the first clip directly, so arrayAudios needs at least one entry.
        current = arrayAudios[0];
        audioSource = GetComponent<AudioSource>();
        tm = GetComponentInChildren<TextMeshPro>();
        nmgr = GameObject.FindGameObjectWithTag("nmgr").GetComponent<NewsManager>();
        gmgr = GameObject.FindGameObjectWithTag("gmgr").GetComponent<GameManager>();
        animHead = GameObject.FindGameObjectWithTag("animHead").GetComponent<CharSetAnim>();
        animBody = GameObject.FindGameObjectWithTag("animBody").GetComponent<CharSetAnim>();
        //Set automatically the arrayRarity to neutral
        arrayRarity = new int[arrayAudios.Length];

        for (int i = 0; i < arrayRarity.Length; i++)
        {
            arrayRarity[i] = 0;
        }

        //Posiciones posibles para meterle putos a una noticia (se tiene que poner en el amarillo)
        posBannedWords = new int[arrayAudios.Length];
        // Every slot named by some BannedWord gets -1; untouched slots stay 0, a neutral score.
        for (int i = 0; i < posBannedWords.Length; i++)
        {
            for (int j = 0; j < bannedWords.Length; j++)
            {
                if (i == bannedWords[j].posicionASustituir -1)
                {
                    posBannedWords[i] = -1;
                }
            }
        }
    }

   private void FixedUpdate()
   {
        if (!finished)
        {
            // Playback waits until the object is above y -3.75; the scroll speed is raised to
            // 0.0105 meanwhile.
            if (gameObject.transform.position.y > -3.75f)
            {
                if (!finished)
                {
                    nmgr.speed = 0.0105f;
                }
                //Esto va cogiendo clips y los va cambiando por newClips
                if (countAudios < arrayAudios.Length && !audioSource.isPlaying)
                {
                    // Starts the next clip only once the source is silent, at volume 0 before
                    // FadeInVolume ramps it.
                    playing = true;
                    audioSource.clip = arrayAudios[countAudios];
                    current = audioSource.clip;
                    audioSource.volume = 0f;
                    audioSource.Play();
                    //Esto modifica el score
                    if (posBannedWords[countAudios] == -1)
                    {
                        // No replacement reached this slot in time, so failScore is sent;
                        // GameManager adds it after a delay.
                        gmgr.UpdateScoreDelayed(gmgr.failScore);
                    }
                    else
                    {
                        gmgr.UpdateScoreDelayed(posBannedWords[countAudios]);
                    }
                    animBody.currentRarity = arrayRarity[countAudios];
                    animHead.currentRarity = arrayRarity[countAudios];
                    StartCoroutine(FadeInVolume(audioSource));


                    countAudios++;
                }else if (audioSource.isPlaying)
                {
                    // Within 0.05 s of a clip's end, each FixedUpdate runs one FadeOutVolume step.
                    float fadeOutStart = audioSource.clip.length - .05f;
                    if (audioSource.time > fadeOutStart)
                    {
                        StartCoroutine(FadeOutVolume(audioSource));
                    }
                }
                // After the last clip: speed drops to 0.005, both animators go idle through -1,
                // and the bump past Length keeps this from running again.
                if (countAudios == arrayAudios.Length && !audioSource.isPlaying)
                {
                    countAudios++;
                    nmgr.speed = 0.005f;
                    finished = true;
                    animHead.currentRarity = -1;
                    animBody.currentRarity = -1;
                    if (!lastNew)
                    {
                        nmgr.SwitchAudios(0.5f);
                    }else
                    {
                        nmgr.LerpVolumeDown(nmgr.aud, nmgr.aud.volume, 0f, .1f);
                        nmgr.phase = "preNextScene";
                    }
                }
            }
        }
    }

    //good for debugging clicking orders
    public void Initiate()
    {
        print("initiating");
    }

    /// <summary>
    /// Runs SwitchWords for every BannedWord whose rootWord equals n, unless the panel is already
    /// open.
    /// </summary>
    public void Clicked(int n)
    {
        if (!elegido)
        {
            bool matched = false;
            for (int i = 0; i < bannedWords.Length; i++)
            {
                if (bannedWords[i].rootWord == n)
                {
                    print("bingo!");
                    matched = true;
                    SwitchWords(i);
                }
            }
            if (!matched)
            {
                print("meeeec!");
            }
        }
    }

    /// <summary>
    /// Replace wraps every occurrence of cadena in yellow. currentWord is the same object as the
    /// array entry, so alreadyChanged sticks to it.
    /// </summary>
    public void SwitchWords(int n)
    {
        
        if (!bannedWords[n].alreadyChanged)
        {
            tm.textInfo.textComponent.SetText(tm.textInfo.textComponent.text.Replace(bannedWords[n].cadena,"<color=\"yellow\">" +  bannedWords[n].cadena + "</color=\"yellow\">"));
            currentWord = bannedWords[n];
            currentWord.alreadyChanged = true;
            OfrecerOpciones(currentWord);
        }
    }

    public void OfrecerOpciones(BannedWord word)
    {
        elegido = true;
        opciones.SetActive(true);
        GameObject.FindGameObjectWithTag("Opt1").GetComponent<TextMesh>().text = word.newPhrases[0];
        GameObject.FindGameObjectWithTag("Opt2").GetComponent<TextMesh>().text = word.newPhrases[1];
        GameObject.FindGameObjectWithTag("Opt3").GetComponent<TextMesh>().text = word.newPhrases[2];

    }

    /// <summary>
    /// Accepts option n (1 to 3) only while countAudios is below posicionASustituir, meaning the
    /// slot's clip has not started. For slot 4 that holds up to countAudios 3. Either way the panel
    /// closes and clicks are accepted again.
    /// </summary>
    public void OpcionElegida(int n)
    {
        opciones.SetActive(false);
        if (countAudios < currentWord.posicionASustituir)
        {
            arrayAudios[currentWord.posicionASustituir - 1] = currentWord.newClips[n - 1];
            tm.textInfo.textComponent.SetText(tm.textInfo.textComponent.text.Replace(currentWord.cadena, "<s>" + currentWord.cadena + "</s>"));
            posBannedWords[currentWord.posicionASustituir - 1] = currentWord.puntuacionAudi[n - 1];
            arrayRarity[currentWord.posicionASustituir - 1] = currentWord.animationLevel[n - 1];
        }
        else
        {
            print("TOO LATE MOTHERFUCKER!");
        }
        elegido = false;

    }

    /// <summary>
    /// A single step toward 0; FixedUpdate repeats it near the clip's end.
    /// </summary>
    private System.Collections.IEnumerator FadeOutVolume(AudioSource audio)
    {
        audio.volume = Mathf.Lerp(audio.volume, 0, Time.deltaTime * 20);
        yield return null;
    }
    /// <summary>
    /// Closes deltaTime*20 of the gap to full volume each frame until above 0.99; at a 0.02 s delta
    /// that is 0.4 per step, ten steps from 0.
    /// </summary>
    private System.Collections.IEnumerator FadeInVolume(AudioSource audio)
    {
        while (audio.volume < .99f)
        {
            audio.volume = Mathf.Lerp(audio.volume, 1, Time.deltaTime * 20);
            yield return null;
        }
    }

    public void SetOpcionesPos(Vector3 pos)
    {
        opciones.transform.position = pos;
    }
}
