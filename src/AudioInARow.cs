/*
 * Plays a news item as a chain of audio clips once its object rises above y -3.75, and lets the
 * player swap flagged words for alternatives before they are spoken. FixedUpdate starts each clip
 * in turn. As a clip starts, it adds that slot's score through GameManager and passes the slot's
 * level to the head and body CharSetAnim components. Clicked, called by ButtonScript, finds the
 * BannedWord; SwitchWords highlights it and OfrecerOpciones opens the choice panel. OpcionElegida,
 * called by the option buttons, rewrites that slot's clip, score and level if the slot has not
 * started yet. arrayAudios, posBannedWords and arrayRarity share one index per clip, and
 * posicionASustituir counts slots from 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AudioInARow : MonoBehaviour {
    public AudioClip[] arrayAudios;
    private TextMeshPro tm;
    public GameObject opciones;
    /// <summary>
    /// Score added when each clip starts. Start sets targeted slots to -1, which FixedUpdate turns
    /// into failScore, and OpcionElegida overwrites a slot with the chosen puntuacionAudi.
    /// </summary>
    public int[] posBannedWords;
    //-1 significa negativo, 0 significa neutral, 1 significa positivo
    public int[] arrayRarity;
    /// <summary>
    /// Decides what follows the last clip: false hands over through nmgr.SwitchAudios, true fades
    /// nmgr.aud to 0 and sets phase to "preNextScene".
    /// </summary>
    public bool lastNew;
    private int contFinal;
    private SoundManagerScript smgr;

    /// <summary>
    /// One replaceable word. rootWord is matched against Clicked's argument, cadena is the text
    /// wrapped in markup, and posicionASustituir is its 1-based clip slot. The three-entry arrays
    /// hold phrase, clip, score and animation level per option, indexed by option number minus one.
    /// </summary>
    [System.Serializable]
    public class BannedWord
    {
        public int rootWord;
        public string cadena;
        /// <summary>
        /// Set on the first click, so a word opens the options only once, even when the choice then
        /// comes too late.
        /// </summary>
        public bool alreadyChanged;
        public int posicionASustituir;
        public string[] newPhrases = new string[3];
        public AudioClip[] newClips = new AudioClip[3];
        public int[] puntuacionAudi = new int[3];
        public int[] animationLevel = new int[3];
    };

    private AudioClip current;
    /// <summary>
    /// Number of clips started so far; it is pushed one past arrayAudios.Length at the end so the
    /// closing branch cannot run twice.
    /// </summary>
    private int countAudios;
    private bool playing;
    private AudioSource audioSource;
    /// <summary>
    /// True while the option panel is open; Clicked ignores input until OpcionElegida clears it.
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
        // Guarded so an empty clip list leaves current unset instead of failing here.
        if (arrayAudios.Length >0)
        {
            current = arrayAudios[0];
        }
        

        audioSource = GetComponent<AudioSource>();
        tm = GetComponentInChildren<TextMeshPro>();
        // Each tag must exist on an object carrying the named component, otherwise Start fails on
        // a null reference.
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
        // Marks every slot that some BannedWord targets with -1 and leaves the others at 0.
        // Example: posicionASustituir 3 marks index 2.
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
        smgr = GameObject.FindGameObjectWithTag("smgr").GetComponent<SoundManagerScript>();
    }

   private void FixedUpdate()
   {
        if (!finished)
        {
            // Nothing plays until the object has moved above y -3.75; from then on the scroll
            // speed is raised while the item plays.
            if (gameObject.transform.position.y > -3.75f)
            {
                if (!finished)
                {
                    nmgr.speed = 0.011f;
                }

                //Esto va cogiendo clips y los va cambiando por newClips
                if (countAudios < arrayAudios.Length && !audioSource.isPlaying)
                {
                    // A new clip starts only after the previous one stops, so clips play back to
                    // back. Volume starts at 0 and FadeInVolume raises it.
                    playing = true;
                    audioSource.clip = arrayAudios[countAudios];
                    current = audioSource.clip;
                    audioSource.volume = 0f;
                    audioSource.Play();
                    //Esto modifica el score
                    if (posBannedWords[countAudios] == -1)
                    {
                        // The slot still holds -1, meaning its word was not replaced in time.
                        // Every BannedWord for this 1-based slot is turned red in the text and the
                        // audience-down sound plays at half volume, then failScore is applied.
                        for (int i = 0; i < bannedWords.Length; i++)
                        {
                            if (bannedWords[i].posicionASustituir ==countAudios+1)
                            {
                                tm.textInfo.textComponent.SetText(tm.textInfo.textComponent.text.Replace(bannedWords[i].cadena, "<color=\"red\">" + bannedWords[i].cadena + "</color=\"red\">"));
                                smgr.VolumeControl("audienceDown", 0.5f);
                                smgr.PlaySound("audienceDown", false);
                            }
                        }
                        gmgr.UpdateScoreDelayed(gmgr.failScore);
                    }
                    else
                    {
                        // Otherwise the slot's value, 0 or a chosen puntuacionAudi, is added;
                        // GameManager applies it after its own delay.
                        gmgr.UpdateScoreDelayed(posBannedWords[countAudios]);
                    }
                    // Both animators take this clip's level, which selects the animation set they
                    // draw from.
                    animBody.currentRarity = arrayRarity[countAudios];
                    animHead.currentRarity = arrayRarity[countAudios];
                    StartCoroutine(FadeInVolume(audioSource));


                    countAudios++;
                }else if (audioSource.isPlaying)
                {
                    // In the last 0.05 s of a clip, each FixedUpdate starts one FadeOutVolume
                    // step. For a 2.0 s clip that begins after 1.95 s.
                    float fadeOutStart = audioSource.clip.length - .05f;
                    if (audioSource.time > fadeOutStart)
                    {
                        StartCoroutine(FadeOutVolume(audioSource));
                    }
                }
                // Runs once after the last clip ends. finished and the extra countAudios bump stop
                // further work, -1 returns both animators to idle, and control passes to
                // NewsManager.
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
    /// n is a button index plus one, sent by ButtonScript. Every BannedWord whose rootWord equals n
    /// goes through SwitchWords.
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
    /// n indexes bannedWords. String.Replace wraps every occurrence of cadena in yellow markup.
    /// currentWord refers to the same array element, so setting alreadyChanged through it marks
    /// that entry.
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

    /// <summary>
    /// Opens the panel and fills the three labels, found by the tags Opt1 to Opt3, from newPhrases
    /// in order.
    /// </summary>
    public void OfrecerOpciones(BannedWord word)
    {
        elegido = true;
        opciones.SetActive(true);
        GameObject.FindGameObjectWithTag("Opt1").GetComponent<TextMesh>().text = word.newPhrases[0];
        GameObject.FindGameObjectWithTag("Opt2").GetComponent<TextMesh>().text = word.newPhrases[1];
        GameObject.FindGameObjectWithTag("Opt3").GetComponent<TextMesh>().text = word.newPhrases[2];

    }

    /// <summary>
    /// n is the option number, 1 to 3. The change counts only if its slot has not started; because
    /// countAudios counts started clips, a word at posicionASustituir 3 can still be changed while
    /// countAudios is at most 2. An accepted change swaps the clip, strikes the word through,
    /// replaces the -1 marker so no fail is scored, and sets the animation level. The panel closes
    /// and input reopens either way.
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
            // On the object named NoticiaFINALbien, each accepted change adds 1 to
            // GameManager.contFinal, and a change at slot 6 adds a second point.
            if (gameObject.name == "NoticiaFINALbien")
            {
                gmgr.contFinal += 1;
            }
            if (gameObject.name == "NoticiaFINALbien" && currentWord.posicionASustituir == 6)
            {
                gmgr.contFinal += 1;
            }
        }
        else
        {
            print("TOO LATE MOTHERFUCKER!");
        }
        elegido = false;

    }

    /// <summary>
    /// Moves volume one step toward 0 and ends; the repeated calls from FixedUpdate make up the
    /// fade.
    /// </summary>
    private System.Collections.IEnumerator FadeOutVolume(AudioSource audio)
    {
        audio.volume = Mathf.Lerp(audio.volume, 0, Time.deltaTime * 20);
        yield return null;
    }
    /// <summary>
    /// Each frame this closes deltaTime*20 of the gap to 1 and stops above 0.99. Example: at a 0.02
    /// s delta the fraction is 0.4, so volume goes 0, 0.4, 0.64, 0.784 and passes 0.99 on the tenth
    /// step.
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
