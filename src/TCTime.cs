using System;

namespace TallyConsoleApplication
{
	/// <summary>
	/// Holds a clock value plus a frame rate, storing the frame part of a time as milliseconds so
	/// it can be read back as a frame number.
	/// </summary>
	public class TCTime
	{
		DateTime _clock;
		int _fps;
		int _frames;

		public TCTime(int fps = 30)
		{
			_fps = fps;
			_clock = DateTime.Now;
		}

		public TCTime(DateTime clock, int fps = 30)
		{
			_fps = fps;
			_clock = clock;
		}

		/// <summary>
		/// Construct given a date and a time of day given as hours, minutes, seconds and frames.
		/// </summary>
		/// <param name="date"></param>
		/// <param name="hour"></param>
		/// <param name="min"></param>
		/// <param name="sec"></param>
		/// <param name="frames"></param>
		/// <param name="fps"></param>
		public TCTime(DateTime date, int hour, int min, int sec, int frames, int fps = 30)
		{
			_frames = frames;
			_fps = fps;

			// The frame count becomes the millisecond part of the DateTime; for a frame number at
			// or above fps the milliseconds reach 1000 or more and the DateTime constructor
			// throws.
			SetTime(date.Year, date.Month, date.Day, hour, min, sec, frames);
		}

		/// <summary>
		/// Construct given a specific date and a time of day given as hours, minutes, seconds and frames.
		/// </summary>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="day"></param>
		/// <param name="hour"></param>
		/// <param name="min"></param>
		/// <param name="sec"></param>
		/// <param name="frames"></param>
		/// <param name="fps"></param>
		public TCTime(int year, int month, int day, int hour, int min, int sec, int frames, int fps = 30)
		{
			_frames = frames;
			_fps = fps;

			SetTime(year, month, day, hour, min, sec, frames);
		}

		void SetTime(int year, int month, int day, int hour, int min, int sec, int frames)
		{  
			// Truncates toward zero, e.g. frame 1 at 30 fps gives 33 ms rather than 33.33 ms.
			var millisec = FramesToMilliseconds(frames);
			_clock = new DateTime(year, month, day, hour, min, sec, millisec);
		}

		public DateTime GetTime()
		{
			return _clock;
		}

		public int Year
		{
			get
			{
				return _clock.Year;
			}
		}

		public int Month
		{
			get
			{
				return _clock.Month;
			}
		}

		public int Day
		{
			get
			{
				return _clock.Day;
			}
		}

		public int Hour
		{
			get
			{
				return _clock.Hour;
			}
		}

		public int Minute
		{
			get
			{
				return _clock.Minute;
			}
		}

		public int Second
		{
			get
			{
				return _clock.Second;
			}
		}

		public int Millisecond
		{
			get
			{
				return _clock.Millisecond;
			}

		}

		public int Frames
		{
			get
			{
				return MillisecondsToFrames(_clock.Millisecond);
			}
		}

		public int FPS
		{
			get
			{
				return _fps;
			}
		}

		public void AddSeconds(int n)
		{
			_clock = _clock.AddSeconds(n);
		}

		public void AddMilliseconds(int n)
		{
			_clock = _clock.AddMilliseconds(n);
		}

		/// <summary>
		/// Uses a 12-hour clock with AM/PM and shows no frames, unlike GetShortTime which uses
		/// 24-hour hours.
		/// </summary>
		public override string ToString()
        {
			//Format Time: "hh:mm:ss tt"
			var hh = string.Format("{0}:{1:d2}:{2:d2} {3}", _clock.ToString("hh"), _clock.Minute, _clock.Second, _clock.ToString("tt"));
			return hh;
		}

		public string GetShortTime()
        {
            return string.Format("{0:d2}:{1:d2}:{2:d2}", _clock.Hour, _clock.Minute, _clock.Second);
        }

        /// <summary>
        /// Parse string time with format "hh:mm:ss.ff"
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public Tuple<int, int, int, int> ParseShortTime(string s)
		{
			// Accepts only exactly 11 characters with separators at fixed positions, e.g.
			// "01:02:03.15"; any other shape returns null. Field values are not range-checked.
			s = s.Trim();
			int hours, minutes, seconds, frames;
			if (s.Length == 11 && s[2] == ':' && s[5] == ':' && s[8] == '.' &&
				int.TryParse(s.Substring(0, 2), out hours) && int.TryParse(s.Substring(3, 2), out minutes) &&
				int.TryParse(s.Substring(6, 2), out seconds) && int.TryParse(s.Substring(9, 2), out frames))
			{
				return Tuple.Create(hours, minutes, seconds, frames);
			}

			return null;
		}

		/// <summary>
		/// Convert frame Number from 0 for 1st frame to milliseconds. This is
		/// Based on the FPS property (frames in 1 second)
		/// </summary>
		/// <param name="frameNumber"></param>
		/// <returns></returns>
		public int FramesToMilliseconds(int frameNumber)
		{
			// frameNumber * 1000 is int arithmetic and is computed before the cast to double. A
			// zero fps gives an infinite or NaN double, and the cast to int of that result is
			// unspecified.
			var mSec = (int)((double)(frameNumber * 1000) / _fps);
			return mSec;
		}

		/// <summary>
		/// Convert milliseconds to frame Number from 0 for 1st frame. This is
		/// Based on the FPS property (frames in 1 second)
		/// </summary>
		/// <param name="milliseconds"></param>
		/// <returns></returns>
		public int MillisecondsToFrames(int milliseconds)
		{
			// Rounds up past the part of a millisecond that FramesToMilliseconds truncated, so a
			// frame reads back as itself (33 ms at 30 fps is frame 1). Zero fps maps every
			// millisecond value to frame 0.
			var frame = (milliseconds * _fps + _fps - 1) / 1000;
			return frame;
		}
	}
}
