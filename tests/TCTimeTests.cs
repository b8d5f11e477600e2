/*
 * Checks that TCTime parses a short "hh:mm:ss.ff" string into hour, minute, second and frame,
 * rejecting a string without frames or with the wrong separator. It also checks that a time built
 * from those parts gives back every frame at 30 frames per second, and that it formats both
 * 24-hour and 12-hour text and carries seconds into minutes.
 */
using System;
using TallyConsoleApplication;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    public class TCTimeTests
    {
        [Fact]
        public void ParsesTheUnitsTimeAndReadsEveryFrameBack()
        {
            TCTime clock = new TCTime();
            // The spaces around the text show that parsing trims it first; the result is the tuple
            // (13, 4, 5, 29).
            Tuple<int, int, int, int> t = clock.ParseShortTime(" 13:04:05.29 ");
            Assert.Equal(Tuple.Create(13, 4, 5, 29), t);
            Assert.Null(clock.ParseShortTime("13:04:05"));
            Assert.Null(clock.ParseShortTime("13-04-05.29"));

            // Frames 0 to 29 cover every frame at 30 fps, so any rounding in how a frame is stored
            // shows up as a mismatch.
            for (int frame = 0; frame < 30; frame++)
            {
                TCTime time = new TCTime(new DateTime(2019, 6, 5), t.Item1, t.Item2, t.Item3, frame, 30);
                Assert.Equal(frame, time.Frames);
            }
        }

        [Fact]
        public void FormatsTwelveAndTwentyFourHourTimes()
        {
            TCTime time = new TCTime(2019, 6, 5, 13, 4, 5, 0);
            Assert.Equal("13:04:05", time.GetShortTime());
            // ToString gives 12-hour text, so hour 13 reads as "01"; the trailing space leaves
            // room for whatever follows the seconds.
            Assert.StartsWith("01:04:05 ", time.ToString());

            // 5 s + 56 s = 61 s, which carries one minute: 13:04:05 becomes 13:05:01.
            time.AddSeconds(56);
            Assert.Equal("13:05:01", time.GetShortTime());
        }
    }
}
