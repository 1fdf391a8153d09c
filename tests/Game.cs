using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.RegularExpressions;
using DeadShell;

namespace Tests
{
    /// <summary>
    /// One player's save and runs of the start (example/) on it, each in its own process, with a script of
    /// commands; a run returns what the program printed.
    /// </summary>
    public sealed class Game
    {
        private readonly string prefsFile = Path.Combine(Path.GetTempPath(), "deadshell-" + Guid.NewGuid() + ".json");
        private Dictionary<string, Dictionary<string, JsonElement>> prefs = new Dictionary<string, Dictionary<string, JsonElement>>
        {
            { "Ints", new Dictionary<string, JsonElement>() },
            { "Floats", new Dictionary<string, JsonElement>() },
            { "Strings", new Dictionary<string, JsonElement>() },
        };

        public string Output { get; private set; }

        /// <summary>A player whose first raid is behind him: boots to the main menu.</summary>
        public static Game Returning()
        {
            return new Game().Set("Tutorial1.passed", 1);
        }

        /// <summary>A returning player who has already taken today's daily reward.</summary>
        public static Game RewardTakenToday()
        {
            return Returning().Set("DailyRewards.data2", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        /// <summary>A returning player who took today's daily reward, with a raid rolled to the sector and monsters.</summary>
        public static Game RaidRolled(int sector, string monsters)
        {
            return RewardTakenToday().Set("RaidMenu.data1", sector).Set("RaidMenu.data2", monsters);
        }

        /// <summary>From the main menu: the first mercenary's raid menu, then the commands.</summary>
        public static string[] RaidMenu(params string[] then)
        {
            return new[] { "tap mercIcons1/button", "tap raidButton", "wait 0.5" }.Concat(then).ToArray();
        }

        public Game Set(string key, int value)
        {
            prefs["Ints"][key] = JsonSerializer.SerializeToElement(value);
            return this;
        }

        public Game Set(string key, string value)
        {
            prefs["Strings"][key] = JsonSerializer.SerializeToElement(value);
            return this;
        }

        /// <summary>A value saved as the owner class saves it: B64X with the owner's password.</summary>
        public Game SetEncrypted<TOwner>(string key, string value)
        {
            return Set(key, B64X.Encrypt(value, Password<TOwner>()));
        }

        public int GetInt(string key, int missing = 0)
        {
            return prefs["Ints"].TryGetValue(key, out JsonElement v) ? v.GetInt32() : missing;
        }

        public string GetString(string key)
        {
            return prefs["Strings"].TryGetValue(key, out JsonElement v) ? v.GetString() : null;
        }

        public string GetDecrypted<TOwner>(string key)
        {
            string value = GetString(key);
            return value == null ? null : B64X.Decrypt(value, Password<TOwner>());
        }

        /// <summary>Boots (waiting for the main menu or the first raid), runs the commands, and ends the run.</summary>
        public string Run(params string[] commands)
        {
            File.WriteAllText(prefsFile, JsonSerializer.Serialize(prefs));
            string dir = Path.GetDirectoryName(typeof(Game).Assembly.Location);
            var start = new ProcessStartInfo("dotnet", Path.Combine(dir, "Example.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = dir,
            };
            start.Environment["PLAYERPREFS_FILE"] = prefsFile;
            start.Environment["RANDOM_SEED"] = "1";
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.WriteLine("wait 5");
                foreach (string command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Close();
                Output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
            }
            prefs = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(prefsFile));
            return Output;
        }

        /// <summary>The last `show` printed in the run.</summary>
        public string Screen
        {
            get
            {
                int at = Output.LastIndexOf("> show", StringComparison.Ordinal);
                return at < 0 ? "" : Output.Substring(at);
            }
        }

        /// <summary>What the n-th `show` of the run printed, up to the next command.</summary>
        public string Shown(int n)
        {
            string block = Output.Split("> show")[n + 1];
            int end = block.IndexOf("\n> ", StringComparison.Ordinal);
            return end < 0 ? block : block.Substring(0, end);
        }

        /// <summary>The text a Text object named `name` showed on the screen (the last `show` when none is given), or null.</summary>
        public string Text(string name, string screen = null)
        {
            Match m = Regex.Match(screen ?? Screen, "^ *" + Regex.Escape(name) + " \"([^\"]*)\"", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value : null;
        }

        public bool Shows(string name)
        {
            return Regex.IsMatch(Screen, "^ *" + Regex.Escape(name) + "( |$)", RegexOptions.Multiline);
        }

        private static string Password<TOwner>()
        {
            return (string)typeof(TOwner).GetField("EncriptionPassword", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }
    }
}
