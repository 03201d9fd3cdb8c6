/*
 * Drives the levels that watch the phone's services and clock through the command-driven host.
 * Each test opens one level from its map box on a fresh save, then feeds in device answers, focus
 * changes or times. Play builds the command list and returns the data folder together with the
 * whole output. Completes then checks that output and the saved challenge list together. Clock
 * levels use two other routes: RunUnderFaketime moves the process clock between query answers, and
 * NtpServer hands out a scripted series of network times, one per request.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>The levels that read the phone's services and clock, each opened from its map box.</summary>
    public class ServiceLevelsTests
    {
        /// <summary>
        /// Path prefix of the map's level boxes; a box name such as Box_1900 is appended to it.
        /// </summary>
        private const string Boxes = "MapCanvas/Map/MapContent/Boxes/";

        /// <summary>
        /// Prefix of a device command that sets the answer a phone service class gives; the class,
        /// method and value follow it.
        /// </summary>
        private const string Device = "device com.fenvito.systemutils.";

        /// <summary>A run on NewGame's save with the contacts and phone-state permissions granted: the commands before, the level opened from its box, the commands after.</summary>
        private static (string data, string output) Play(string[] before, string box, params string[] after)
        {
            // The data folder is returned with the output so tests can read the save and
            // PlayerPrefs after the run.
            var data = NewGame();
            // The permissions are granted and three frames pass before the tap, so the map is up
            // when the box is hit; wait 2 lets the level open before the after commands answer its
            // checks. Example: Play("Box_2700", a, b) sends both grants, frames 3, tap
            // ...Box_2700, wait 2, a, b.
            return (data, HostRun.RunIn(data, "game", before.Concat(new[] { SensorLevelsTests.Grant("READ_CONTACTS"), SensorLevelsTests.Grant("READ_PHONE_STATE"), "frames 3", "tap " + Boxes + box, "wait 2" }).Concat(after).ToArray()));
        }

        /// <summary>A save past the tutorial with every pack bought and the share achievement unlocked.</summary>
        private static string NewGame()
        {
            var data = HostRun.SavedGame(new { InitialTutorialComplete = true, BoughtLevelPacks = new[] { 1, 2, 3 } });
            // WriteAllText replaces the whole PlayerPrefs file, so this single key is all it holds
            // when the run starts.
            File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"ACHIEV_ST_4\": 1}");
            return data;
        }

        /// <summary>
        /// Shorthand for runs that need no commands before the level opens.
        /// </summary>
        private static (string data, string output) Play(string box, params string[] after) => Play(new string[0], box, after);

        /// <summary>Prints True or False: whether the level's box shows finished.</summary>
        private static string Finished(string level, string box) => "call LevelCanvas/" + level + "(Clone)/Content/Boxes/" + box + " GetBool Finished";

        /// <summary>
        /// The run gave these events in this order (the completions as analytics got them, and the
        /// answers of the Finished queries) with no error, and the save records the challenges.
        /// </summary>
        private static void Completes((string data, string output) run, string[] events, params int[] challenges)
        {
            // Any error: text fails the test, including the standard error that RunUnderFaketime
            // appends to its output.
            Assert.DoesNotContain("error:", run.output);
            // Each matching line becomes one event: a bare True or False line keeps its word from
            // group 1, and an analytics completion becomes its kind and id, so "analytics:
            // ChallengeCompleted {Id=1900, ..." gives "ChallengeCompleted 1900". Multiline makes ^
            // and $ work per line, and the whole sequence is compared, so an extra completion or
            // answer anywhere fails.
            Assert.Equal(events, Regex.Matches(run.output, @"^(True|False)$|^analytics: (ChallengeCompleted|LevelCompleted) \{Id=(\d+)", RegexOptions.Multiline)
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value + " " + m.Groups[3].Value));
            // Parses the Data save as JSON and keeps the ids of challenges marked Complete, sorted
            // ascending, so expected ids must be passed in ascending order; a missing or extra
            // completed challenge fails.
            Assert.Equal(challenges, Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(run.data, "Data")))["Challenges"]
                .Where(c => (bool)c["Complete"]).Select(c => (int)c["Id"]).OrderBy(id => id));
        }

        [Fact]
        public void PutInBufferCompletesOnTheWordInTheClipboardInAnyCase()
        {
            // The bare lowercase word completes nothing, so the query prints False; the word in
            // capitals inside other text then completes challenge 1900 and level 19.
            Completes(Play("Box_1900", Device + "ClipboardManager GetClippedText orbit", "frames 2", Finished("PutInBuffer", "Box"),
                    Device + "ClipboardManager GetClippedText \"Copied ORBITA!\"", "frames 2"),
                new[] { "False", "ChallengeCompleted 1900", "LevelCompleted 19" }, 1900);
        }

        [Fact]
        public void SimCardRemovalCompletesOnAPhoneWithCellularAndNoSim()
        {
            // With cellular off and no SIM the level stays unfinished (False); switching cellular
            // on while the SIM is still absent is what completes it.
            Completes(Play("Box_2700", Device + "TelephonyMonitor hasCellularCapabilities false", Device + "TelephonyMonitor isSimCardAvailable false",
                    "frames 2", Finished("SimCardRemoval", "Box"), Device + "TelephonyMonitor hasCellularCapabilities true", "frames 2"),
                new[] { "False", "ChallengeCompleted 2700", "LevelCompleted 27" }, 2700);
        }

        [Fact]
        public void IncomingCallPaintsItsBoxesAndCompletesOnAnAcceptedThenARejectedCall()
        {
            // Prefix for queries on the incoming-call level's boxes.
            const string boxes = "call LevelCanvas/IncomingCall(Clone)/Content/Boxes/";
            // Both colors are read before any call; an accepted call gives challenge 1000, then
            // clearing it and rejecting a call gives 1001, which finishes level 10.
            var run = Play("Box_1000", boxes + "AcceptCallBox get_color", boxes + "RejectCallBox get_color", Device + "CallsMonitor isAcceptedIncomingCall true", "frames 2",
                Device + "CallsMonitor isAcceptedIncomingCall false", Device + "CallsMonitor isRejectedIncomingCall true", "frames 2");
            Completes(run, new[] { "ChallengeCompleted 1000", "ChallengeCompleted 1001", "LevelCompleted 10" }, 1000, 1001);
            // The accept box prints green and the reject box red, one query line each, in that
            // order.
            Assert.Contains("RGBA(0.000, 1.000, 0.000, 1.000)\nRGBA(1.000, 0.000, 0.000, 1.000)", run.output);
        }

        [Fact]
        public void AddContactsChecksOnResumeTheFirstContactThenShowsTheSecondBoxAddedAndDeleted()
        {
            // Device answer prefix for whether this contact exists with a given number; the number
            // and true or false follow.
            const string contact = Device + "ContactsMonitor hasContact Orbita ";
            const string shown = "call LevelCanvas/AddContacts(Clone)/Content/Boxes/SecondBox get_isActiveAndEnabled";
            // The level checks contacts only when the app resumes, hence the pause true / pause
            // false pair after each contact answer. Traced: SecondBox hidden (False), FirstBox not
            // yet finished (False), the resume gives 200, after the wait SecondBox shows (True),
            // the second number added and resumed leaves it unfinished (False), and only its
            // removal plus a resume gives 201 and level 2.
            Completes(Play("Box_200", shown, contact + "120398129386 true", "frames 2", Finished("AddContacts", "FirstBox"), "pause true", "pause false", "frames 1",
                    "wait 5", shown, contact + "120368126389 true", "pause true", "pause false", "frames 1", Finished("AddContacts", "SecondBox"),
                    contact + "120368126389 false", "pause true", "pause false", "frames 1"),
                new[] { "False", "False", "ChallengeCompleted 200", "True", "False", "ChallengeCompleted 201", "LevelCompleted 2" }, 200, 201);
        }

        [Fact]
        public void WidgetLaunchCompletesWhenTheAppWasLaunchedFromItsWidget()
        {
            // A single device answer saying the app came from its widget is enough for challenge
            // 3400 and level 34.
            Completes(Play("Box_3400", "device com.fenvito.applauncher.AppLaunchMonitor isLaunchedFromWidget true", "frames 2"),
                new[] { "ChallengeCompleted 3400", "LevelCompleted 34" }, 3400);
        }

        [Fact]
        public void ShutdownCompletesWhenTheShutdownBroadcastArrivesWhileItIsOpen()
        {
            // fire invokes the callback the level registered on the shutdown monitor, as if the
            // broadcast had come while the level was open.
            var run = Play("Box_2600", "fire com.fenvito.systemutils.ShutdownMonitor SetCallback", "frames 2");
            Completes(run, new[] { "ChallengeCompleted 2600", "LevelCompleted 26" }, 2600);
            // The level clears the received flag when it is destroyed.
            Assert.Contains("\"_SHTDWN\": 0", File.ReadAllText(Path.Combine(run.data, "PlayerPrefs.json")));
        }

        [Fact]
        public void OpenWithUrlCompletesWhenTheAppIsOpenedThroughItsLink()
        {
            // The deep-link trigger flag is set directly, so no real link is opened.
            Completes(Play("Box_1800", "set UnityDeeplinks.IsTriggered true", "frames 2"), new[] { "ChallengeCompleted 1800", "LevelCompleted 18" }, 1800);
        }

        [Fact]
        public void BackInTimeCompletesWhenTheClockGoesBackPastTheThreshold()
        {
            // The save is made here rather than through Play because this run goes through
            // faketime instead of HostRun.
            var data = NewGame();
            var finished = Finished("BackInTime", "Box");
            // Noon, then two minutes earlier, then ten minutes earlier; each part ends with the
            // Finished query, so the clock moves only after the previous answer is printed. Two
            // minutes back leaves the box unfinished (False, False); ten minutes back completes
            // challenge 300 and level 3 before the last query prints True.
            var output = RunUnderFaketime(data, new DateTime(2024, 6, 15, 12, 0, 0),
                new[] { "frames 3", "tap " + Boxes + "Box_300", "wait 2", finished },
                new DateTime(2024, 6, 15, 11, 58, 0), new[] { "frames 2", finished },
                new DateTime(2024, 6, 15, 11, 50, 0), new[] { "frames 2", finished });

            Completes((data, output), new[] { "False", "False", "ChallengeCompleted 300", "LevelCompleted 3", "True" }, 300);
        }

        [Fact]
        public void MoonPhasesCompletesOnANewMoonThenOnAFullMoonOfTheNtpDate()
        {
            // The server answers its first request with the first time and its second request with
            // the second, whichever name it was asked under.
            using (var ntp = new NtpServer(new DateTime(2024, 1, 11, 12, 0, 0), new DateTime(2024, 1, 25, 12, 0, 0)))
            {
                // A pause reads the date first, so the NtpDate object is there to point at the server.
                const string moon = "call LevelCanvas/MoonPhases(Clone)/Content/Moon get_sprite";
                // The first sprite read follows the first answer; setting the server's second name
                // makes NtpDate ask again and get the second time before the next read.
                var run = Play(new[] { "pause true", "pause false", "set NtpDate.Server " + ntp.Names[0] }, "Box_1500", moon, "set NtpDate.Server " + ntp.Names[1], "frames 2", moon);
                Completes(run, new[] { "ChallengeCompleted 1500", "ChallengeCompleted 1501", "LevelCompleted 15" }, 1500, 1501);
                // (?s) lets .* span lines, so the NewMoon sprite must be printed before the
                // FullMoon one.
                Assert.Matches("(?s)NewMoon \\(.*FullMoon \\(", run.output);
            }
        }

        [Fact]
        public void OpenEveryHourCompletesAfterEachAfternoonHourThenEachMorningHour()
        {
            // Afternoon hours 12 to 23, then morning hours 0 to 11: 24 times, served in that
            // order, each at half past.
            var hours = Enumerable.Range(12, 12).Concat(Enumerable.Range(0, 12)).ToArray();
            using (var ntp = new NtpServer(hours.Select(h => new DateTime(2024, 6, 15, h, 30, 0)).ToArray()))
            {
                // Each hour after the first: the server under its other name, so NtpDate asks it again.
                var each = Enumerable.Range(1, 23).Select(i => new[] { "set NtpDate.Server " + ntp.Names[i % 2], "frames 1" }).ToArray();
                // The opening answer plus the first 11 steps cover the 12 afternoon hours, after
                // which 1700 is expected and the MorningBox query prints False; the other 12 steps
                // cover the morning for 1701 and level 17. Each wait 3 gives the level time to
                // handle its last hour.
                var run = Play(new[] { "pause true", "pause false", "set NtpDate.Server " + ntp.Names[0] }, "Box_1700",
                    each.Take(11).SelectMany(c => c).Concat(new[] { "wait 3", Finished("OpenEveryHour", "MorningBox") })
                        .Concat(each.Skip(11).SelectMany(c => c)).Concat(new[] { "wait 3" }).ToArray());

                Completes(run, new[] { "ChallengeCompleted 1700", "False", "ChallengeCompleted 1701", "LevelCompleted 17" }, 1700, 1701);
                // One PlayerPrefs key per hour visited, each set to 1, so 24 matches are expected.
                Assert.Equal(24, Regex.Matches(File.ReadAllText(Path.Combine(run.data, "PlayerPrefs.json")), "\"_OEHLVLPRGRSS\\d+\": 1").Count);
            }
        }

        /// <summary>
        /// A run under faketime, whose clock is the modification time of a file (Debian's faketime
        /// package): each part of the commands ends with a query that prints True or False, and once
        /// it has printed, the clock moves to the time that follows.
        /// </summary>
        private static string RunUnderFaketime(string data, DateTime start, params object[] partsAndTimes)
        {
            // The modification time of this file is the time the faked process sees.
            var clock = Path.Combine(data, "clock");
            File.WriteAllText(clock, string.Empty);
            File.SetLastWriteTime(clock, start);
            // -f % with FAKETIME_FOLLOW_FILE makes the fake time follow the clock file's
            // modification time, and -m is faketime's option for multithreaded programs such as
            // dotnet.
            var info = new ProcessStartInfo("faketime", "-m -f % dotnet " + Path.Combine(AppContext.BaseDirectory, "Host.dll") + " game")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            // Tells the host which data folder to load and save, since it is started here
            // directly.
            info.Environment["GAME_DATA"] = data;
            info.Environment["FAKETIME_FOLLOW_FILE"] = clock;
            // The clock file is reread on every time call, so a new modification time takes effect
            // at once.
            info.Environment["FAKETIME_NO_CACHE"] = "1";
            // The monotonic clock stays real, so frame and wait timing in the host is not thrown
            // off by the clock jumps.
            info.Environment["FAKETIME_DONT_FAKE_MONOTONIC"] = "1";
            var output = new StringBuilder();
            using (var process = Process.Start(info))
            {
                // Standard error is drained in the background so a full error pipe cannot stall
                // the process while standard output is read line by line.
                var error = process.StandardError.ReadToEndAsync();
                foreach (var step in partsAndTimes)
                {
                    // A command part is written whole and flushed, and the loop goes on without
                    // waiting for its output.
                    if (step is string[] commands)
                    {
                        process.StandardInput.Write(string.Join("\n", commands) + "\n");
                        process.StandardInput.Flush();
                        continue;
                    }
                    // A time step first reads output up to the True or False answer of the part
                    // before it, so the clock moves only once the game has answered; if output
                    // ends first, the loop stops at null and the clock is still set.
                    for (var line = process.StandardOutput.ReadLine(); line != null; line = process.StandardOutput.ReadLine())
                    {
                        output.AppendLine(line);
                        if (line == "True" || line == "False")
                        {
                            break;
                        }
                    }
                    // Steps must alternate command arrays and DateTimes; any other object reaches
                    // this cast and throws.
                    File.SetLastWriteTime(clock, (DateTime)step);
                }
                // Closing input ends the command stream; the remaining output is read to the end
                // before waiting for exit.
                process.StandardInput.Close();
                output.Append(process.StandardOutput.ReadToEnd());
                process.WaitForExit();
                // Standard error comes after the output, so Completes also sees any error line
                // written there.
                return output + error.Result;
            }
        }

        /// <summary>An SNTP server on the loopback that answers each request with the next of the given local times.</summary>
        private sealed class NtpServer : IDisposable
        {
            /// <summary>
            /// Port 0 on the loopback lets the system choose a free port.
            /// </summary>
            private readonly UdpClient _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

            public NtpServer(params DateTime[] times)
            {
                var port = ((IPEndPoint)_udp.Client.LocalEndPoint).Port;
                Names = new[] { "127.0.0.1:" + port, "localhost:" + port };
                // NtpDate reads the device's local time moved by the server's distance from UTC now.
                var offset = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
                // One background task serves the times in order, one reply per request; after the
                // last time it stops reading, and the task is never awaited.
                Task.Run(async () =>
                {
                    foreach (var time in times)
                    {
                        var request = await _udp.ReceiveAsync();
                        // A 48-byte SNTP packet in which every field is zero except the first byte
                        // and the transmit seconds.
                        var reply = new byte[48];
                        reply[0] = 0x1C; // version 3, server mode
                        // The local time is moved to UTC by subtracting the local offset, then
                        // counted in whole seconds from the NTP epoch; the uint cast fits the
                        // 32-bit seconds field.
                        var seconds = (uint)(time - offset - new DateTime(1900, 1, 1)).TotalSeconds;
                        // BitConverter gives the machine's byte order; reversing it on a
                        // little-endian machine writes the seconds in network order into the
                        // transmit timestamp at byte 40.
                        BitConverter.GetBytes(seconds).Reverse().ToArray().CopyTo(reply, 40);
                        await _udp.SendAsync(reply, reply.Length, request.RemoteEndPoint);
                    }
                });
            }

            /// <summary>Two names of the server: NtpDate asks again whenever its server name changes.</summary>
            public string[] Names { get; }

            /// <summary>
            /// Closing the socket is all the cleanup; the using blocks in the tests call it when
            /// the run is over.
            /// </summary>
            public void Dispose() => _udp.Dispose();
        }
    }
}
