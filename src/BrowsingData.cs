/*
 * Tracks one page load against a time limit and signals a shared ManualResetEvent whenever its
 * state changes. Starting stamps the start time and arms a one-shot timer. Completed or
 * ErrorReported stops the timer and stamps the end time, while the timer expiring just clears the
 * progressing flag. A thread waiting on the event can then read IsProgressing and the millisecond
 * durations.
 */
using System;
using System.Windows.Forms;
using System.Timers;
using System.Threading;

public class BrowsingData
{
	private DateTime start_time = new DateTime(0);
	private DateTime finish_time = new DateTime(0);
	private DateTime error_time = new DateTime(0);
	private bool progressing = false;
	private System.Timers.Timer timer = null;
	ManualResetEvent m_event = null;

	public BrowsingData(ManualResetEvent evnt)
	{
		m_event = evnt;
		timer = new System.Timers.Timer();
		// One-shot, so after it expires it stays stopped until Starting runs again.
		timer.AutoReset = false;
		timer.Elapsed += new ElapsedEventHandler(this.Timer_Elapsed);
	}

	public void Timer_Elapsed(object sender, ElapsedEventArgs e)
	{
		progressing = false;
		m_event.Set();
	}

	public void Starting(long t_complete)
	{
		start_time = DateTime.Now;
		progressing = true;
		timer.Interval = t_complete;
		timer.Start();
	}

	public void Progressing()
	{
		progressing = true;
		m_event.Set();
	}

	public bool IsProgressing()
	{
		return progressing;
	}

	public void ErrorReported()
	{
		timer.Stop();
		error_time = DateTime.Now;
		progressing = false;
		m_event.Set();
	}
	public void Completed()
	{
		timer.Stop();
		finish_time = DateTime.Now;
		progressing = false;
		m_event.Set();
	}
	public Int64 GetCompletionDuration()
	{
		// Meaningful only after Starting then Completed; a start at 10:00:00.000 and a finish at
		// 10:00:01.250 gives 1250.
		TimeSpan ts = finish_time - start_time;
		double d = ts.TotalMilliseconds;
		return Convert.ToInt64(d);
	}
	public Int64 GetErrorDuration()
	{
		TimeSpan ts = error_time - start_time;
		double d = ts.TotalMilliseconds;
		return Convert.ToInt64(d);
	}
	public void Reset()
	{
		start_time = new DateTime(0);
		finish_time = new DateTime(0);
		progressing = false;
	}

}
