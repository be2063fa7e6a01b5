// The frame loop of the start: it holds the typed buttons, keys and axes for the frames a line
// asks for, carries out the application's requests at the end of each frame, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

public class Game
{
    public Scene m_scene;
    public bool m_quit;
    private bool m_gizmos;
    private int m_frames;

    public Game(bool gizmos)
    {
        m_gizmos = gizmos;
        Application.m_quitRequested = false;
        Input.hold(new string[0], new Dictionary<string, float>());
        start();
    }

    // Throws the scene away and builds it afresh.
    private void start()
    {
        Engine.m_objects.Clear();
        Application.m_loadRequested = false;
        m_scene = Scene.build();
    }

    /// <summary>
    /// A line "N [names...] [axis=V]" holds those buttons and keys and that axis value for N
    /// frames; the screen after them is returned.
    /// </summary>
    public string play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        List<string> held = words.Skip(1).Where(w => !w.Contains('=')).ToList();
        Dictionary<string, float> axes = words.Skip(1).Where(w => w.Contains('='))
            .ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture));
        for (int i = int.Parse(words[0]); i > 0 && !m_quit; i--)
        {
            Input.hold(held, axes);
            Engine.frame();
            m_frames++;
            m_quit = Application.m_quitRequested;
            if (Application.m_loadRequested)
            {
                start();
            }
        }
        return screen();
    }

    // The time, each thing that can be seen, the sounds since the last screen and the gizmos.
    private string screen()
    {
        StringBuilder text = new StringBuilder(Invariant($"time {m_frames * Time.deltaTime:F2}\n"));
        foreach (GameObject o in Engine.m_objects.Where(o => o.activeInHierarchy))
        {
            Renderer renderer = o.GetComponent<Renderer>();
            Vector3 p = o.transform.position;
            if (renderer != null && renderer.enabled)
            {
                Vector3 s = o.transform.lossyScale;
                Color c = renderer.material.color;
                Animator animator = o.GetComponent<Animator>();
                string state = animator == null ? "" : " anim " + animator.state;
                text.Append(Invariant($"{o.name} at {p.x:F2} {p.y:F2} scale {s.x:F2} {s.y:F2} colour {c.r:F2} {c.g:F2} {c.b:F2}{state}\n"));
            }
            if (o.GetComponent<Text>()?.enabled == true)
            {
                text.Append(Invariant($"{o.name} at {p.x:F2} {p.y:F2} text\n"));
            }
        }
        Engine.m_sounds.ForEach(sound => text.Append(Invariant($"sound {sound.clip.name} volume {sound.volume:F2}\n")));
        Engine.m_sounds.Clear();
        if (m_gizmos)
        {
            Engine.drawGizmos();
            Engine.m_boxes.ForEach(box => text.Append(Invariant(
                $"box at {box.center.x:F2} {box.center.y:F2} size {box.size.x:F2} {box.size.y:F2} colour {box.color.r:F2} {box.color.g:F2} {box.color.b:F2}\n")));
            Engine.m_boxes.Clear();
        }
        return text.ToString();
    }
}
