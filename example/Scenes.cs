// The engine's part: the game's build list of scenes, each built in code as the inspector would
// fill it, with blank placeholder art and silent clips of the lengths the scenes need.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// The array index is the build index: Boot loads StartMenu at 0, Day1 to Day6 take 1 to 6, the
    /// credits 7 and GameOver 8.
    /// </summary>
    public static readonly (string name, Action build)[] BuildList =
    {
        ("StartMenu", StartMenu), ("Day1", () => Day(1)), ("Day2", () => Day(2)), ("Day3", () => Day(3)),
        ("Day4", () => Day(4)), ("Day5", () => Day(5)), ("Day6", () => Day(6)),
        ("SceneCreditosTerry", Credits), ("GameOver", GameOver),
    };

    /// <summary>
    /// Length of every story clip and option clip; Clip turns it into 1500 samples at 1000 Hz.
    /// </summary>
    const float ClipSeconds = 1.5f;

    // Each story is read one clip per text; a word marked * is flagged, and every flagged word
    // offers these three phrases with these points and animation levels.
    static readonly string[] Phrases = { "nothing serious", "a great success", "a national scandal" };
    /// <summary>
    /// Parallel to Phrases: the phrase at index i scores Points[i] and plays animation level
    /// Levels[i], so a great success gives 60 points and level 2.
    /// </summary>
    static readonly int[] Points = { 10, 60, -60 };
    static readonly int[] Levels = { 1, 2, 0 };

    /// <summary>
    /// Every day uses the first two stories; on day 6 the third is replaced by FinalStory.
    /// </summary>
    static readonly string[][] Stories =
    {
        new[] { "Good evening.", "*Protesters fill", "the main square", "asking for fair wages." },
        new[] { "The river", "*flooded three villages", "after the old dam", "was left to rot." },
        new[] { "Finally,", "the minister", "opened", "a new bridge", "in the capital." },
    };
    static readonly string[] FinalStory = { "Tonight,", "the leader", "*admits", "the election", "was a", "*fraud", "after all." };
    static readonly string[] CreditsStory = { "Thank you", "for *watching", "good night." };

    static void StartMenu()
    {
        GameObject title = Object("title");
        title.AddComponent<SpriteRenderer>();
        // The renderer starts with no sprite; the four frames title1 to title4 go to the animation
        // script.
        title.AddComponent<CharSetAnimStart>().sprites = Frames("title", 4);
        GameObject button = Object("StartButton");
        button.AddComponent<SpriteRenderer>().sprite = Art("startButton");
        button.AddComponent<ButtonScriptStartMenu>();
        button.AddComponent<BoxCollider2D>();
        SoundManager();
        Object("GameManager", "gmgr").AddComponent<GameManager>();
    }

    static void Day(int day)
    {
        // The narration clip takes the day's number, narration1 to narration6.
        Transform news = Layout("narration" + day);
        // Stories sit 4.8 units apart below the NewsManager; their clips are named from the day
        // and story, e.g. Day2-Noticia1-1.
        Story("Noticia1", Stories[0], -4f, news, "Day" + day);
        Story("Noticia2", Stories[1], -8.8f, news, "Day" + day);
        // Only the last story is marked lastNew; on day 6 it is the final story with its two
        // flagged words.
        if (day < 6) Story("Noticia3", Stories[2], -13.6f, news, "Day" + day).lastNew = true;
        else Story("NoticiaFINALbien", FinalStory, -13.6f, news, "Day6").lastNew = true;
    }

    static void Credits()
    {
        Transform news = Layout("narration");
        // Made with no clips, so it has no words, buttons or flagged words, and its empty text is
        // then overwritten.
        Story("Creditos", new string[0], -12f, news, "").GetComponentInChildren<TextMeshPro>().text =
            "Credits: writing, art, sound and code by the team. Thank you for playing.";
        // The closing story is a root object, not under the NewsManager, and its options and text
        // get no buttons.
        GameObject final = Object("NoticiaFinal");
        var story = final.AddComponent<AudioInARowFinal>();
        story.arrayAudios = Clips("Credits", CreditsStory.Length);
        story.opciones = Options(final, false);
        Text(final, CreditsStory, false);
        // For CreditsStory the one flagged word is watching: rootWord 4, clip 2, with clips
        // watching-1 to watching-3.
        story.bannedWords = Flagged(CreditsStory).Select(w => new AudioInARowFinal.BannedWord
        {
            rootWord = w.rootWord, cadena = w.cadena, posicionASustituir = w.posicionASustituir, newPhrases = Phrases,
            newClips = Clips(w.cadena, 3), puntuacionAudi = Points, animationLevel = Levels,
        }).ToArray();
        final.AddComponent<AudioSource>();
    }

    static void GameOver() => Object("GameOver").AddComponent<TextMesh>().text = "GAME OVER";

    /// <summary>What every day shows besides its stories; returns the NewsManager's transform.</summary>
    static Transform Layout(string narration)
    {
        // Tagged MainCamera so that Camera.main finds it.
        Object("Main Camera", "MainCamera").AddComponent<Camera>();
        GameObject news = Object("NewsManager", "nmgr");
        news.AddComponent<AudioSource>();
        var manager = news.AddComponent<NewsManager>();
        manager.phase = "preFadingIn";
        manager.speed = 0.005f;
        // Five clips in a fixed order: the 14-second narration, then 8-second calm and busy, then
        // the 2-second toCalm and toBusy.
        manager.audios = new[] { Clip(narration, 14), Clip("calm", 8), Clip("busy", 8), Clip("toCalm", 2), Clip("toBusy", 2) };
        manager.StartingPlane = Plane("StartingPlane");
        manager.EndingPlane = Plane("EndingPlane");
        manager.transparentLayer = Plane("transparentLayer");
        // The transparent layer starts inactive, so Find and tag lookups skip it until it is
        // activated.
        manager.transparentLayer.SetActive(false);

        GameObject papers = Object("papers", "papers", null, new Vector3(0, -8.29f));
        papers.AddComponent<MouseOver>();
        papers.AddComponent<BoxCollider2D>();
        foreach (string name in new[] { "paper1", "paper2", "12", "22" })
        {
            GameObject paper = Object(name, name, papers.transform);
            // Only paper1 and paper2 get art; the objects named 12 and 22 have none.
            if (name.StartsWith("paper")) paper.AddComponent<SpriteRenderer>().sprite = Art(name);
            // paper1 gets no script and no collider; the other three get ButtonScriptPapers and a
            // trigger collider.
            if (name == "paper1") continue;
            paper.AddComponent<ButtonScriptPapers>();
            paper.AddComponent<BoxCollider2D>().isTrigger = true;
        }

        GameObject header = Object("cabecera", "cabecera");
        header.AddComponent<SpriteRenderer>();
        var headerAnimation = header.AddComponent<CharSetAnimCabecera>();
        headerAnimation.sprites = Frames("cabecera", 4);
        // The header and withTom animations are made disabled; setting enabled back to true later
        // sends OnEnable.
        headerAnimation.enabled = false;
        GameObject withTom = Object("withTom", "withTom");
        withTom.AddComponent<SpriteRenderer>();
        var withTomAnimation = withTom.AddComponent<CharSetAnimWithTom>();
        withTomAnimation.sprites = Frames("withTom", 5);
        withTomAnimation.enabled = false;

        foreach (string part in new[] { "Head", "Body" })
        {
            GameObject presenter = Object("anim" + part, "anim" + part);
            presenter.AddComponent<SpriteRenderer>();
            var anim = presenter.AddComponent<CharSetAnim>();
            anim.sprites = Frames("first" + part, 3);
            anim.idleHead = Frames("idleHead", 1);
            anim.idleBody = Frames("idleBody", 1);
            // Head and body fields share this part's sets, so animHead gets the head0 sets as both
            // head0 and body0.
            anim.head0 = anim.body0 = Sets(part.ToLower() + "0");
            anim.head1 = anim.body1 = Sets(part.ToLower() + "1");
            anim.head2 = anim.body2 = Sets(part.ToLower() + "2");
        }
        Object("fundBar", "fundBar").AddComponent<SpriteRenderer>().sprite = Art("fundBar");
        // Each scene builds its own SoundManager.
        SoundManager();
        return news.transform;
    }

    /// <summary>A story under the NewsManager: its clips, its text, a button per word and its options.</summary>
    static AudioInARow Story(string name, string[] clips, float y, Transform news, string day)
    {
        // Tagged Noticia and placed at local height y under the NewsManager.
        GameObject story = Object(name, "Noticia", news, new Vector3(0, y));
        story.AddComponent<AudioSource>();
        var row = story.AddComponent<AudioInARow>();
        row.arrayAudios = Clips(day + "-" + name, clips.Length);
        row.opciones = Options(story, true);
        Text(story, clips, true);
        // For Stories[0] the flagged word is Protesters: rootWord 3, posicionASustituir 2, and its
        // three option clips are Protesters-1 to Protesters-3.
        row.bannedWords = Flagged(clips).Select(w => new AudioInARow.BannedWord
        {
            rootWord = w.rootWord, cadena = w.cadena, posicionASustituir = w.posicionASustituir, newPhrases = Phrases,
            newClips = Clips(w.cadena, 3), puntuacionAudi = Points, animationLevel = Levels,
        }).ToArray();
        return row;
    }

    /// <summary>The story's TextMeshPro child, and below it, when asked, a word button named by each word's index.</summary>
    static void Text(GameObject story, string[] clips, bool buttons)
    {
        // The words of all clips form one sequence, so button indices run through the whole story;
        // Stories[0] has 11 words, buttons 0 to 10, and Protesters is button 2.
        string[] words = clips.SelectMany(clip => clip.Split(' ')).ToArray();
        GameObject text = Object("texto", "Untagged", story.transform);
        // Asterisks are removed only from the shown text; the words keep them, so the word count
        // is unchanged.
        text.AddComponent<TextMeshPro>().text = string.Join(" ", words).Replace("*", "");
        GameObject wordButtons = Object("palabras", "Untagged", text.transform);
        // With buttons false the loop does not run, but the palabras object is still made.
        for (int i = 0; buttons && i < words.Length; i++)
        {
            GameObject button = Object(i.ToString(), "Untagged", wordButtons.transform);
            button.AddComponent<ButtonScript>();
            button.AddComponent<BoxCollider2D>();
        }
    }

    /// <summary>The flagged words: index + 1, the word, and the 1-based clip that says it.</summary>
    static IEnumerable<(int rootWord, string cadena, int posicionASustituir)> Flagged(string[] clips)
    {
        // Both branches add one, so rootWord is the 1-based position of the word in the story; for
        // a flagged word it is its button index plus one.
        int rootWord = 0;
        for (int clip = 0; clip < clips.Length; clip++)
            foreach (string word in clips[clip].Split(' '))
                if (word.StartsWith("*")) yield return (++rootWord, word.Substring(1), clip + 1);
                else rootWord++;
    }

    static GameObject Options(GameObject story, bool buttons)
    {
        GameObject options = Object("opciones", "Untagged", story.transform);
        // Three options are named and tagged Opt1 to Opt3; numero carries the 1-based n, matching
        // the three entries of Phrases.
        for (int n = 1; n <= 3; n++)
        {
            GameObject option = Object("Opt" + n, "Opt" + n, options.transform);
            option.AddComponent<TextMesh>();
            if (!buttons) continue;
            option.AddComponent<ButtonScriptOptions>().numero = n;
            option.AddComponent<BoxCollider2D>();
        }
        // Options start inactive, so they are hidden from Find and GetComponentsInChildren until
        // shown.
        options.SetActive(false);
        return options;
    }

    static void SoundManager()
    {
        GameObject manager = Object("SoundManager", "smgr");
        var sounds = new List<AudioSource>();
        // PlaySound and VolumeControl match these clip names, so a caller must pass exactly click,
        // paper, audienceDown, fondo, sigh or gj.
        foreach (var (sound, seconds) in new[] { ("click", .2f), ("paper", .3f), ("audienceDown", 1f), ("fondo", 10f), ("sigh", 2f), ("gj", 2f) })
        {
            AudioSource source = manager.AddComponent<AudioSource>();
            source.clip = Clip(sound, seconds);
            sounds.Add(source);
        }
        manager.AddComponent<SoundManagerScript>().sounds = sounds.ToArray();
    }

    static GameObject Object(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default)
    {
        var g = new GameObject(name) { tag = tag };
        // The parent is set before localPosition because setting the parent keeps the world
        // position; the later assignment then places the object relative to its parent.
        g.transform.parent = parent;
        g.transform.localPosition = position;
        return g;
    }

    static GameObject Plane(string name)
    {
        GameObject plane = Object(name);
        plane.AddComponent<SpriteRenderer>().sprite = Art(name);
        return plane;
    }

    /// <summary>
    /// Samples are seconds times 1000 at 1000 Hz, so the clip's length is the seconds given: 1.5
    /// gives 1500 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// Numbered from 1: Clips(x, 3) gives x-1, x-2 and x-3.
    /// </summary>
    static AudioClip[] Clips(string name, int count) =>
        Enumerable.Range(1, count).Select(i => Clip(name + "-" + i, ClipSeconds)).ToArray();

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Frames(title, 4) gives sprites named title1 to title4.
    /// </summary>
    static Sprite[] Frames(string name, int count) => Enumerable.Range(1, count).Select(i => Art(name + i)).ToArray();

    /// <summary>
    /// Two sets, a and b, of three frames each: Sets(head0) gives head0a1 to head0a3 and head0b1 to
    /// head0b3.
    /// </summary>
    static CharSetAnim.Anim[] Sets(string name) =>
        new[] { new CharSetAnim.Anim { frames = Frames(name + "a", 3) }, new CharSetAnim.Anim { frames = Frames(name + "b", 3) } };
}
