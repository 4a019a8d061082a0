/*
 * Records two kinds of navigation history for a Windows Forms browser UI. MovementHandler keeps
 * cloned snapshots of node lists with a pointer into them, enables the back and forward labels and
 * sets "N more to go" tooltips. A snapshot is stored only when NewBrowsingInitiated comes before
 * AddBrowsingServedList. HistoryKeeper files each visited page as NodeData under a per-browser
 * type string, which SetBrowsingType sets and KeepForHistory reads once. InitializeData must run
 * before other HistoryKeeper calls, because it creates the collections.
 */
using System;
using System.Xml.Schema;
using System.Collections;
using System.Windows.Forms;
using DalvaVel;

	public class MovementHandler : IDisposable
	{
		public MovementHandler(Label fwd_lbl, Label bkd_lbl, ToolTip ttip)
		{
			browsing_pointer = 0;
			browsingList = new ArrayList();
			fwd_Lbl=fwd_lbl;
			bkd_Lbl=bkd_lbl;
			toolTips=ttip;
		}
		public void NewBrowsingInitiated(ArrayList brpklst)
		{
			new_browsing_start=true;
			this.curBrowseList=brpklst;
		}
		public void AddBrowsingServedList()
		{
			if(new_browsing_start==true)
			{
				// The clone keeps later edits to the caller's list out of the stored entry, and
				// the flag reset stops a repeat call from adding it twice.
				this.browsingList.Add(curBrowseList.Clone());
				new_browsing_start=false;
				// The pointer jumps to the newest entry, and entries after the old position are
				// kept.
				this.browsing_pointer=(short)(browsingList.Count-1);
				UpdateNavigationButtons();
			}
		}
		public void UpdateNavigationButtons()
		{
			if(this.browsingList.Count>0)
			{
				if(this.browsing_pointer==0)
				{
					this.bkd_Lbl.Enabled=false;
				}
				else
				{
					this.bkd_Lbl.Enabled=true;
				}
				if(this.browsing_pointer==(this.browsingList.Count-1))
				{
					this.fwd_Lbl.Enabled=false;
				}
				else
				{
					this.fwd_Lbl.Enabled=true;
				}
				string bkd_ar,fwd_ar;
				// For example, with 5 entries and the pointer at 1, forward shows "3 more to go"
				// and backward shows "1 more to go".
				short gh=(short)(this.browsingList.Count-this.browsing_pointer-1);
				fwd_ar=gh.ToString()+" more to go";
				this.toolTips.SetToolTip(this.fwd_Lbl,fwd_ar);
				bkd_ar=browsing_pointer.ToString()+" more to go";
				this.toolTips.SetToolTip(this.bkd_Lbl,bkd_ar);
			}
			else
			{
				this.fwd_Lbl.Enabled=false;
				this.bkd_Lbl.Enabled=false;
			}
		}
		private ArrayList GetTreeNodesList(DIRECTION dirn)
		{
			// Any other direction leaves the pointer unchanged and returns the current entry.
			if(dirn==DIRECTION.fwd)
			{
				this.browsing_pointer++;
			}
			else if(dirn==DIRECTION.bkd)
			{
				this.browsing_pointer--;
			}
			UpdateNavigationButtons();
			return (ArrayList)this.browsingList[browsing_pointer];
		}
		public ArrayList MoveBackward()
		{
			// Call this only while the backward label is enabled; at pointer zero the lookup below
			// throws.
			this.browsing_pointer--;
			this.UpdateNavigationButtons();
			return (ArrayList)this.browsingList[browsing_pointer];
		}
		public ArrayList MoveForward()
		{
			// Call this only while the forward label is enabled; at the last entry the lookup
			// below throws.
			this.browsing_pointer++;
			this.UpdateNavigationButtons();
			return (ArrayList)this.browsingList[browsing_pointer];
		}
		/// <summary>
		/// Builds the same text that UpdateNavigationButtons puts in the tooltips, without setting
		/// it; other directions return an empty string.
		/// </summary>
		public string GetToolTip(DIRECTION dirn)
		{
			short i,j;
			string tt_str="";
			j=(short)this.browsingList.Count;
			if(dirn==DIRECTION.fwd)
			{
				i=(short)(j-this.browsing_pointer-1);
				tt_str=i.ToString()+" more to go";
			}
			else if(dirn==DIRECTION.bkd)
			{
				i=this.browsing_pointer;
				tt_str=i.ToString()+" more to go";
			}
			return tt_str;
		}
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		//note down the most recent browsing session nodes!
		ArrayList browsingList,curBrowseList;
		short browsing_pointer;
		Label fwd_Lbl;
		Label bkd_Lbl;
		ToolTip toolTips;
		bool new_browsing_start;
	}
	public class HistoryKeeper : IDisposable
	{
		public HistoryKeeper()
		{
		}
		public void InitializeData()
		{
			this.engaged_browser_Htbl=new Hashtable();
			this.linked_browsing_List=new ArrayList();
			this.typed_browsing_List=new ArrayList();
		}
		private void LinkedBrowsed(NodeData nd)
		{
			this.linked_browsing_List.Add(nd);
		}
		private void TypedBrowsed(NodeData nd)
		{
			this.typed_browsing_List.Add(nd);
		}
		public ArrayList GetTypedBrowsingHistory()
		{
			return this.typed_browsing_List;
		}
		public ArrayList GetLinkedBrowsingHistory()
		{
			return this.linked_browsing_List;
		}
		public void SetBrowsingType(WebBrowser br,string br_type)
		{
			// The old entry is removed first because Hashtable.Add throws on a duplicate key.
			if(engaged_browser_Htbl.ContainsKey(br))
			{
				this.engaged_browser_Htbl.Remove(br);
			}
			this.engaged_browser_Htbl.Add(br,br_type);
		}
		private string GetBrowsingType(WebBrowser br)
		{
			// A browser with no stored type counts as LINKED, and reading a stored type deletes
			// it, so each SetBrowsingType affects one recorded visit.
			string tp="LINKED";
			if(engaged_browser_Htbl.ContainsKey(br))
			{
				tp=Convert.ToString(this.engaged_browser_Htbl[br]);
				engaged_browser_Htbl.Remove(br);
			}
			return tp;
		}
		public void KeepForHistory(WebBrowser br,string namestr,string urlstr)
		{
			NodeData nd=new NodeData();
			nd.SetLocationName(namestr);
			nd.SetLocationUrl(urlstr);
			string type=this.GetBrowsingType(br);
			// A type other than TYPED or LINKED records nothing.
			if(type.Equals("TYPED"))
			{
				this.typed_browsing_List.Add(nd);
			}
			else if(type.Equals("LINKED"))
			{
				this.linked_browsing_List.Add(nd);
			}
		}
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		Hashtable engaged_browser_Htbl;
		ArrayList typed_browsing_List;
		ArrayList linked_browsing_List;
	}
