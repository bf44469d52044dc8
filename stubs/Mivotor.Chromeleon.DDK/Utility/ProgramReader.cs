// Stand-in for the host system's program and sequence files: reads the plain text forms the instrument controller stand-in runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mivotor.Chromeleon.DDK.Implementation;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.Utility
{
    /// <summary>
    /// Program lines: "time Device.Property = value", "time Device.Command [Name=value ...]", "time Broadcast Name", "time End",
    /// "Blob key file". Sequence lines: "number position volume type program" ('+' before the number: added while running),
    /// "Emergency program", "PowerFailure program". Times in minutes; ';' starts a comment.
    /// </summary>
    public static partial class ProgramReader
    {
        public static HostProgram ReadProgramFile(HostDDK ddk, string path)
        {
            return ReadProgram(ddk, Path.GetFileNameWithoutExtension(path), File.ReadAllText(path), Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        public static HostProgram ReadProgram(HostDDK ddk, string name, string text, string baseDirectory)
        {
            HostProgram program = new HostProgram(name);
            int number = 0;
            foreach (string raw in text.Split('\n'))
            {
                number++;
                string line = StripComment(raw);
                if (line.Length == 0) continue;
                try
                {
                    ReadProgramLine(ddk, program, line, baseDirectory);
                }
                catch (FormatException ex)
                {
                    throw new FormatException(string.Format("{0}, line {1}: {2}", name, number, ex.Message));
                }
            }
            return program;
        }

        private static void ReadProgramLine(HostDDK ddk, HostProgram program, string line, string baseDirectory)
        {
            List<string> words = SplitWords(line);
            if (string.Equals(words[0], "Blob", StringComparison.OrdinalIgnoreCase))
            {
                if (words.Count != 3) throw new FormatException("Blob needs a key and a file");
                program.Blobs.Add(new BlobFE(words[1], File.ReadAllBytes(Path.Combine(baseDirectory, words[2]))));
                return;
            }
            double minutes;
            if (!double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out minutes) || minutes < 0)
                throw new FormatException("a step starts with its time in minutes");
            RetentionTime time = RetentionTime.FromMinutes(minutes);
            if (words.Count < 2) throw new FormatException("the step is missing");

            if (string.Equals(words[1], "End", StringComparison.OrdinalIgnoreCase)) { program.End = time; return; }
            if (string.Equals(words[1], "Broadcast", StringComparison.OrdinalIgnoreCase))
            {
                Broadcast b;
                if (words.Count != 3 || !Enum.TryParse(words[2], true, out b)) throw new FormatException("unknown broadcast");
                program.Steps.Add(new HostBroadcastStep(time, b));
                return;
            }

            if (ddk.FindSymbol(words[1]) is HostCommand command)
            {
                Dictionary<IParameter, IParameterValue> values;
                string error;
                if (!InstrumentController.TryReadArguments(command, ReadArguments(words.Skip(2)), out values, out error)) throw new FormatException(error);
                program.Steps.Add(new HostCommandStep(time, command, values));
                return;
            }
            HostProperty property = ddk.FindProperty(words[1]);
            if (property == null) throw new FormatException("no property or command " + words[1]);
            if (words.Count != 4 || words[2] != "=") throw new FormatException("a property step reads: time Device.Property = value");
            object value; string message;
            if (!property.Type.TryParse(words[3], out value, out message)) throw new FormatException(property.Path + ": " + message);
            program.Steps.Add(new HostPropertyStep(time, property, value));
        }

        public static HostSequenceFile ReadSequenceFile(HostDDK ddk, string path)
        {
            string baseDirectory = Path.GetDirectoryName(Path.GetFullPath(path));
            Dictionary<string, HostProgram> programs = new Dictionary<string, HostProgram>(StringComparer.OrdinalIgnoreCase);
            Func<string, HostProgram> program = p => programs.TryGetValue(p, out HostProgram hp) ? hp : (programs[p] = ReadProgramFile(ddk, Path.Combine(baseDirectory, p)));
            HostSequenceFile file = new HostSequenceFile();
            int number = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                number++;
                string line = StripComment(raw);
                if (line.Length == 0) continue;
                List<string> w = SplitWords(line);
                if (w.Count == 2 && string.Equals(w[0], "Emergency", StringComparison.OrdinalIgnoreCase)) { file.Emergency = program(w[1]); continue; }
                if (w.Count == 2 && string.Equals(w[0], "PowerFailure", StringComparison.OrdinalIgnoreCase)) { file.PowerFailure = program(w[1]); continue; }
                int sampleNumber; double volume; SampleType type;
                bool added = w[0].StartsWith("+");
                if (w.Count != 5 || !int.TryParse(w[0].TrimStart('+'), out sampleNumber)
                    || !double.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out volume) || !Enum.TryParse(w[3], true, out type))
                    throw new FormatException(string.Format("{0}, line {1}: a row reads: number position volume type program", path, number));
                HostSample sample = new HostSample(sampleNumber, w[1], volume, type, program(w[4]));
                (added ? file.Added : file.Samples).Add(sample);
            }
            return file;
        }

        /// <summary>Name=value words.</summary>
        public static IEnumerable<KeyValuePair<string, string>> ReadArguments(IEnumerable<string> words)
        {
            foreach (string word in words)
            {
                int eq = word.IndexOf('=');
                if (eq <= 0) throw new FormatException("a parameter reads Name=value: " + word);
                yield return new KeyValuePair<string, string>(word.Substring(0, eq), Unquote(word.Substring(eq + 1)));
            }
        }

        /// <summary>Words split at blanks; "quoted text" stays one word (without its quotes when whole).</summary>
        public static List<string> SplitWords(string line)
        {
            return Regex.Matches(line, "(?:\"[^\"]*\"|[^\\s\"])+").Cast<Match>().Select(m => Unquote(m.Value)).ToList();
        }

        private static string Unquote(string word)
        {
            return word.Length >= 2 && word[0] == '"' && word[word.Length - 1] == '"' ? word.Substring(1, word.Length - 2) : word;
        }

        private static string StripComment(string line)
        {
            int semicolon = line.IndexOf(';');
            return (semicolon >= 0 ? line.Substring(0, semicolon) : line).Trim();
        }
    }
}
