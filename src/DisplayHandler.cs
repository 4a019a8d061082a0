/*
 * Switches between a single-browser panel and a multiple-browser panel, and lays out browser packs
 * as a grid inside the multiple one. ArrangeDisplay puts a new batch at the head of a kept list,
 * trims the list to the limit set by InitializeData and passes it to ReArrange. ReArrange places
 * each pack's wrapper panel through DisplayPanelAt, taking size, orientation and line length from
 * the first pack's group header. InitializeData must run before ArrangeDisplay: while the limit is
 * still 0 the trim empties the list, yet ReArrange always reads the list's first entry.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using DalvaVel;

public class DisplayHandler : IDisposable
	{
		// attributes
		private System.Windows.Forms.Panel singleBrowserPanel = null;
		private System.Windows.Forms.Panel multipleBrowserPanel = null;
		private System.Windows.Forms.Label LblSingleBrowser;
		private System.Windows.Forms.Label LblMultiBrowsers;

		private System.Int16 width;
		private System.Int16 height;
		/// <summary>
		/// Number of panels placed before the layout wraps: per row for vertical orientation, per
		/// column for horizontal.
		/// </summary>
		private DalvaVel.VIEWCOLUMNS columnsORrows;
		private DalvaVel.VIEWORIENTATION vw_orient;
		private DalvaVel.VIEWCHARACTER vw_character;
		private string ttl_str, url_str, notes_str;

		/// <summary>
		/// Newest packs come first, and the list is never longer than maxBrowsers after
		/// ArrangeDisplay; curCtr is the size of the latest batch and maxCtr is the list length
		/// after trimming.
		/// </summary>
		private System.Collections.ArrayList displayList;
		private System.Int16 curCtr, maxCtr, maxBrowsers;

		private DalvaVel.VIEWTYPE brAtFront = new DalvaVel.VIEWTYPE();

		// extras
		private bool pnlState = true;

		// ref additions
	    private DalvaVel.Configurations preferences = null;
	public DisplayHandler(System.Windows.Forms.Panel single, System.Windows.Forms.Panel multiple,
								System.Windows.Forms.Label lbl_single, System.Windows.Forms.Label lbl_multiple, 
								DalvaVel.Configurations prefs)
		{
			singleBrowserPanel = single;
			multipleBrowserPanel = multiple;
			LblSingleBrowser = lbl_single;
			LblMultiBrowsers = lbl_multiple;
			preferences = prefs;
			this.maxBrowsers = 0; this.maxCtr = 0; this.curCtr = 0;
			this.displayList = new System.Collections.ArrayList();
			this.pnlState = true;
		}

		/// <summary>
		/// Both label borders are cleared first so only the raised panel's label keeps the 3D
		/// border; an unknown value is treated as single.
		/// </summary>
		public void BringToFront(DalvaVel.VIEWTYPE vwtype)
		{
			LblSingleBrowser.BorderStyle = System.Windows.Forms.BorderStyle.None;
			LblMultiBrowsers.BorderStyle = System.Windows.Forms.BorderStyle.None;
			switch(vwtype)
			{
				case VIEWTYPE.VW_SINGLE:
					this.singleBrowserPanel.BringToFront();
					this.LblSingleBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
					this.brAtFront = DalvaVel.VIEWTYPE.VW_SINGLE;
					break;
				case VIEWTYPE.VW_MULTIPLE:
					this.multipleBrowserPanel.BringToFront();
					this.LblMultiBrowsers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
					this.brAtFront = VIEWTYPE.VW_MULTIPLE;
					break;
				default:
					this.singleBrowserPanel.BringToFront();
					this.LblSingleBrowser.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
					this.brAtFront = VIEWTYPE.VW_SINGLE;
					break;
			}
		}


		public DalvaVel.VIEWTYPE WhichPanelIsAtFront()
		{
			return this.brAtFront;
		}


		public void InitializeData(System.Int16 max_br)
		{
			this.maxBrowsers = max_br;
		}

		private void SetViewParameters(NodeData headerdata)
		{
			this.columnsORrows = headerdata.GetViewColumns(); this.vw_orient = headerdata.GetViewOrientation();
			this.height = headerdata.GetHeight(); this.width = headerdata.GetWidth();			
		}

		/// <summary>
		/// One shared flag drives every control panel: when it is true all panels are hidden,
		/// otherwise all are shown, and it flips after each pass, so alternate calls hide and show.
		/// Unless the multiple view is at the front, nothing happens and the flag stays put.
		/// </summary>
		public void SwitchMCPVisibility(System.Collections.ArrayList bpk_lst)
		{
			if(this.brAtFront == VIEWTYPE.VW_MULTIPLE)
			{
				System.Collections.IEnumerator e = bpk_lst.GetEnumerator();
				System.Windows.Forms.Panel panel;
				if(e.MoveNext())
				{
					do
					{
						panel = ((BrowserPack)e.Current).GetBrowserControlPanel();
						if(this.pnlState)
							panel.Hide();
						else
							panel.Show();
					}
					while( e.MoveNext());
				}
				this.pnlState = !this.pnlState;
			}
		}

		/// <summary>
		/// Width and height come from the fields, so ReArrange must load them from the header
		/// first. The control panel follows the pack's own header; any other view character leaves
		/// it as it was.
		/// </summary>
		private void DisplayPanelAt(BrowserPack bpk, System.Int16 hp, System.Int16 vp)
		{
			DalvaVel.NodeData header_node;
			System.Windows.Forms.Panel wrapper_pnl, ctrl_pnl;

			wrapper_pnl = bpk.GetWrapperPanel();
			System.Drawing.Point pt = new System.Drawing.Point(hp, vp);

			wrapper_pnl.Height = height; wrapper_pnl.Width = width; wrapper_pnl.Location = pt;
			this.multipleBrowserPanel.Controls.Add(wrapper_pnl);
			wrapper_pnl.Show();
				header_node = bpk.GetGroupHeader();
				this.vw_character = header_node.GetViewCharacter();
				switch(this.vw_character)
				{
					case VIEWCHARACTER.VC_NORMAL:
						ctrl_pnl = bpk.GetBrowserControlPanel();
						ctrl_pnl.Visible = true;
						break;
					case VIEWCHARACTER.VC_MINIMAL:
						ctrl_pnl = bpk.GetBrowserControlPanel();
						ctrl_pnl.Hide();
						break;
				}
		}

		private void ReArrange(System.Collections.ArrayList display_list)
		{
			System.Int16 ctr, hp, vp, count, row_ctr, col_ctr;
			DalvaVel.BrowserPack temp_bpc;
			DalvaVel.NodeData header_node;
			header_node = ((DalvaVel.BrowserPack) display_list[0]).GetGroupHeader();
			this.columnsORrows = header_node.GetViewColumns();
			this.vw_orient = header_node.GetViewOrientation();
			this.height = header_node.GetHeight(); this.width = header_node.GetWidth();
			// Scrolling back to the origin first makes the Locations set below count from the
			// top-left of the content rather than from the scrolled view.
			this.multipleBrowserPanel.AutoScrollPosition = new System.Drawing.Point(0, 0);
			hp = vp = 5; col_ctr = row_ctr = 0;
			
			// With show-all off, only the latest batch, or as much of it as the list keeps, is
			// placed; the older entries are hidden below.
			count = this.maxCtr;
			if(this.preferences.GetShowAllBrowsingWindows() != true && this.curCtr < count)
				count = this.curCtr;

			for(ctr = 0; ctr < count; ctr++)
			{
				temp_bpc = ((BrowserPack)display_list[ctr]);
				this.DisplayPanelAt(temp_bpc, hp, vp);
				// Vertical example with columnsORrows 3 and width 200: panels go to x = 5, 210 and
				// 415, then x returns to 5 and y moves down by height+5. Horizontal fills columns
				// the same way.
				switch(vw_orient)
				{
					case VIEWORIENTATION.VO_VERTICAL:
						row_ctr++; hp = (System.Int16)(width + hp+5);
						if(row_ctr == (short)columnsORrows) {vp = (System.Int16)(height+vp+5); hp = 5;  row_ctr = 0;}
						break;
					case VIEWORIENTATION.VO_HORIZONTAL:
						col_ctr++; vp = (System.Int16)(height + vp+5);
						if(col_ctr == (short)columnsORrows) { hp = (System.Int16)(width + hp+5); vp = 5; col_ctr = 0;}
						break;
				}
			}

			// Hidden entries stay in the list, so turning show-all on and calling ReArrangeDisplay
			// brings them back.
			for(ctr = count; ctr < this.maxCtr; ctr++)
			{
				temp_bpc = ((BrowserPack) display_list[ctr]);
				temp_bpc.GetWrapperPanel().Hide();
			}
		}

		public void ReArrangeDisplay()
		{
			this.ReArrange(this.displayList);
		}

		/// <summary>
		/// Example with maxBrowsers 6, four kept packs and a batch of 3: the list grows to 7, the
		/// oldest entry at index 6 is dropped, curCtr becomes 3 and maxCtr becomes 6.
		/// </summary>
		public void ArrangeDisplay(System.Collections.ArrayList br_pk_lst)
		{
			System.Int16 max;
			this.curCtr = (System.Int16)br_pk_lst.Count;

			this.displayList.InsertRange(0, br_pk_lst);

			//remove excessive browsers in the display list
			if(this.displayList.Count > this.maxBrowsers)
			{
				max = this.maxBrowsers; 
				for(System.Int32 i = max; i < this.displayList.Count; i++)
					((BrowserPack) this.displayList[i]).GetWrapperPanel().Hide();
				System.Int32 diff = this.displayList.Count - max;
				this.displayList.RemoveRange(max, diff);
			}
			this.maxCtr = (System.Int16) this.displayList.Count;
			
			
			// Actual display routine
			ReArrange(this.displayList);
		}

 	/// <summary>
 	/// Holds nothing to release; both overloads do no work beyond suppressing finalization.
 	/// </summary>
 	protected  virtual void Dispose (
			 bool bRelease
			 )
		 {
		 }

		 public void Dispose ()
		 {
			 this.Dispose (true);
			 GC.SuppressFinalize (this);
		 }
    }
