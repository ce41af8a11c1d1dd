// The start: does the engine's part of the first scene and runs the stand-in engine's frame loop.
// Options: --frames N, --input FILE, --data DIR, --assets DIR.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;

public static class Program
{
    private struct InputEvent
    {
        public int m_frame;
        public string m_device;
        public string m_name;
        public float m_value;
    }

    public static int Main(string[] a_args)
    {
        int frames = 600;
        string inputPath = null;
        string dataPath = null;
        string assetsPath = null;
        for (int i = 0; i + 1 < a_args.Length; i += 2)
        {
            switch (a_args[i])
            {
                case "--frames": frames = int.Parse(a_args[i + 1], CultureInfo.InvariantCulture); break;
                case "--input": inputPath = a_args[i + 1]; break;
                case "--data": dataPath = a_args[i + 1]; break;
                case "--assets": assetsPath = a_args[i + 1]; break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(a_args[i + 1], CultureInfo.InvariantCulture)); break;
                default:
                    Console.Error.WriteLine("usage: Host [--frames N] [--input FILE] [--data DIR] [--assets DIR] [--seed N]");
                    return 2;
            }
        }

        EngineLoop.Configure(dataPath, assetsPath);
        FirstScene.Create();
        Run(frames, inputPath);
        Debug.Log("Host: ran " + frames + " frames");
        return 0;
    }

    /// <summary>
    /// Runs a_frames frames of the scene FirstScene made: GameState_Start is entered once the content has loaded, and
    /// the presses of the input script (none when a_inputPath is null) are fed on their frames.
    /// </summary>
    public static void Run(int a_frames, string a_inputPath)
    {
        List<InputEvent> inputEvents = a_inputPath != null ? ReadInput(a_inputPath) : new List<InputEvent>();
        int next = 0;
        bool started = false;
        for (int frame = 0; frame < a_frames; frame++)
        {
            if (!started)
            {
                started = FirstScene.TryStart();
            }
            while (next < inputEvents.Count && inputEvents[next].m_frame <= frame)
            {
                Apply(inputEvents[next]);
                next++;
            }
            EngineLoop.Step();
        }
    }

    /// <summary>
    /// One line a press: "FRAME key NAME 1|0" (a KeyCode, also fed to the controller library's keyboard when it
    /// names a Key) or "FRAME pad CONTROL VALUE" (an InputControlType of the one controller). '#' starts a comment.
    /// </summary>
    private static List<InputEvent> ReadInput(string a_path)
    {
        var events = new List<InputEvent>();
        foreach (string rawLine in File.ReadAllLines(a_path))
        {
            string line = rawLine.Split('#')[0].Trim();
            if (line.Length == 0)
            {
                continue;
            }
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            events.Add(new InputEvent
            {
                m_frame = int.Parse(parts[0], CultureInfo.InvariantCulture),
                m_device = parts[1],
                m_name = parts[2],
                m_value = parts.Length > 3 ? float.Parse(parts[3], CultureInfo.InvariantCulture) : 1f,
            });
        }
        events.Sort((a, b) => a.m_frame.CompareTo(b.m_frame));
        return events;
    }

    private static void Apply(InputEvent a_event)
    {
        bool down = a_event.m_value != 0f;
        if (a_event.m_device == "key")
        {
            UnityEngine.Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a_event.m_name, true), down);
            Key key;
            if (Enum.TryParse(a_event.m_name, true, out key))
            {
                InputManager.SetKey(key, down);
            }
        }
        else if (a_event.m_device == "pad")
        {
            InputManager.SetControl((InputControlType)Enum.Parse(typeof(InputControlType), a_event.m_name, true), a_event.m_value);
        }
        else
        {
            throw new FormatException("unknown input device: " + a_event.m_device);
        }
    }
}
