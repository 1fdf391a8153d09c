// The start: the engine's part of the game. Registers the two scenes the code loads, boots the first,
// then runs the frame loop and the typed commands read from standard input.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using EngineStandIn;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main()
        {
            // Invariant culture keeps number parsing and output the same on every machine.
            // DefaultThreadCurrentCulture covers threads started later, such as the reader, and
            // CurrentCulture covers the main thread, which already exists.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Scenes.Register();
            Host.LoadScene(Scenes.Boot);

            // Console.ReadLine blocks, so a separate thread reads standard input and queues each
            // line. CompleteAdding at end of input lets the loop finish once the queue is drained.
            var commands = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    commands.Add(line);
                commands.CompleteAdding();
            });
            // A background thread does not keep the process alive while it waits in ReadLine after
            // the loop ends.
            reader.IsBackground = true;
            reader.Start();

            while (!Host.QuitRequested && !commands.IsCompleted)
            {
                // A frame runs only when no command is waiting, so lines that arrive together all
                // run before the next frame.
                if (commands.TryTake(out string command))
                    Run(command.Trim());
                else
                    Host.Frame();
            }
            PlayerPrefs.Save();
            return 0;
        }

        private static void Run(string command)
        {
            if (command.Length == 0 || command.StartsWith("#"))
                return;
            Console.WriteLine("> " + command);
            // Empty entries are dropped, so "tap  x" with two spaces still gives two words.
            // words[0] always exists because the command is trimmed and non-empty.
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A missing word (IndexOutOfRange), an unparsable number (Format) or an unknown key
            // name (Argument) is reported and the loop goes on; other exception types escape Run.
            try
            {
                switch (words[0])
                {
                    case "show": Console.Write(Host.Show()); break;
                    case "tap": Host.Tap(Host.Find(words[1])); break;
                    case "hold": Host.Hold(Host.Find(words[1]), Number(words[2])); break;
                    case "drag": Host.Drag(Host.Find(words[1]), Number(words[2]), Number(words[3])); break;
                    case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                    case "wait": Host.Wait(Number(words[1])); break;
                    case "pause": Host.Pause(); break;
                    case "resume": Host.Resume(); break;
                    case "quit": Application.Quit(); break;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidOperationException)
            {
                Console.WriteLine("command failed: " + e.Message);
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
