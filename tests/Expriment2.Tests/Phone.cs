using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Expriment2.Tests
{
    /// <summary>
    /// The stand-in device with a data folder of its own: each Run launches the app as Android's
    /// launcher does, types the lines, then quits, and gives the screens it printed.
    /// </summary>
    sealed class Phone : IDisposable
    {
        public readonly string DataFolder = Directory.CreateTempSubdirectory("expriment2-").FullName;
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

        public string[] Run(params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Launcher.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.Environment["XDG_DATA_HOME"] = DataFolder;
            foreach (var setting in Settings)
            {
                start.Environment[setting.Key] = setting.Value;
            }
            using (var process = Process.Start(start))
            {
                var errors = process.StandardError.ReadToEndAsync();
                foreach (var line in lines.Append("quit"))
                {
                    process.StandardInput.WriteLine(line);
                }
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, errors.Result);
                return output.Split("----\n", StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Writes a WAV file of silence, 8 kHz mono 8-bit, and gives its path.
        /// </summary>
        public string Wav(int seconds)
        {
            var path = Path.Combine(DataFolder, "tone.wav");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                var samples = 8000 * seconds;
                writer.Write("RIFF".ToCharArray());
                writer.Write(36 + samples);
                writer.Write("WAVEfmt ".ToCharArray());
                foreach (var value in new[] { 16, 0x10001, 8000, 8000, 0x80001 })
                {
                    writer.Write(value);
                }
                writer.Write("data".ToCharArray());
                writer.Write(samples);
                writer.Write(Enumerable.Repeat((byte)0x80, samples).ToArray());
            }
            return path;
        }

        /// <summary>
        /// The player's line on a screen: file, state, position and duration in seconds, speed,
        /// pitch, surface width and height.
        /// </summary>
        public static (string File, string State, double Position, double Duration, string Speed, string Pitch, string Surface) Player(string screen)
        {
            var match = Regex.Match(screen, @"player: (\S+) (playing|paused) (\d\d):(\d\d\.\d) / (\d\d):(\d\d\.\d) speed (\S+) pitch (\S+) surface (\S+)");
            Assert.True(match.Success, screen);
            double Seconds(int group) => int.Parse(match.Groups[group].Value) * 60 + double.Parse(match.Groups[group + 1].Value);
            return (match.Groups[1].Value, match.Groups[2].Value, Seconds(3), Seconds(5), match.Groups[7].Value, match.Groups[8].Value, match.Groups[9].Value);
        }

        public void Dispose()
        {
            Directory.Delete(DataFolder, true);
        }
    }
}
