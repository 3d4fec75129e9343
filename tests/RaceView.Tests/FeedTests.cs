/*
 * Runs a local race feed server at ten times speed, points the app's settings at it, and drives
 * DataManager frame by frame through LiveFeed.RunUntil to check what reaches DataStream
 * subscribers over tcp and ws. Other tests cover losing the feed, with its reconnect attempts,
 * status changes and alert popup. The rest cover decoding that needs no live connection: base64
 * browser messages, records cut across reads of a reused buffer, and websocket frames with
 * extended lengths. The manager is shut down in finally blocks, so a failed assertion still closes
 * the connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelleBex.Config;
using BelleBex.Data;
using BelleBex.Data.Messages;
using BelleBex.Data.Racecast;
using bellebex.app;
using bellebex.ui;
using RacecastFeed;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The live race feed and browser messages against the RacecastFeed stand-in.</summary>
public class FeedTests : IDisposable
{
    /// <summary>
    /// Null in tests that never start a server, hence the null-conditional call in Dispose.
    /// </summary>
    private LiveFeed _feed;

    public FeedTests() => EngineHost.ClearScene();

    public void Dispose()
    {
        EngineHost.ClearScene();
        _feed?.Dispose();
    }

    /// <summary>Starts the stand-in at 10x speed; a settings file of the test's, merged over the shipped one, points at it.</summary>
    private void StartFeed(string scheme, RaceScript script = null)
    {
        _feed = new LiveFeed(script, 10);
        // The ws form adds the /racecast path; tcp uses host and port only.
        string feed = scheme + "://127.0.0.1:" + _feed.Port + (scheme == "ws" ? "/racecast" : "");
        // Two reconnect attempts half a second apart keep the lost-feed test short; its messages
        // count them as 0/2 and 1/2.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, RVConfig.SETTINGS_FILE),
            "{ \"feed\": \"" + feed + "\", \"reconnectAttempts\": 2, \"reconnectInterval\": 0.5 }");
        LiveFeed.LoadSettings();
        Assert.Equal(feed, RVConfig.Instance.Feed);
    }

    [Theory]
    [InlineData("tcp")]
    [InlineData("ws")]
    public void FeedRecordsBecomeDataStreamEventsAndTheDriverListArrives(string scheme)
    {
        StartFeed(scheme);
        var stream = new DataStream();
        var statuses = new List<MsgRaceStatus>();
        var positions = new List<MsgCarPosition>();
        var records = new List<RacecastRecord>();
        MsgDriverList? drivers = null;
        stream.RaceStatus += statuses.Add;
        stream.CarPosition += positions.Add;
        stream.Racecast += r => records.Add(r.rec);
        stream.DriverList += d => drivers = d;
        // The feed comes up only after the app's first connection attempt has failed.
        _feed.Stop();
        // The status starts at DISCONNECTED, so the wait below ends only when the manager itself
        // moves it to CONNECTING.
        RaceFeedConnectionStatus.Set(RaceFeedConnectionStatus.Status.DISCONNECTED, string.Empty, 0f);
        var manager = new DataManager(stream);
        try
        {
            LiveFeed.RunUntil(() => RaceFeedConnectionStatus.Current == RaceFeedConnectionStatus.Status.CONNECTING, manager.Update);
            _feed.Start();
            // Runs until both a lap record and a car stats record have been seen; the later
            // asserts also rely on earlier statuses, positions and a cup record having arrived by
            // then.
            LiveFeed.RunUntil(() => records.OfType<LapInfoRacecastRecord>().Any() && records.OfType<CarStatsRacecastRecord>().Any(), manager.Update);

            Assert.True(manager.IsConnectionAlive());
            Assert.True(manager.IsConnectionStreaming());
            Assert.Equal(RaceFeedConnectionStatus.Status.CONNECTED, RaceFeedConnectionStatus.Current);
            // The configured drivers reach the stream on the attempt that connects.
            Assert.Equal(new[] { 2, 9, 18, 24 }, drivers.Value.drivers.Select(d => d.carID).OrderBy(id => id));

            // Second status of the script (1.00 s): car 24 leads, car 2 is 0.02 s behind.
            MsgRaceStatus status = statuses[1];
            Assert.Equal(1.0, status.vitc, 3);
            Assert.Equal(MsgRaceStatus.Flag.GREEN, status.flag);
            Assert.Equal(4, status.numberOfCars);
            Assert.Equal(24, status.carData[0].carID);
            MsgRaceStatus.CarStatus car2 = status.GetCarStatusByID(2);
            Assert.Equal(2, car2.rank);
            Assert.Equal(0.02, car2.tol, 3);
            Assert.Equal(2f, car2.steerAngle);
            // An absent car gives an entry whose isValid is false, whereas the cup record's
            // GetCarByID returns null for the same car 77.
            Assert.False(status.GetCarStatusByID(77).isValid);

            MsgCarPosition.CarPosition pos = positions[0].GetCarPositionByID(9);
            Assert.Equal(new Vector3(150f, 0f, 0f), pos.pos);
            Assert.Equal(1f, pos.norm.y, 3);
            Assert.Equal(1f, pos.heading.z, 3);

            Assert.Equal(1020, records.OfType<CupInfoRacecastRecord>().First().GetCarByID(24).points);
            Assert.Null(records.OfType<CupInfoRacecastRecord>().First().GetCarByID(77));
            Assert.Equal(12.55, records.OfType<LapInfoRacecastRecord>().First().cars.Single(c => c.carID == 18).lastLapTime, 3);
        }
        finally
        {
            manager.Shutdown();
        }
    }

    [Fact]
    public void LostFeedReconnectsThenShowsTheAlert()
    {
        StartFeed("ws");
        ModalDialogueController popups = new GameObject("Popups").AddComponent<ModalDialogueController>();
        // The alert is built from this prefab, so its labels and an empty button slot array are
        // set before the feed is lost.
        popups.PopupPrefab = EngineHost.CreatePrefab("Popup").AddComponent<ModalDialoguePopup>();
        popups.PopupPrefab.TitleLabel = new GameObject("Title").AddComponent<Text>();
        popups.PopupPrefab.BodyLabel = new GameObject("Body").AddComponent<Text>();
        popups.PopupPrefab.ButtonSlots = new UnityEngine.UI.Button[0];
        new GameObject("AppServices").AddComponent<AppServices>();
        RaceDataConnectionState connection = AppServices.Instance.Get<RaceDataConnectionState>(true);

        // Runs until the first non-interpolated status arrives; by then the app reports a
        // connection and holds the four drivers.
        LiveFeed.RunUntil(() => connection.race.NonInterpolatedRaceStatus != null);
        Assert.True(connection.IsConnected);
        Assert.Equal(4, connection.race.Drivers.Count);

        var changes = new List<string>();
        var messages = new List<string>();
        Action<RaceFeedConnectionStatus.Status, RaceFeedConnectionStatus.Status> onChange = (o, n) => changes.Add(o + ">" + n);
        RaceFeedConnectionStatus.OnChange += onChange;
        try
        {
            _feed.Stop();
            // Each frame records the status message only if it has not been seen yet, so the list
            // keeps the order of distinct messages.
            LiveFeed.RunUntil(() => RaceFeedConnectionStatus.Current == RaceFeedConnectionStatus.Status.DISCONNECTED,
                () => { if (!messages.Contains(RaceFeedConnectionStatus.Message)) messages.Add(RaceFeedConnectionStatus.Message); });
        }
        finally
        {
            RaceFeedConnectionStatus.OnChange -= onChange;
        }

        Assert.False(connection.IsConnected);
        // Losing the feed moves the status from CONNECTED to CONNECTING, and then, once the two
        // configured attempts fail, to DISCONNECTED, after which the alert below is shown.
        Assert.Equal(new[] { "CONNECTED>CONNECTING", "CONNECTING>DISCONNECTED" }, changes);
        Assert.Equal(new[] { "Connected", "Reconnecting attempt 0/2...", "Reconnecting attempt 1/2..." }, messages);
        ModalDialoguePopup alert = UnityEngine.Object.FindObjectOfType<ModalDialoguePopup>();
        Assert.Equal("Connection lost", alert.TitleLabel.text);
        Assert.Equal("The race feed could not be reached. Please try again later.", alert.BodyLabel.text);
    }

    /// <summary>Browser message: 0xABCD, int type, int size, then (race status and car position) a flash time in ms and the body of size bytes.</summary>
    private static void AddMessage(BinaryWriter w, MessageType type, Action<BinaryWriter> body)
    {
        var bodyBytes = new MemoryStream();
        body(new BinaryWriter(bodyBytes));
        // The marker is written as two single bytes so it goes out as AB then CD; BinaryWriter
        // would write a short little-endian, CD first.
        w.Write((byte)0xAB); w.Write((byte)0xCD);
        w.Write((int)type);
        // The size counts only the body; the flash time written next is outside it.
        w.Write((int)bodyBytes.Length);
        if (type == MessageType.RACE_STATUS || type == MessageType.CAR_POSITION)
        {
            w.Write(5000.0);
        }
        w.Write(bodyBytes.ToArray());
    }

    [Fact]
    public void BrowserMessagesRaiseTheirEvents()
    {
        StartFeed("tcp", RaceScript.Parse(new[] { "0 cup | 2 10" }));
        var stream = new DataStream();
        stream.DoGUITelemetry(true); // no subscriber yet
        stream.DoGUIDriverLine(true);
        MsgRaceStatus status = null;
        MsgCarPosition position = null;
        MsgDriverLines lines = null;
        stream.RaceStatus += s => status = s;
        stream.CarPosition += p => position = p;
        stream.DriverLines += l => lines = l;
        var manager = new DataManager(stream);

        var payload = new MemoryStream();
        var w = new BinaryWriter(payload);
        AddMessage(w, MessageType.RACE_STATUS, b =>
        {
            b.Write(5.0); b.Write(3); b.Write((int)MsgRaceStatus.Flag.YELLOW); b.Write(1); b.Write(2); b.Write(0.5f); b.Write(2);
            // Car 9 is written first and car 2 second; the asserts expect car 2 at rank 2 and one
            // lap off the leader, and car 9 on the lead lap.
            foreach (int car in new[] { 9, 2 })
            {
                b.Write(car); b.Write(1); b.Write(car == 2 ? 1 : 0); b.Write(car == 2 ? 1.0 : 0.0); b.Write(0);
                b.Write(180.0); b.Write(90); b.Write(0); b.Write(8800); b.Write(70); b.Write(0.25f); b.Write(1f);
            }
        });
        AddMessage(w, MessageType.CAR_POSITION, b =>
        {
            b.Write(5.0); b.Write(1); b.Write(9);
            // The first three doubles are the position 10, 20, 1, which reads back as (10, 1, 20):
            // the second and third values change places.
            foreach (double v in new[] { 10.0, 20.0, 1.0, 0.0, 0.0, 1.0, 1.0, 0.0, 0.0 })
            {
                b.Write(v);
            }
        });
        // A driver lines body is a uint count and then that many int car IDs, here 2, then 24 and
        // 9; it carries no flash time.
        AddMessage(w, MessageType.DRIVER_LINES, b => { b.Write(2u); b.Write(24); b.Write(9); });
        try
        {
            // All three messages travel in one base64 string and are told apart by their headers;
            // the test then runs Update frames until all three events have fired.
            manager.ProcessBrowserMessage(Convert.ToBase64String(payload.ToArray()));
            LiveFeed.RunUntil(() => status != null && position != null && lines != null, manager.Update);
        }
        finally
        {
            manager.Shutdown();
        }

        Assert.Equal(MsgRaceStatus.Flag.YELLOW, status.flag);
        Assert.Equal(3, status.lap);
        Assert.Equal(2, status.GetCarStatusByID(2).rank);
        Assert.Equal(1, status.GetCarStatusByID(2).LapsOffLeader);
        Assert.Equal(0, status.GetCarStatusByID(9).LapsOffLeader);
        Assert.Equal(new Vector3(10f, 1f, 20f), position.GetCarPositionByID(9).pos);
        Assert.Equal(new[] { 24, 9 }, lines.cars);
    }

    private static byte[] Framed(params string[] scriptLines)
    {
        return RaceScript.Parse(scriptLines).Lines.SelectMany(l => RacecastFeedServer.Frame(RaceScript.ToRecord(l, l.Time))).ToArray();
    }

    private static List<Message<IMessageBody>> Assemble(RacecastRecordAssembler assembler)
    {
        var messages = new List<Message<IMessageBody>>();
        // ConvertRacecast yields null for a record type it does not know, and that null is kept in
        // the list.
        assembler.AssembledRecord += (sender, bytes, length) => messages.Add(MessageFactory.ConvertRacecast(bytes, length));
        return messages;
    }

    [Fact]
    public void RecordsSplitAcrossReadsOfAReusedBufferAreAssembledWhole()
    {
        // A leading frame of unknown type 99 with three payload bytes comes before a status record
        // and a cup record.
        byte[] stream = RacecastFeedServer.Frame(new byte[] { 99, 1, 2, 3 }).Concat(Framed("1 status 2 1 0 0 0.1 | 24 1 0 0 0 200 90 0 9000 80 0.5 64 | 2 1 1 1 0 190 90 0 9000 80 0.4 64",
            "1 cup | 24 1020 | 2 998")).ToArray();
        var assembler = new RacecastRecordAssembler();
        List<Message<IMessageBody>> messages = Assemble(assembler);

        byte[] buffer = new byte[7];
        for (int offset = 0; offset < stream.Length; offset += buffer.Length)
        {
            int length = Math.Min(buffer.Length, stream.Length - offset);
            // The 7-byte buffer is refilled with 0xEE before each copy, so bytes past length are
            // stale. The assembler must therefore use only the first length bytes and keep what it
            // needs before the buffer is reused.
            Array.Fill(buffer, (byte)0xEE);
            Array.Copy(stream, offset, buffer, 0, length);
            assembler.BytesReceived(null, buffer, length);
        }

        // Three framed records go in and three messages come out, although the records straddle
        // the 7-byte reads.
        Assert.Equal(3, messages.Count);
        Assert.Null(messages[0]); // an unknown record type is skipped
        var status = (MsgRaceStatus)messages[1].Body;
        Assert.Equal(MessageType.RACE_STATUS, messages[1].Type);
        Assert.Equal(1, status.GetCarStatusByID(2).LapsOffLeader);
        Assert.Equal(998, ((CupInfoRacecastRecord)((MsgRacecast)messages[2].Body).rec).GetCarByID(2).points);
    }

    [Theory]
    [InlineData(20)]     // 16-bit extended length
    [InlineData(8200)]   // 64-bit extended length
    public void WebsocketFrameWithExtendedLengthCarriesARecord(int cars)
    {
        // Car i gets i × 3 points, e.g. with 20 cars the last is car 20 at 60, so the record's
        // size grows with the count.
        string cup = "1 cup" + string.Concat(Enumerable.Range(1, cars).Select(i => " | " + i + " " + (i * 3)));
        byte[] frame = RacecastFeedServer.WebSocketFrame(Framed(cup));
        // The second header byte is the unmasked length code: 126 means a 16-bit length follows,
        // and 127 a 64-bit one, used once the payload is too large for 16 bits.
        Assert.Equal(cars > 8000 ? 127 : 126, frame[1]);
        byte[] emptyPing = { 0x89, 0 };
        // The handshake response and an empty ping come before the data frame, and neither should
        // produce a record.
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\n\r\n").Concat(emptyPing).Concat(frame).ToArray();

        var websocket = new WebSocketAssembler();
        var assembler = new RacecastRecordAssembler();
        websocket.AssembledPayload += payload => assembler.BytesReceived(null, payload, payload.Length);
        List<Message<IMessageBody>> messages = Assemble(assembler);
        int half = bytes.Length / 2;
        // Splitting the bytes in half cuts the data frame, so the assembler must hold the first
        // part until the rest arrives.
        websocket.BytesReceived(null, bytes.Take(half).ToArray(), half);
        // A reused receive buffer still holds a whole frame past the bytes of this read.
        websocket.BytesReceived(null, bytes.Skip(half).Concat(frame).ToArray(), bytes.Length - half);

        // Single shows that neither the ping nor the extra frame past the second read's length
        // produced a message.
        var record = (CupInfoRacecastRecord)((MsgRacecast)Assert.Single(messages).Body).rec;
        Assert.Equal(cars, record.cars.Length);
        Assert.Equal(cars * 3, record.GetCarByID(cars).points);
    }
}
