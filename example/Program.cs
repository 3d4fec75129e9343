// The start: does the engine host's part for the live race view. Loads the settings, builds the
// scene's objects (AppServices with the race connection, leaderboard rows), runs frames in real
// time against the running feed stand-in and prints what the rows show once a second.
// Usage: dotnet run --project example -- [seconds, default 30]
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using BelleBex.Config;
using bellebex.app;
using bellebex.raceview;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30f;

// Only load errors are reported, since no progress handler is passed. The loader is a coroutine
// that this loop drains on the spot: each MoveNext runs it to its next yield, so Feed below reads
// settings that are already merged.
var loading = RVConfig.Instance.Load(null, (step, total, file, error, msg) => Console.WriteLine("settings: " + file + " " + error + " " + msg));
while (loading.MoveNext()) { }
Console.WriteLine("feed " + RVConfig.Instance.Feed + ", running " + seconds + " s");

// The connection is taken from an AppServices component on a fresh object. That object is
// destroyed after the loop.
var connection = new GameObject("AppServices").AddComponent<AppServices>().Get<RaceDataConnectionState>(true);
var board = new GameObject("Leaderboard");
var rows = new LeaderboardRow[4];
for (int i = 0; i < rows.Length; i++)
{
    // Each row is built with all its parts, then given its position from its index. Initialize
    // runs after the position is set.
    rows[i] = MakeRow(board.transform, i);
    rows[i].SetPosition(i);
    rows[i].Initialize();
}

var clock = Stopwatch.StartNew();
double last = 0, nextPrint = 1;
string feedMessage = RaceFeedConnectionStatus.Message;
while (clock.Elapsed.TotalSeconds < seconds)
{
    // The pause is about 60 frames a second. The frame time comes from the stopwatch, so a late
    // wake-up shows up in the frame time: if a sleep overruns to 20 ms, RunFrame gets 0.02.
    Thread.Sleep(16);
    double now = clock.Elapsed.TotalSeconds;
    EngineHost.RunFrame((float)(now - last));
    last = now;

    var race = connection.race;
    foreach (var row in rows)
    {
        // A row whose rank has no driver, or that arrives before any race status, keeps what it
        // showed last.
        var driver = race.CarIDToDriver(race.GetCarIDByRank(row.Rank));
        if (driver != null && race.NonInterpolatedRaceStatus != null)
        {
            row.SetData(driver, race, race.NonInterpolatedRaceStatus);
        }
    }
    // Feed status is printed only when its message differs from the last one printed.
    if (RaceFeedConnectionStatus.Message != feedMessage)
    {
        feedMessage = RaceFeedConnectionStatus.Message;
        Console.WriteLine("feed: " + RaceFeedConnectionStatus.Current + " " + feedMessage);
    }
    if (now >= nextPrint)
    {
        // Adding one to nextPrint, instead of setting it to now + 1, keeps the prints on whole
        // seconds. After a stall the prints catch up frame by frame: at now = 3.4 with nextPrint =
        // 2, this frame prints and so does the next.
        nextPrint += 1;
        Console.WriteLine("--- " + (int)now + " s, vitc " + race.Vitc.ToString("0.0", CultureInfo.InvariantCulture));
        foreach (var row in rows)
        {
            // The rank is right-aligned in 3 columns and the name is left-aligned in 10.
            Console.WriteLine(string.Format("{0,3} {1,-10} gap {2,-8} mph {3,-9} lap {4}",
                row.rank.text, row.driverName.text, Shown(row, row.tol), Shown(row, row.mph), row.lapNumber.text));
        }
    }
}
UnityEngine.Object.Destroy(connection.gameObject);
// Unity's Object.Destroy takes effect at the end of a frame, so one more frame is run to carry it
// out.
EngineHost.RunFrame();

// The rows write fractions as rich text (whole part, then the fraction in a superscript).
static string Shown(LeaderboardRow row, TextMeshProUGUI text) => text.text.Replace(row.numberFractionJoiner + " ", ".");

static LeaderboardRow MakeRow(Transform parent, int index)
{
    var go = new GameObject("Row" + index, typeof(RectTransform));
    go.transform.SetParent(parent);
    var row = go.AddComponent<LeaderboardRow>();
    // Each part is its own child object under the row, with a RectTransform and one component T.
    T Part<T>(string name) where T : Component
    {
        var part = new GameObject(name, typeof(RectTransform));
        part.transform.SetParent(go.transform);
        return part.AddComponent<T>();
    }
    row.backgroundColors = new Color[0];
    row.rank = Part<TextMeshProUGUI>("Rank");
    row.driverName = Part<TextMeshProUGUI>("Name");
    row.tol = Part<TextMeshProUGUI>("Gap");
    row.mph = Part<TextMeshProUGUI>("Mph");
    row.fastestMph = Part<TextMeshProUGUI>("FastestMph");
    row.averageMph = Part<TextMeshProUGUI>("AverageMph");
    row.lapTime = Part<TextMeshProUGUI>("LapTime");
    row.startPos = Part<TextMeshProUGUI>("StartPos");
    row.positionChange = Part<TextMeshProUGUI>("PositionChange");
    row.lapNumber = Part<TextMeshProUGUI>("Lap");
    row.points = Part<TextMeshProUGUI>("Points");
    row.playoffsCell = Part<RectTransform>("Playoffs");
    row.carSide = Part<RawImage>("CarSide");
    row.badge = Part<RawImage>("Badge");
    row.make = Part<Image>("Make");
    row.chaseIcon = Part<Image>("ChaseIcon");
    return row;
}
