// Stand-in for the race data feed server: reads the plain text race script (see race.txt) and
// writes its lines as racecast records (the layout RaceView's RacecastRecord.cs describes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace RacecastFeed
{
    /// <summary>
    /// The lines of a race script, in time order. A line is "&lt;time s&gt; &lt;kind&gt; &lt;race
    /// fields&gt; | &lt;car fields&gt; | ..."; '#' starts a comment line.
    /// </summary>
    public sealed class RaceScript
    {
        public sealed class Line
        {
            public double Time;
            public string Kind;
            public string[] Head;
            public List<string[]> Cars = new List<string[]>();
        }

        public readonly List<Line> Lines = new List<Line>();

        public static RaceScript Load(string path)
        {
            return Parse(File.ReadAllLines(path));
        }

        public static RaceScript Parse(IEnumerable<string> text)
        {
            var script = new RaceScript();
            foreach (string raw in text)
            {
                string text1 = raw.Trim();
                if (text1.Length == 0 || text1.StartsWith("#"))
                {
                    continue;
                }
                string[] groups = text1.Split('|');
                string[] head = Words(groups[0]);
                var line = new Line { Time = Num(head[0]), Kind = head[1], Head = head[2..] };
                for (int i = 1; i < groups.Length; i++)
                {
                    line.Cars.Add(Words(groups[i]));
                }
                script.Lines.Add(line);
            }
            script.Lines.Sort((a, b) => a.Time.CompareTo(b.Time));
            return script;
        }

        /// <summary>
        /// Time of the last line: one pass of the script.
        /// </summary>
        public double Duration
        {
            get { return Lines.Count == 0 ? 0 : Lines[Lines.Count - 1].Time; }
        }

        /// <summary>
        /// The record of a line, vitcSeconds being the race clock it is sent at.
        /// </summary>
        public static byte[] ToRecord(Line line, double vitcSeconds)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);   // little-endian
            switch (line.Kind)
            {
                case "status":
                    w.Write((byte)1);
                    w.Write(vitcSeconds * 1000.0);
                    w.Write(Int(line.Head[0]));    // lap
                    w.Write(Int(line.Head[1]));    // flag
                    w.Write(Int(line.Head[2]));    // cautions
                    w.Write(Int(line.Head[3]));    // lastFlagChangeLap
                    w.Write((float)Num(line.Head[4]));  // skyDarkness
                    w.Write(line.Cars.Count);
                    foreach (string[] c in line.Cars)
                    {
                        w.Write(Int(c[0]));        // carID
                        w.Write(Int(c[1]));        // status
                        w.Write(Int(c[2]));        // tolType
                        w.Write(Num(c[3]) * 1000.0);  // tol: ms, or laps x 1000
                        w.Write(Int(c[4]));        // evt
                        w.Write(Num(c[5]));        // mph
                        w.Write(Int(c[6]));        // throttle
                        w.Write(Int(c[7]));        // brake
                        w.Write(Int(c[8]));        // rpm
                        w.Write(Int(c[9]));        // fuel
                        w.Write((float)Num(c[10]));  // lapFraction
                        w.Write((float)Num(c[11]));  // steerAngle
                    }
                    break;
                case "position":
                    w.Write((byte)2);
                    w.Write(vitcSeconds * 1000.0);
                    w.Write(line.Cars.Count);
                    foreach (string[] c in line.Cars)
                    {
                        w.Write(Int(c[0]));
                        for (int i = 1; i <= 6; i++)
                        {
                            w.Write(Num(c[i]));    // x, y, z, xRadians, yRadians, hRadians
                        }
                    }
                    break;
                case "stats":
                    w.Write((byte)3);
                    w.Write(line.Cars.Count);
                    foreach (string[] c in line.Cars)
                    {
                        w.Write(Int(c[0]));
                        w.Write(Num(c[1]));        // topSpeed
                        w.Write(Num(c[2]));        // averageSpeed
                    }
                    break;
                case "lap":
                    w.Write((byte)4);
                    w.Write(line.Cars.Count);
                    foreach (string[] c in line.Cars)
                    {
                        w.Write(Int(c[0]));
                        w.Write(Num(c[1]));        // lastLapTime
                    }
                    break;
                case "cup":
                    w.Write((byte)5);
                    w.Write(line.Cars.Count);
                    foreach (string[] c in line.Cars)
                    {
                        w.Write(Int(c[0]));
                        w.Write(Int(c[1]));        // points
                    }
                    break;
                default:
                    throw new FormatException("Unknown record kind in race script: " + line.Kind);
            }
            w.Flush();
            return stream.ToArray();
        }

        private static string[] Words(string s)
        {
            return s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        private static double Num(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }

        private static int Int(string s)
        {
            return int.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
