/*
 * Writes small chapter files as passage JSON, imports them with JsonParserScript and checks the
 * passage objects built under each chapter object. ImportScene writes CHAPTER1.txt into a folder
 * named after the language code, makes the parser from the data folder and sets chaptersToImport.
 * After that, ImportChapter1 and one frame create a chapter named code + "Chapter1". The first
 * test instead uses the shipped story folder to check timed import of every chapter and GetText's
 * StoryJson output.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ImportTests : GameRun
{
    static string Passage(string name, string text, string links, params string[] tags)
    {
        // Links are split on commas and empty parts are dropped. So "" gives an empty links array,
        // and "C,Inna|D" gives two link objects named C and Inna|D. Text is inserted unescaped, so
        // the doubled backslashes in callers become JSON \n escapes.
        string linkJson = string.Join(",", links.Split(',').Where(l => l != "").Select(l => "{\"name\":\"" + l + "\"}"));
        return "{\"name\":\"" + name + "\",\"tags\":[" + string.Join(",", tags.Select(t => "\"" + t + "\"")) + "],\"text\":\"" + text + "\",\"links\":[" + linkJson + "]}";
    }

    JsonParserScript ImportScene(string code, params string[] passages)
    {
        Directory.CreateDirectory(Path.Combine(data, code));
        File.WriteAllText(Path.Combine(data, code, "CHAPTER1.txt"), "{\"passages\":[" + string.Join(",", passages) + "]}");
        JsonParserScript parser = Scene.ImportScene(data);
        parser.chaptersToImport = code;
        return parser;
    }

    /// <summary>
    /// Passage objects are children of the chapter object, each named after its passage.
    /// </summary>
    static PassagScript P(string chapter, string passage) { return Find(chapter + "/" + passage).GetComponent<PassagScript>(); }

    [Fact]
    public void ChaptersImportOneAfterAnotherAndGetTextMakesStoryJson()
    {
        JsonParserScript parser = Scene.ImportScene(Path.Combine(Scene.SourceFolder, "Story"));
        parser.chaptersToImport = "en";
        parser.ImportAllAtOnce();
        // Chapters appear one at a time. After one frame only chapter 1 exists, and the second
        // appears after a little over a second. About eight seconds in, there is still no eighth
        // chapter.
        Host.Frame();
        Assert.NotNull(GameObject.Find("enChapter1"));
        Assert.Null(GameObject.Find("enChapter2"));
        Host.Wait(1.1f);
        Assert.NotNull(GameObject.Find("enChapter2"));
        Host.Wait(7);
        Assert.Null(GameObject.Find("enChapter8"));
        Assert.Equal("Start", GameObject.Find("enChapter1").GetComponent<ChapterScript>().firstPassage.name);
        Assert.Equal(14, GameObject.Find("enChapter1").transform.childCount);

        // Two GetText calls leave a single StoryJson object holding 14 children, the same count as
        // chapter 1's passages.
        parser.GetText(1);
        Host.Frame();
        parser.GetText(0);
        Host.Frame();
        GameObject story = GameObject.Find("StoryJson");
        Assert.Equal(14, story.transform.childCount);
        Assert.Single(Host.Objects.Where(g => g.name == "StoryJson"));
    }

    [Fact]
    public void PassagesGetSpeakerMoodTextLinksItemsAndTags()
    {
        JsonParserScript parser = ImportScene("fr",
            Passage("START", "Innahouse - Inna -Bob\\n\\n[[A]]", "A", "CHANGE"),
            Passage("A", "Inna: (Scared) Hello (there), Bob\\n\\n[[Go on|B]]", "Go on|B"),
            Passage("B", "Lily:(Shy)Fine.\\n[[C]]\\n[[Inna|D]]", "C,Inna|D", "CHANGEROOM"),
            Passage("C", "Bob: (Sleepy) Zzz\\n\\n[[D]]", "D", "thinking", "knocking"),
            Passage("D", "(Happy) No speaker, Inna\\n\\n[[C]]\\n[[E]]\\n[[end]]", "C,E,end", "CHANGECHARSCLOTHESBALL"),
            Passage("E", "Tommy: (Surprised) Wow\\n\\n[[end]]", "end", "DEFAULTCLOTHES", "INCOMING", "OUTGOING"),
            Passage("F", "Tommy: Plan B) now (Sad)\\n\\n[[end]]", "end"),
            Passage("G", "Bob: (sigh Fine\\n\\n[[end]]", "end"),
            Passage("end", "Narrator: The end (for now)", ""));
        // French imports replace character names with this name set, both as speaker names and
        // inside the text.
        Object.FindObjectOfType<RefScript>().frenchNames = new NameSet { Inna = "Ines", Lily = "Lila", Tommy = "Tom", Bob = "Robert", Teacher = "Prof" };
        parser.ImportChapter1();
        Host.Frame();

        GameObject chapter = GameObject.Find("frChapter1");
        Assert.Equal("START", chapter.GetComponent<ChapterScript>().firstPassage.name);
        PassagScript start = P("frChapter1", "START");
        Assert.True(start.isChangeScene);
        // START's header line is split on dashes into scene items, upper-cased after the name
        // swap. Its CHANGE tag marks the passage as a scene change.
        Assert.Equal(new[] { "IHOUSE", "INES", "ROBERT" }, start.itemsToActivate);

        PassagScript a = P("frChapter1", "A");
        // The leading parenthesis is read as the mood and mapped to an emotion, here Scared to
        // ANGRY. Later parentheses stay in the text, and Bob becomes Robert.
        Assert.Equal(("Ines", "ANGRY", "Hello (there), Robert"), (a.charName, a.emotion, a.text));
        Assert.Equal(new[] { "B" }, a.links);
        Assert.Same(Find("frChapter1/B"), a.linkRefs[0]);
        // With one link there is no options holder. The passage moves on by tap, and linkRefs
        // holds the target object.
        Assert.True(a.optionsHolder == null && a.options[0] == null);
        // The content display starts empty; it is filled when the line is typed.
        Assert.Equal(("Ines", ""), (a.charNameDisplay.text, a.contentDisplay.text));

        PassagScript b = P("frChapter1", "B");
        Assert.Equal(("Lila", "SAD", "Fine."), (b.charName, b.emotion, b.text));
        Assert.True(b.isChangeRoom);
        // Two or more links build one option per link, labelled with the target after the bar.
        // Unused option slots stay null.
        Assert.Equal(new[] { "C", "D" }, b.options.Take(2).Select(o => o.text));
        Assert.True(b.options[2] == null);
        Assert.Equal(2, b.optionsHolder.transform.childCount);

        PassagScript c = P("frChapter1", "C");
        // The thinking tag overrides the Sleepy mood.
        Assert.Equal("THINKING", c.emotion);
        PassagScript d = P("frChapter1", "D");
        // A passage with no speaker keeps charName empty. The clothes-ball tag sets
        // isChangeCharsDefaultClothes to 1, while DEFAULTCLOTHES on E sets it to -1.
        Assert.Equal(("", "HAPPY", "No speaker, Ines", 1), (d.charName, d.emotion, d.text, d.isChangeCharsDefaultClothes));
        Assert.Equal(new[] { "C", "E", "end" }, d.options.Select(o => o.text));
        PassagScript e = P("frChapter1", "E");
        Assert.Equal(("SURPRISED", -1), (e.emotion, e.isChangeCharsDefaultClothes));

        // A ")" before the mood, or a "(" that no ")" closes, keeps the text and links.
        PassagScript f = P("frChapter1", "F");
        Assert.Equal(("SAD", "Plan B) now"), (f.emotion, f.text));
        PassagScript g = P("frChapter1", "G");
        Assert.Equal(("NORMAL", "(sigh Fine", "end"), (g.emotion, g.text, g.links[0]));

        PassagScript end = P("frChapter1", "end");
        // A line with no mood keeps an empty emotion and its parentheses. A passage without links
        // gets no linkRefs.
        Assert.Equal(("Narrator", "", "The end (for now)"), (end.charName, end.emotion, end.text));
        Assert.Empty(end.linkRefs);
    }

    [Fact]
    public void ArabicChaptersKeepTheirNamesAndAreShaped()
    {
        JsonParserScript parser = ImportScene("ar",
            Passage("Start", "Inna: (Happy) مرحبا Lily\\n\\n[[end]]", "end"),
            Passage("end", "Narrator: لا", ""));
        parser.ImportChapter1();
        Host.Frame();
        PassagScript start = P("arChapter1", "Start");
        // Arabic chapters keep the English character names and still read the mood.
        Assert.Equal(("Inna", "HAPPY"), (start.charName, start.emotion));
        // The Arabic words are stored shaped, so the expected string differs from the passage
        // text; the Latin name comes first.
        Assert.Equal("Lily \uFE8E\uFE92\uFEA3\uFEAE\uFEE3", start.text);
        Assert.Equal("\uFEFB", P("arChapter1", "end").text);
        Assert.True(JsonParserScript.isArabic);
    }
}
