// Plays the game as a user does: typed lines through the host's scene and frame loop, read back
// off the screen and what the scene builder hands back.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    public Game m_game;
    public string m_screen;

    public Play(bool gizmos = false)
    {
        m_game = new Game(gizmos);
    }

    // A new game whose first blob has the given health.
    public static Play withBlob(int health)
    {
        Play p = new Play().line("2");
        for (int i = 0; i < 60 && p.blobHealth != health; i++)
        {
            p = new Play().line("2");
        }
        return p;
    }

    public Play line(string line)
    {
        m_screen = m_game.play(line);
        return this;
    }

    // The screen's lines that start with a word, split into words.
    public List<string[]> seen(string word)
    {
        return m_screen.Split('\n').Select(l => l.Split(' ')).Where(w => w[0] == word).ToList();
    }

    public static float number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    public bool sounded(string clip, string volume = null)
    {
        return seen("sound").Any(w => w[1] == clip && (volume == null || w[3] == volume));
    }

    public string anim => seen("tom_visual")[0][12];
    public int health => seen("health").Count;
    public Transform tomRoot => m_game.m_scene.m_tom.transform.parent;
    public Blob blob => m_game.m_scene.m_spawner.getBlobs()[0];
    public Transform blobRoot => blob.transform.parent;
    // A blob's health is read off its size: 0.75, 1.25 or 2.0.
    public int blobHealth => blob.transform.localScale.x < 1.0f ? 1 : (blob.transform.localScale.x < 1.5f ? 2 : 3);
    public bool blobDead => seen("particles").Count > 0;

    public Play put(Transform root, float x, float y)
    {
        root.position = new Vector3(x, y);
        return this;
    }
}
