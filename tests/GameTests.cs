/*
 * Drives the game from outside: each test boots the engine with the build list, sends typed
 * commands such as click, hover, leave and wait through Program.Command, and steps frames until a
 * condition holds. Objects are looked up by hierarchy path. Checks cover the NewsManager phase,
 * sprites, audio sources, score and the active scene name. Console output is captured so the
 * sounds and messages the game prints can be checked. Engine state carries over between calls, so
 * every test starts with Boot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game as the example starts it: its build list, the stand-in's loop and the typed commands.
/// One class, so the tests run one at a time over the engine's shared state.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Hierarchy paths of stories under NewsManager; Text, Voice, Says and Pick add "/texto",
    /// "/opciones" or word indices to them.
    /// </summary>
    const string Story1 = "NewsManager/Noticia1", Story2 = "NewsManager/Noticia2", Final = "NewsManager/NoticiaFINALbien";

    /// <summary>
    /// Boots the engine, then lets 0.1 seconds pass before any lookup. A nonzero index loads that
    /// build scene and waits again; 0 stays on the title scene.
    /// </summary>
    static void Boot(int scene = 0)
    {
        Engine.Boot(Scenes.BuildList);
        Do("wait 0.1");
        if (scene == 0) return;
        SceneManager.LoadScene(scene);
        Do("wait 0.1");
    }

    /// <summary>
    /// Commands run in the given order, and "wait" advances game time, so the order of clicks and
    /// waits decides what the game sees between them.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (string command in commands) Program.Command(command);
    }

    /// <summary>
    /// A missing path makes this call fail instead of yielding null, so tests that expect an object
    /// to be gone call GameObject.Find directly.
    /// </summary>
    static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    static NewsManager News => Get<NewsManager>("NewsManager");
    /// <summary>
    /// The music source sits on the NewsManager object itself, apart from each story's own source
    /// read by Voice.
    /// </summary>
    static AudioSource Music => Get<AudioSource>("NewsManager");
    static GameManager Game => Get<GameManager>("GameManager");
    static string Scene => SceneManager.GetActiveScene().name;
    static string Text(string story) => Get<TextMeshPro>(story + "/texto").text;
    static AudioSource Voice(string story) => Get<AudioSource>(story);
    /// <summary>
    /// True only while the source is playing the named clip; a stopped source that still holds that
    /// clip does not count.
    /// </summary>
    static bool Says(string story, string clip) => Voice(story).isPlaying && Voice(story).clip.name == clip;

    /// <summary>
    /// done is checked before each step, so a condition that already holds costs no frames; after
    /// 10000 steps the assertion fails the test instead of letting a phase that never comes hang
    /// it.
    /// </summary>
    static void Until(Func<bool> done)
    {
        for (int step = 0; !done(); step++)
        {
            Assert.True(step < 10000, "the game never got there");
            Engine.Step();
        }
    }

    /// <summary>
    /// The finally restores the previous writer even when play throws, so later output still
    /// reaches the console. Sound checks look for lines such as "♪ click" in the returned text.
    /// </summary>
    static string Heard(Action play)
    {
        TextWriter console = Console.Out;
        var heard = new StringWriter();
        Console.SetOut(heard);
        try { play(); }
        finally { Console.SetOut(console); }
        return heard.ToString();
    }

    /// <summary>Picks option n for word i of a story: the word, then a moment for the options to start.</summary>
    static void Pick(string story, int word, int n) =>
        Do($"click {story}/texto/palabras/{word}", "wait 0.1", $"click {story}/opciones/Opt{n}");

    /// <summary>
    /// Turns page one, puts the papers aside and waits for "go", when stories start scrolling;
    /// choices made with Pick before this call are already in place.
    /// </summary>
    static void ToStories()
    {
        Until(() => News.phase == "papers");
        Do("click papers/12", "wait 0.1", "click papers/paper2");
        Until(() => News.phase == "go");
    }

    [Fact]
    public void TitleLoopsItsFramesAndTheStartButtonClicksIntoDay1()
    {
        Boot();
        var frames = new List<string>();
        // Keeps each non-null sprite name only when it differs from the last one kept, so the list
        // gives the order of frames, not how long each shows.
        for (int step = 0; step < 30; step++)
        {
            Engine.Step();
            Sprite frame = Get<SpriteRenderer>("title").sprite;
            if (frame != null && frames.LastOrDefault() != frame.name) frames.Add(frame.name);
        }
        Assert.Equal(new[] { "title1", "title2", "title3", "title4", "title1" }, frames.Take(5));
        Assert.Contains("♪ click", Heard(() => Do("click StartButton")));
        Assert.Equal("Day1", Scene);
    }

    [Fact]
    public void DayOpensWithTheFadesThenThePapersRise()
    {
        Boot(1);
        Material starting = Get<SpriteRenderer>("StartingPlane").material, ending = Get<SpriteRenderer>("EndingPlane").material;
        // The starting plane fades in from alpha 0 to 1, then both planes are clear again by
        // incomingPapers.
        Assert.Equal(0, starting.color.a);
        Until(() => starting.color.a == 1);
        Until(() => News.phase == "incomingPapers");
        Assert.Equal(0, starting.color.a);
        Assert.Equal(0, ending.color.a);
        Assert.Null(GameObject.Find("transparentLayer"));
        Until(() => News.phase == "papers");
        // The lower bound works out to -8.29 + 8.29 - 0.3 = -0.3, so the papers have risen to
        // within 0.3 units below y 0.
        Assert.InRange(GameObject.Find("papers").transform.position.y, -8.29f + 8.29f - 0.3f, 0);
        Assert.NotNull(GameObject.Find("transparentLayer"));
    }

    [Fact]
    public void PapersTurnPagesThenGoAside()
    {
        Boot(1);
        Until(() => News.phase == "papers");
        Transform paper1 = GameObject.Find("papers/paper1").transform;
        // Turning a page moves paper1 to z 1 and swaps colliders so that 12 no longer takes clicks
        // while 22 and paper2 do.
        Assert.Contains("♪ paper", Heard(() => Do("click papers/12", "wait 0.1")));
        Assert.Equal(1, paper1.position.z);
        Assert.True(Get<BoxCollider2D>("papers/22").enabled && Get<BoxCollider2D>("papers/paper2").enabled);
        Assert.False(Get<BoxCollider2D>("papers/12").enabled);
        Do("click papers/22", "wait 0.1");
        Assert.Equal(0, paper1.position.z);
        Assert.True(Get<BoxCollider2D>("papers/12").enabled);
        Do("click papers/12", "wait 0.1");
        Assert.Contains("♪ click", Heard(() => Do("click papers/paper2", "wait 0.1")));
        Assert.Equal("removingPaper", News.phase);
        Until(() => News.phase == "introPlaying");
        // Put aside, the papers rest at y -6.98 and their page-turn object 22 is gone.
        Assert.Equal(new Vector3(6.39f, -6.98f, 0), GameObject.Find("papers").transform.position);
        Assert.Null(GameObject.Find("papers/22"));
    }

    [Fact]
    public void PapersRiseWhileThePointerIsOverThem()
    {
        Boot(1);
        ToStories();
        Do("hover papers", "wait 0.02");
        // One 0.02-second wait lifts the papers from y -6.98 to -1.53, and leaving drops them back
        // just as fast.
        Assert.Equal(new Vector3(6.39f, -1.53f, 0), GameObject.Find("papers").transform.position);
        Do("leave", "wait 0.02");
        Assert.Equal(new Vector3(6.39f, -6.98f, 0), GameObject.Find("papers").transform.position);
    }

    [Fact]
    public void IntroPlaysTheNarrationWithHeaderAndWithTom()
    {
        Boot(1);
        Until(() => News.phase == "papers");
        Do("click papers/12", "wait 0.1", "click papers/paper2");
        Until(() => News.phase == "introPlaying");
        Assert.True(Music.isPlaying && Music.clip.name == "narration1");
        SpriteRenderer header = Get<SpriteRenderer>("cabecera"), withTom = Get<SpriteRenderer>("withTom");
        int headerFrames = 0;
        Sprite shown = null;
        Until(() =>
        {
            // The assignment inside the condition stores the new sprite; each change to a non-null
            // sprite counts, and the loop stops at withTom's first sprite, by which time the
            // header must have changed 100 or 101 times.
            if (header.sprite != shown && (shown = header.sprite) != null) headerFrames++;
            return withTom.sprite != null;
        });
        Assert.InRange(headerFrames, 100, 101);
        // withTom is checked twice, 0.6 seconds apart, to show it holds withTom5 instead of
        // restarting.
        Do("wait 0.6");
        Assert.Equal("withTom5", withTom.sprite.name);
        Do("wait 0.6");
        Assert.Equal("withTom5", withTom.sprite.name);
        Until(() => News.phase == "go");
        Assert.True(Music.isPlaying && Music.loop && Music.clip.name == "calm");
        Assert.Equal(0.15f, Music.volume);
        Assert.Null(GameObject.Find("cabecera"));
        Assert.Null(GameObject.Find("withTom"));
    }

    [Fact]
    public void StoriesScrollPlayTheirClipsAndScoreThem()
    {
        Boot(1);
        ToStories();
        Transform story = GameObject.Find(Story1).transform;
        float y = story.position.y;
        Do("wait 0.02");
        // At speed 0.005 the story rises 0.005 in a 0.02-second wait, one step; the credits test
        // below gets the same rate, 50 steps per second.
        Assert.Equal(y + 0.005f, story.position.y, 4);
        Until(() => Says(Story1, "Day1-Noticia1-1"));
        Assert.True(story.position.y > -3.75f);
        Do("wait 0.1");
        // Speed is 0.011 while a clip plays and returns to 0.005 once the story's clips are done.
        Assert.Equal(0.011f, News.speed);
        Assert.InRange(Voice(Story1).volume, 0.1f, 0.99f);
        // The volume fades in at the clip's start and is falling again past 1.4 seconds.
        Until(() => Voice(Story1).time > 1.4f);
        float loud = Voice(Story1).volume;
        Do("wait 0.06");
        Assert.True(Voice(Story1).volume < loud);
        Until(() => Says(Story1, "Day1-Noticia1-2"));
        // The uncensored word shows in red while its clip plays, with audienceDown at half volume.
        Assert.Contains("<color=\"red\">Protesters</color=\"red\">", Text(Story1));
        AudioSource audience = Get<SoundManagerScript>("SoundManager").sounds.Single(s => s.clip.name == "audienceDown");
        Assert.True(audience.isPlaying);
        Assert.Equal(0.5f, audience.volume);
        Do("wait 1.98");
        // The score is still 50 at 1.98 seconds and 40 at 2.00, so the clip's change of 10 points
        // lands at two seconds and, as the later check shows, only once.
        Assert.Equal(50, Game.score);
        Do("wait 0.02");
        Assert.Equal(40, Game.score);
        Until(() => !Voice(Story1).isPlaying);
        Do("wait 2.1");
        Assert.Equal(40, Game.score);
        Assert.Equal(0.005f, News.speed);
    }

    [Fact]
    public void CensoringAWordSwapsItsClipAndScore()
    {
        Boot(1);
        // Selecting a word prints "bingo!", marks it yellow and shows its options.
        Assert.Contains("bingo!", Heard(() => Do($"click {Story1}/texto/palabras/2", "wait 0.1")));
        Assert.Contains("<color=\"yellow\">Protesters</color=\"yellow\">", Text(Story1));
        Assert.Equal("nothing serious", Get<TextMesh>($"{Story1}/opciones/Opt1").text);
        Assert.Equal("a national scandal", Get<TextMesh>($"{Story1}/opciones/Opt3").text);
        // Choosing Opt1 removes the options, strikes the word and swaps the clip to Protesters-1,
        // with rarity 1, which leaves the score at 60.
        Do($"click {Story1}/opciones/Opt1");
        Assert.Null(GameObject.Find($"{Story1}/opciones"));
        Assert.Contains("<s>Protesters</s>", Text(Story1));
        ToStories();
        Until(() => Says(Story1, "Protesters-1"));
        Assert.Equal(1, Get<CharSetAnim>("animHead").currentRarity);
        Do("wait 2");
        Assert.Equal(60, Game.score);
    }

    [Fact]
    public void PresenterAnimatesByTheClipsRarityAndIdlesAfterTheStory()
    {
        Boot(1);
        // Option 2 gives Protesters-2, so the presenter's head and body use their rarity-2 frames,
        // which change within 0.1 seconds.
        Pick(Story1, 2, 2);
        ToStories();
        Until(() => Says(Story1, "Day1-Noticia1-1"));
        Do("wait 0.7");
        Assert.StartsWith("head0", Get<SpriteRenderer>("animHead").sprite.name);
        Until(() => Says(Story1, "Protesters-2"));
        Do("wait 0.7");
        string head = Get<SpriteRenderer>("animHead").sprite.name;
        Assert.StartsWith("head2", head);
        Assert.StartsWith("body2", Get<SpriteRenderer>("animBody").sprite.name);
        Do("wait 0.1");
        Assert.NotEqual(head, Get<SpriteRenderer>("animHead").sprite.name);
        // The return to speed 0.005 marks the end of the story, after which the presenter shows
        // its idle frames.
        Until(() => News.speed == 0.005f);
        Do("wait 0.02");
        Assert.Equal("idleHead1", Get<SpriteRenderer>("animHead").sprite.name);
        Assert.Equal("idleBody1", Get<SpriteRenderer>("animBody").sprite.name);
    }

    [Fact]
    public void FundBarShowsTheScoreWhichLastsIntoTheNextDay()
    {
        Boot(1);
        Assert.Equal(50, Game.score);
        // _CutoffX follows score / 100: 50 gives 0.5 here, and 30 in Day2 gives 0.3, so the score
        // carries across the scene load.
        Assert.Equal(0.5f, Get<SpriteRenderer>("fundBar").material.GetFloat("_CutoffX"));
        ToStories();
        Until(() => Scene == "Day2");
        Do("wait 0.02");
        Assert.Equal(30, Game.score);
        Assert.Equal(0.3f, Get<SpriteRenderer>("fundBar").material.GetFloat("_CutoffX"), 4);
    }

    [Fact]
    public void DayEndsWithTheEndingFadeThenTheNextScene()
    {
        Boot(1);
        ToStories();
        Until(() => News.phase == "fadingNextScene");
        // Noticia3 keeps rising during the ending fade, and 1.7 seconds in, the plane is only
        // partly opaque.
        Transform story = GameObject.Find("NewsManager/Noticia3").transform;
        Material ending = Get<SpriteRenderer>("EndingPlane").material;
        float y = story.position.y;
        Do("wait 1.7");
        Assert.True(story.position.y > y);
        Assert.InRange(ending.color.a, 0.01f, 0.99f);
        Until(() => Scene != "Day1");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void FinalStoryAnsweredAtPosition6EndsWithASighThenTheCredits()
    {
        Boot(6);
        // Word 8, option 1 of the final story sets contFinal to 2, so the day ends with a sigh and
        // the credits scene follows about four seconds later.
        Pick(Final, 8, 1);
        ToStories();
        string heard = Heard(() => Until(() => News.phase == "extraPhase"));
        Assert.Equal(2, Game.contFinal);
        Assert.Contains("♪ sigh", heard);
        Do("wait 3.9");
        Assert.Equal("Day6", Scene);
        Do("wait 0.2");
        Assert.Equal("SceneCreditosTerry", Scene);
    }

    [Fact]
    public void CreditsSkipThePapersAndRollToTheBackgroundSound()
    {
        // In the credits scene the papers never move, "fondo" plays in a loop, the music source
        // has no clip, and 50 steps at 0.011 raise the credits 0.55.
        Boot(7);
        Vector3 papers = GameObject.Find("papers").transform.position;
        Assert.Contains("♪ fondo (loop)", Heard(() => Until(() => News.phase == "go")));
        Assert.Equal(0.011f, News.speed);
        Transform credits = GameObject.Find("NewsManager/Creditos").transform;
        float y = credits.position.y;
        Do("wait 1");
        Assert.Equal(y + 50 * 0.011f, credits.position.y, 3);
        Assert.Equal(papers, GameObject.Find("papers").transform.position);
        Assert.Null(Music.clip);
    }

    [Fact]
    public void FinalVariantTakesAChoiceAndScoresItsClips()
    {
        Boot(7);
        var story = Get<AudioInARowFinal>("NoticiaFinal");
        Assert.Equal(0.0105f, News.speed);
        // Clicked and OpcionElegida are called directly rather than through click commands; option
        // 2 on word 4 strikes "watching" and plays watching-2, which brings the score to 100.
        story.Clicked(4);
        Assert.Equal("a great success", Get<TextMesh>("NoticiaFinal/opciones/Opt2").text);
        story.OpcionElegida(2);
        Assert.Contains("<s>watching</s>", Text("NoticiaFinal"));
        Until(() => Says("NoticiaFinal", "watching-2"));
        Do("wait 2");
        Assert.Equal(100, Game.score);
        Until(() => !Voice("NoticiaFinal").isPlaying);
        Do("wait 0.02");
        Assert.Equal(0.005f, News.speed);
    }

    [Fact]
    public void SoundManagerPlaysAndSetsTheVolumeOfASoundByName()
    {
        Boot();
        var sounds = Get<SoundManagerScript>("SoundManager");
        // The volume is set before the sound plays, and only that one source is left playing.
        sounds.VolumeControl("gj", 0.3f);
        sounds.PlaySound("gj", true);
        AudioSource gj = sounds.sounds.Single(s => s.clip.name == "gj");
        Assert.True(gj.isPlaying && gj.loop);
        Assert.Equal(0.3f, gj.volume);
        Assert.Single(sounds.sounds, s => s.isPlaying);
    }

    [Fact]
    public void OptionPickedAfterItsClipStartedChangesNothing()
    {
        Boot(1);
        ToStories();
        Until(() => Says(Story1, "Day1-Noticia1-2"));
        // Once the uncensored clip has started, a pick prints "TOO LATE", strikes nothing and
        // leaves that clip's drop to 40 in place.
        Assert.Contains("TOO LATE", Heard(() => Pick(Story1, 2, 1)));
        Assert.DoesNotContain("<s>", Text(Story1));
        Do("wait 2");
        Assert.Equal(40, Game.score);
    }

    [Fact]
    public void WordClicksOutsideTheRulesAreIgnored()
    {
        Boot(1);
        // Word 0 cannot be selected and prints "meeeec!"; while word 2 is selected, clicks on
        // other words are silent, and once its option is chosen the word cannot be marked again.
        Assert.Contains("meeeec!", Heard(() => Do($"click {Story1}/texto/palabras/0")));
        Do($"click {Story1}/texto/palabras/2", "wait 0.1");
        Assert.DoesNotContain("meeeec!", Heard(() => Do($"click {Story1}/texto/palabras/0")));
        Do($"click {Story1}/opciones/Opt1", "wait 0.1", $"click {Story1}/texto/palabras/2");
        Assert.Null(GameObject.Find($"{Story1}/opciones"));
        Assert.DoesNotContain("yellow\"><color", Text(Story1));
    }

    [Fact]
    public void ScoreIsKeptWithin100()
    {
        Boot(1);
        // Story1's option 2 alone would pass 100, so the score shows exactly 100, and Story2's
        // option 3 later takes it down to 40.
        Pick(Story1, 2, 2);
        Do("wait 0.1");
        Pick(Story2, 2, 3);
        ToStories();
        Until(() => Says(Story1, "Protesters-2"));
        Do("wait 2");
        Assert.Equal(100, Game.score);
        Until(() => Says(Story2, "flooded-3"));
        Do("wait 2");
        Assert.Equal(40, Game.score);
    }

    [Fact]
    public void ScoreClampedAt0EndsTheDayInGameOver()
    {
        Boot(1);
        // Option 3 drives the score to 0, where it is clamped, and the day ends in the GameOver
        // scene.
        Pick(Story1, 2, 3);
        ToStories();
        Until(() => Says(Story1, "Protesters-3"));
        Do("wait 2");
        Assert.Equal(0, Game.score);
        Until(() => Scene != "Day1");
        Assert.Equal("GameOver", Scene);
        Assert.Equal("GAME OVER", Get<TextMesh>("GameOver").text);
    }

    [Fact]
    public void FinalStoryWithOneEarlyAnswerEndsWithGj()
    {
        Boot(6);
        // With word 3 answered early, contFinal is 1 and the day ends with gj instead of a sigh.
        Pick(Final, 3, 1);
        ToStories();
        string heard = Heard(() => Until(() => News.phase == "extraPhase"));
        Assert.Equal(1, Game.contFinal);
        Assert.Contains("♪ gj", heard);
        Assert.DoesNotContain("♪ sigh", heard);
    }

    [Fact]
    public void MusicSwitchesCalmToBusyAndBack()
    {
        Boot(1);
        ToStories();
        // The music runs from calm through toBusy at volume 0.8 to busy at 0.15, and back through
        // toCalm to calm at 0.15.
        Until(() => Music.clip.name == "toBusy");
        Assert.Equal(0.8f, Music.volume);
        Until(() => Music.clip.name == "busy");
        Assert.Equal(0.15f, Music.volume);
        Until(() => Music.clip.name == "toCalm");
        Until(() => Music.clip.name == "calm");
        Assert.True(Music.isPlaying);
        Assert.Equal(0.15f, Music.volume);
    }
}
