// The start: does the engine's part of the first scene and runs the stand-in engine's frame loop.
// Options: --frames N, --input FILE, --data DIR, --assets DIR.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using InControl;
using TwitchChat;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class Program
{
    private struct InputEvent
    {
        public int m_frame;
        public string m_device;
        public string m_name;
        public float m_value;
        public string m_text;
    }

    private const string k_chatPortSetting = "TwitchChatPort";
    private const double k_chatJoinTimeout = 5.0;

    private static ChatServer s_chatServer;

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
        if (inputEvents.Exists(a_event => a_event.m_device == "chat"))
        {
            // The viewers of the script speak on a loopback chat server; the chat port setting points the game at it.
            s_chatServer = ChatServer.Start();
            PlayerPrefs.SetInt(k_chatPortSetting, s_chatServer.Port);
        }
        try
        {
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
        finally
        {
            if (s_chatServer != null)
            {
                s_chatServer.Dispose();
                s_chatServer = null;
            }
        }
    }

    /// <summary>
    /// One line a press: "FRAME key NAME 1|0" (a KeyCode, also fed to the controller library's keyboard when it
    /// names a Key), "FRAME pad CONTROL VALUE" (an InputControlType of the one controller), "FRAME chat VIEWER TEXT" (a
    /// viewer's chat message, the rest of the line), "FRAME click TEXT" (a click on the immediate-mode GUI control that
    /// shows TEXT), "FRAME slide LABEL VALUE" (the immediate-mode GUI slider drawn after the label LABEL dragged to VALUE)
    /// or "FRAME type TEXT" (typed text). '#' starts a comment.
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
            bool chat = parts[1] == "chat";
            bool text = parts[1] == "click" || parts[1] == "type";
            events.Add(new InputEvent
            {
                m_frame = int.Parse(parts[0], CultureInfo.InvariantCulture),
                m_device = parts[1],
                m_name = text ? null : parts[2],
                m_value = !chat && !text && parts.Length > 3 ? float.Parse(parts[3], CultureInfo.InvariantCulture) : 1f,
                m_text = chat ? string.Join(" ", parts, 3, parts.Length - 3) : text ? string.Join(" ", parts, 2, parts.Length - 2) : null,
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
        else if (a_event.m_device == "chat")
        {
            // A message reaches only a channel that the game has joined; the first waits for the game to join one.
            var wait = Stopwatch.StartNew();
            while (s_chatServer.Channels.Count == 0 && wait.Elapsed.TotalSeconds < k_chatJoinTimeout)
            {
                System.Threading.Thread.Sleep(10);
            }
            s_chatServer.Say(a_event.m_name, a_event.m_text);
        }
        else if (a_event.m_device == "click")
        {
            GUIInput.Click(a_event.m_text);
        }
        else if (a_event.m_device == "slide")
        {
            GUIInput.Slide(a_event.m_name, a_event.m_value);
        }
        else if (a_event.m_device == "type")
        {
            UnityEngine.Input.Type(a_event.m_text);
        }
        else
        {
            throw new FormatException("unknown input device: " + a_event.m_device);
        }
    }
}
