/*
 * Tracks how long each WebBrowser control takes to finish or fail, and fetches a page in the
 * background to cut one element out of it. BrowsingRegulator keeps one BrowsingData per control in
 * a Hashtable, creating it on the first BrowsingStart, and keeps the longest error time and the
 * latest completion time across all controls. BB downloads its page with a WebClient under a
 * one-shot timer deadline, colours an optional indicator panel and sets a shared ManualResetEvent
 * at each stage. Once IsFed reports true, UnloadHoney finds the element id in the text, its
 * enclosing opening tag and the matching close, and returns that slice.
 */
#region NameSpaces

using System;
using System.Drawing; // size etc.
using System.Net;
using System.Timers;
using System.Collections;
using System.Windows.Forms;	// controls
using System.Threading;
using System.Xml; // imports system for XML documents
using System.Text;

#endregion

#region DalvaVel

namespace DalvaVel
{
	#region Class BrowsingRegulator
	public class BrowsingRegulator
	{
		/// <summary>
		/// Keyed by the WebBrowser instance; entries are added in BrowsingStart and removed only
		/// through BrowserNotAvailable.
		/// </summary>
		private System.Collections.Hashtable ht_browsing_info;
		// default values for Errors and Completions
		private System.Int64 T_error;
		/// <summary>
		/// T_error only grows through BrowsingError, and T_completion takes the latest completion;
		/// TimesInitialize restores both starting values.
		/// </summary>
		private System.Int64 T_completion;
		private System.Threading.ManualResetEvent m_event;
		
		public BrowsingRegulator(System.Threading.ManualResetEvent evnt)
		{
			m_event = evnt;
			ht_browsing_info = new System.Collections.Hashtable();
			this.T_error = 9000;
			this.T_completion = 4000;
		}

		public void TimesInitialize()
		{
			this.T_error = 9000;
			this.T_completion = 4000;
		}

		// called on BrowserNavigating()
		public void BrowsingStart(System.Windows.Forms.WebBrowser br)
		{
			// A control that navigates again reuses its entry after Reset, so each control has at
			// most one entry.
			BrowsingData bdata;

			if (this.ht_browsing_info.Contains(br))
			{
				bdata = this.ht_browsing_info[br] as BrowsingData;
				bdata.Reset();
			}
			else
			{
				bdata = new BrowsingData(this.m_event);
				this.ht_browsing_info.Add(br, bdata);
			}
			// pass on T_error; we have to respond within T_error milliseconds in a navigation even
			bdata.Starting(this.T_error);
		}

		public void BrowsingInProgress(System.Windows.Forms.WebBrowser br)
		{
			if (this.ht_browsing_info.Contains(br))
				((BrowsingData)this.ht_browsing_info[br]).Progressing();
		}
		// called on Error; also reset counter for subsequent navigations
		public void BrowsingError(System.Windows.Forms.WebBrowser br)
		{
			BrowsingData bdata;
			System.Int64 tout;
			if (this.ht_browsing_info.Contains(br))
			{
				bdata = ((BrowsingData)this.ht_browsing_info[br]);
				bdata.ErrorReported();

				// Example: with T_error at 9000, an error after 12000 raises it to 12000 and a
				// later 7000 leaves it unchanged; only TimesInitialize lowers it again.
				tout = bdata.GetErrorDuration(); 
				// set the new Error time out, if it is greater than the availbable value
				if(tout > this.T_error)
					this.T_error = tout;
			}		
		}
		// called on Completion: DID SOMETHING USEFUL
		public void BrowsingComplete(System.Windows.Forms.WebBrowser br)
		{
			BrowsingData bdata;

			if (this.ht_browsing_info.Contains(br))
			{
				bdata = ((BrowsingData)this.ht_browsing_info[br]);
				// The latest completion replaces the stored time outright; nothing is averaged.
				bdata.Completed();

				// Set the completion time
				this.T_completion = bdata.GetCompletionDuration();
			}
			else
			{
				MessageBox.Show("Check, why this browser did not get registered", "Bug Fixing", 
									MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		// called while navigating
		public System.Int16 IsBrowsingPossible()
		{ 
			System.Int16 avail;
			avail = 0;

			// Returns 0 while T_completion is 0; otherwise 9 minus the in-progress count, so 3
			// progressing entries give 6, and more than 9 give a negative value.
			if (this.T_completion != 0) 
				avail = (System.Int16)(9 - this.InProgressCount());
			
			return avail;
		}

		// re-calculate some data structures
		private void ReCalculate(System.Windows.Forms.WebBrowser br)
		{
			BrowsingData bdata;
			// Unlike the public methods, this one makes no Contains check, so the browser must
			// already be registered.
			bdata = ((BrowsingData)this.ht_browsing_info[br]);
			this.T_completion = bdata.GetCompletionDuration();
		}

		private System.Int16 InProgressCount()
		{
			System.Collections.IDictionaryEnumerator enumerator;
			System.Int16 ctr;
			ctr = 0;

			enumerator = this.ht_browsing_info.GetEnumerator();
			if(enumerator.MoveNext())
			{
				do{
					if(((BrowsingData) enumerator.Value).IsProgressing())
						ctr+=1;
				}while(enumerator.MoveNext());
			}
			return ctr;
		}

		// called on deregistration of a particular control
		public void BrowserNotAvailable(System.Windows.Forms.WebBrowser br)
		{
			this.ht_browsing_info.Remove(br);
		}
		// for future use
		public System.Int64 GetCompletionDuration(System.Windows.Forms.WebBrowser br)
		{
			// An unregistered browser gets a message box and -1.
			System.Int64 ret_val = -1;
			if (this.ht_browsing_info.Contains(br))
				ret_val = ((BrowsingData)this.ht_browsing_info[br]).GetCompletionDuration();
			else
				MessageBox.Show("Check, why this browser did not get registered", "Bug Fixing", 
								MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return ret_val;
		}

		// for future use
		public System.Int64 GetErrorDuration(System.Windows.Forms.WebBrowser br)
		{
			System.Int64 ret_val = -1;
			if (this.ht_browsing_info.Contains(br))
				ret_val =((BrowsingData)this.ht_browsing_info[br]).GetErrorDuration();
			else
				MessageBox.Show("Check, why this browser did not get registered", "Bug Fixing", 
								MessageBoxButtons.OK, MessageBoxIcon.Hand);
			return ret_val;
		}
	}
	#endregion
	#region Class BB
	// common data structures available across other structures
	public class BB: IDisposable
	{
		/// <summary>
		/// juice holds the downloaded text; it is "" until the download completes and is set to ""
		/// again on a timeout. op_complete is set by either of the two.
		/// </summary>
		private CutPieceInfo cpi;
		private System.Net.WebClient client;
		private string juice;
		private string honey;
		private bool op_complete;
		private System.String GeneId, Tag;
		private System.Int16 Depth, Level;
		private System.Threading.ManualResetEvent m_r_event;
		private System.Windows.Forms.TreeNode flower_map;
		private System.Windows.Forms.Panel indicator_pnl;
	    private System.Windows.Forms.ComboBox urlCombo;
		/// <summary>
		/// AutoReset is false, so each Start fires Elapsed once.
		/// </summary>
		private System.Timers.Timer timer;

		public BB(CutPieceInfo info, System.Threading.ManualResetEvent mr_evnt, 
								System.Windows.Forms.Panel ind_pnl, System.Windows.Forms.ComboBox url_combo)
		{
			// Encoding.Default decodes the response with the system's ANSI code page.
			this.client = new System.Net.WebClient();
			this.client.Encoding = System.Text.Encoding.Default;
			this.client.Headers.Add(System.Net.HttpRequestHeader.UserAgent,"eBBee/1.0 DalvaVel/1.0.9");
			this.client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(this.DownloadStringCompleted);
			this.client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.DownloadProgressChanged);
			this.op_complete = false; this.juice = ""; this.honey = null;
			this.cpi = info; this.m_r_event = mr_evnt; this.indicator_pnl = ind_pnl; this.urlCombo = url_combo;
			this.GeneId = info.GetElementID();
			this.Tag = info.GetType();
			
			this.timer = new System.Timers.Timer();
			this.timer.AutoReset = false;
			
			this.timer.Elapsed += new ElapsedEventHandler(this.Timer_Elapsed);
		}

		/// <summary>
		/// Maps each browsing event to an indicator colour; without a panel it does nothing. A bee
		/// runs on thread-pool threads, so the colour is set on the panel's own thread.
		/// </summary>
		private void VisualIndication(DalvaVel.BROWSING_EVENT br_evnt)
		{
			if(this.indicator_pnl != null)
			{
				if(this.indicator_pnl.InvokeRequired)
				{
					this.indicator_pnl.BeginInvoke(new MethodInvoker(delegate { this.VisualIndication(br_evnt); }));
					return;
				}
				switch(br_evnt)
				{
					case BROWSING_EVENT.BE_START: 
						this.indicator_pnl.BackColor = System.Drawing.Color.Orange;
						break;
					case BROWSING_EVENT.BE_PROGRESS: 
						this.indicator_pnl.BackColor = System.Drawing.Color.Green;
						break;
					case BROWSING_EVENT.BE_BUSY: 
						this.indicator_pnl.BackColor = System.Drawing.Color.Orange;
						break;
					case BROWSING_EVENT.BE_COMPLETE: 
						this.indicator_pnl.BackColor = System.Drawing.Color.LightGreen;
						break;
					case BROWSING_EVENT.BE_INTERRUPT:
						this.indicator_pnl.BackColor = System.Drawing.Color.Yellow;
						break;
					case BROWSING_EVENT.BE_ERROR:
						this.indicator_pnl.BackColor = System.Drawing.Color.Red;
						break;
					default: break;
				}
			}
		}

		// notify read whatever is present in the stream
		private void StartSucking()
		{
			System.Uri baseAddress = new System.Uri(this.cpi.GetDocUrl());
			
			// Set up the interface
			this.VisualIndication(BROWSING_EVENT.BE_START);
			// Start Stop watch
			this.cpi.StopWatch(true);
			
			this.client.DownloadStringAsync(baseAddress);
			
			// preempt MCPs, if there is a need
			this.m_r_event.Set();
		}

		/// <summary>
		/// The deadline is the last access duration plus 2000 ms, or 5000 ms when there is none:
		/// 3000 gives 5000, and 0 also gives 5000. The timer starts before the download so that it
		/// covers the whole request.
		/// </summary>
		public void IsFeelingHungry()
		{
			double dur = this.cpi.GetAccessDuration();
			if(dur == 0)
				dur = 5000;
			else
				dur = dur + 2000;

			this.timer.Interval = dur;
			this.timer.Start();
			this.StartSucking();
		}

		/// <summary>
		/// Runs on a thread-pool thread, since no SynchronizingObject is set. A download that has
		/// already completed is left as it is. The download is not cancelled; if it still completes,
		/// DownloadStringCompleted overwrites the empty juice and sets the event again.
		/// </summary>
		public void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			lock(this)
			{
				if(this.op_complete)
					return;
				this.cpi.StopWatch(false);
				
				this.juice = "";
				this.op_complete = true;
			}
			
			// Start finalize User Interactivity
			this.VisualIndication(BROWSING_EVENT.BE_COMPLETE);
			// preempt MCPs, if there is a need
			this.m_r_event.Set();
		}

		// event handler callback
		private void DownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs e)
		{
			// e.Result throws when the download failed; the bee is then fed with no juice, and the
			// finally block still sets the event.
			try
			{
				this.timer.Stop();
				lock(this)
				{
					this.cpi.StopWatch(false);
					this.juice = e.Result;
					this.op_complete = true;
				}
				// Start finalize User Interactivity
				this.VisualIndication(BROWSING_EVENT.BE_COMPLETE);
			}
			catch(Exception)
			{
				// the download failed: fed with the juice it has, none
				this.op_complete = true;
			}
			finally
			{
				// preempt MCPs, if there is a need
				this.m_r_event.Set();
			}
		}

		private void DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
		{
			this.VisualIndication(BROWSING_EVENT.BE_PROGRESS);
			// preempt MCPs, if there is a need
			this.m_r_event.Set();
		}
		// Reinforcing call backs
		public bool IsFed()
		{
			// True after completion or timeout. Callers poll this before UnloadHoney, which
			// otherwise finds juice empty.
			return this.op_complete;
		}

		// BYPASS implementation begins
		#region Cutting Edge

		private void DiscoverTag()
		{
			// MCP can't answer this query
			System.Int32 beg, end;
			// Takes the text before the first occurrence of GeneId, then the name between the last
			// "<" and the next space. Example: "<p><div id="main">" with GeneId main gives temp
			// "<p><div id="", with "<" at 3 and the space at 7, so Tag becomes DIV. An id at index
			// 0 or an absent id changes nothing; a failure shows the stack trace.
			try
			{
				String temp, tg_token;
				
				// talking to BB buddies
				beg = this.juice.IndexOf(this.GeneId);
				if(beg > 0)
				{
					temp = this.juice.Substring(0, beg);

					beg = temp.LastIndexOf("<");
					end = temp.IndexOf(" ", beg);
					tg_token = temp.Substring(beg+1, end-beg-1);
					this.Tag = tg_token.ToUpper();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.StackTrace.ToString());
			}
		}

		/// <summary>
		/// IMG has no closing tag, so its end marker is "&gt;"; for DIV the pair is "&lt;DIV" and
		/// "&lt;/DIV&gt;".
		/// </summary>
		private String GetBeginTag(System.Boolean begin)
		{
			String bg_tg, end_tg;

			if(this.Tag.Equals("IMG"))
			{
				bg_tg = "<" + this.Tag;
				end_tg = ">";
			}
			else
			{
				bg_tg = "<" + this.Tag;
				end_tg = "</" + this.Tag + ">";
			}
			if(begin)
				return bg_tg;
			else
				return end_tg;
		}
		/// <summary>
		/// Matches lower-cased tags starting from indx and steps the nearest close past every
		/// nested open. It returns that close when it lies before the next open or no open remains,
		/// else the next open, which may be -1. Example:
		/// "&lt;div&gt;&lt;div&gt;&lt;/div&gt;&lt;/div&gt;" from 0 finds close 10 and open 5; since
		/// 5 &lt; 10, close moves to 16 and open to -1, so 16 is returned.
		/// </summary>
		private System.Int32 GetIndex(System.Int32 indx, String bg_tg, String end_tg)
		{ 
			System.Int32 t_indx, g_indx;

			String lw_bg_tg = bg_tg.ToLower();
			String lw_end_tg = end_tg.ToLower(); 
			String lw_str = this.juice.ToLower();
			
			// Initialize indexes
			t_indx = lw_str.IndexOf(lw_end_tg, indx); 
			g_indx = lw_str.IndexOf(lw_bg_tg, (indx+1));

			if(g_indx != -1)
			while(g_indx < t_indx)
			{
				// continue until you found the end of the potential section
				t_indx = lw_str.IndexOf(lw_end_tg, (t_indx + 1));
				g_indx = lw_str.IndexOf(lw_bg_tg, (g_indx + 1));
				if(g_indx == -1)
					break;
			}
			
			// Return the value
			// t_indx == -1 is ignored, because whole juice is scanned for honey
			if(t_indx != -1)
				if(t_indx < g_indx || g_indx == -1)
				return t_indx;
			
			return g_indx;
		}

		/// <summary>
		/// Returns the later of the tag as given and its lower-case form, or -1 if neither occurs;
		/// a mixed-case tag in the text such as &lt;Div matches neither.
		/// </summary>
		private System.Int32 GetLastIndex(String str, String tag)
		{
			System.Int32 l_indx;
			System.Int32 s_indx;
			
			l_indx = str.LastIndexOf(tag);
			
			String lw_tag = tag.ToLower();
			s_indx = str.LastIndexOf(lw_tag);

			if(l_indx != -1 && l_indx > s_indx)
				return l_indx;
			return s_indx;
		}

		/// <summary>
		/// Cuts from the opening tag before GeneId to the end of its matching close, with a length
		/// of end_tag.Length plus the span between the two. With the example above, 0 and 16 give 6
		/// + 16 = 22 characters, the whole outer div. GeneId is matched case-sensitively, tags
		/// without regard to case. Any exception leaves the result "".
		/// </summary>
		private System.String ExtractHoneyByGeneID()
		{
			System.Int32 beg, end, s_indx, e_indx;
			String temp, beg_tag, end_tag;
			beg = this.juice.IndexOf(this.GeneId);
			
			String ext_str = "";
			
			if(beg > 0 && !this.Tag.Equals(""))
			{
				try
				{
					beg_tag = this.GetBeginTag(true);
					end_tag = this.GetBeginTag(false);
					temp = this.juice.Substring(0, beg);
					e_indx = this.GetLastIndex(temp, beg_tag);
					s_indx = this.GetIndex(e_indx, beg_tag, end_tag);
					
				
					if(e_indx != -1 && s_indx != -1)
						ext_str = this.juice.Substring(e_indx, 
										(end_tag.Length + (s_indx - e_indx)));
				}
				catch(Exception ex)
				{
					ex.ToString();
				}
			}
			return ext_str;
		}

		/// <summary>
		/// Same steps as UnloadHoney, but the result is not kept in honey.
		/// </summary>
		private System.String ExtractHoney()
		{
			if(this.Tag.Equals(""))
				this.DiscoverTag();

			return this.ExtractHoneyByGeneID();
		}

		/// <summary>
		/// Tag is discovered only when the info gave none; the slice is kept in honey and returned.
		/// </summary>
		public System.String UnloadHoney()
		{
			if(this.Tag.Equals(""))
				this.DiscoverTag();
			
			String str = this.ExtractHoneyByGeneID();
			this.honey = str;
			
			return str;
		}
		public CutPieceInfo GetGeneticInfo()
		{
			return this.cpi;
		}

		#endregion

		 /// <summary>
		 /// Releases the web client and the deadline timer.
		 /// </summary>
		 protected  virtual void Dispose (
			 bool bRelease
			 )
		 {
			 if(bRelease)
			 {
				 this.client.Dispose();
				 this.timer.Dispose();
			 }
		 }

		 public void Dispose ()
		 {
			 this.Dispose (true);
			 GC.SuppressFinalize (this);
		 }
	}
	#endregion
}
#endregion
