/*
 * Shows "study space" collections as tree views, one per tab page, and edits them. Each tree
 * view's Tag holds the ListViewItem it was opened from. That item's Tag holds the collection's
 * root TreeNode, and that root's Tag holds the header NodeData. Selection, focus and tab-enter
 * events record the current view in selected_tv and the current node in tv_selected_node, and the
 * public edit methods act on those two. After each structural edit, UpdateCollection rebuilds the
 * list view item's root from the view's top nodes and raises the data-changed flag. Copy, paste
 * and delete record what they did so UndoRequested can reverse the most recent one. Menu items are
 * enabled and disabled per node type and per collection protection through MenuManager.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

namespace DalvaVel
{
	/// <summary>
	/// Summary description for TvwHandler.
	/// </summary>
	public class TvwHandler
	{
		/// <summary>
		/// The tree view that edits act on. It is set when a view is entered or about to change
		/// selection, when its tab page is entered, when a tab is opened, or through
		/// SetSelectedTreeView. It stays null until one of these happens, so the methods that read
		/// its Tag need an open tab.
		/// </summary>
		private TreeView			selected_tv;
		/// <summary>
		/// The node last reported by AfterSelect. Double-click, rename, copy, paste, delete and the
		/// add methods all read this field rather than the view's own SelectedNode.
		/// </summary>
		private TreeNode			tv_selected_node;
		/// <summary>
		/// Scratch result for FindHomeTreeNode. GetHomeTreeNode clears it before each search.
		/// </summary>
		private TreeNode			tv_home_node;
		private ToolTip				tv_tool_tip;
		private TreeView			tv_in_focus;
		private ImageList			tv_image_list;
		private TabControl			tv_tab_control;
		/// <summary>
		/// Entries are added in the same order as their pages are added to tv_tab_control.
		/// AlreadyOpen relies on this, because it uses a position in this list as the tab control's
		/// SelectedIndex.
		/// </summary>
		private ArrayList			tv_tabpage_lst;	// a list of tabpages created corresponds to the number of space place displayed 
		/// <summary>
		/// The last undoable action: COPY, PASTE or DELETE. UndoRequested reads it and then resets
		/// it to DEFAULT, so only one step can be undone.
		/// </summary>
		private TV_INDICATION		tv_indications;
		private bool				tv_data_changed;
		/// <summary>
		/// tv_copy_node is the source kept for paste, tv_del_node is the removed subtree kept for
		/// undo, and tv_paste_node is the inserted copy kept for undo.
		/// </summary>
		private TreeNode			tv_copy_node,
									tv_del_node,
									tv_paste_node;
		/// <summary>
		/// The position the deleted node had among its siblings, so undo can put it back at the
		/// same place.
		/// </summary>
		private short				tv_del_indx;
		/// <summary>
		/// For a delete, the parent the node was removed from; for a paste, the node the copy went
		/// under. A null value after a delete means the node was a top-level heading.
		/// </summary>
		private TreeNode			tv_parent_node;
		private BrowsingManager		tv_browsing_manager;
		private Configurations		tv_clr_preferences;
		private HistoryKeeper		tv_history_keeper;
		private MenuManager			menu_manager;
		private OBROTOMenuControl		obroto_menu_frm;
	

		/// <summary>
		/// Stores the shared UI pieces and managers only. No view exists until AddNewTabPage runs,
		/// and the edit state starts empty with the indication set to DEFAULT.
		/// </summary>
		public TvwHandler(MenuManager mnumngr, OBROTOMenuControl cntxt_njn_mnu, TabControl tab_control, ToolTip tool_tip,
						  ImageList image_list, HistoryKeeper hstryKeypr, BrowsingManager browsing_manager, 
						  Configurations color_prefcs)
		{
			tv_tab_control			= tab_control;
			tv_tool_tip				= tool_tip;
			tv_image_list			= image_list;
			tv_history_keeper		= hstryKeypr;
			tv_browsing_manager		= browsing_manager;
			tv_clr_preferences		= color_prefcs;
			tv_tabpage_lst			= new ArrayList();
			tv_copy_node			= null;
			tv_del_node				= null;
			tv_parent_node			= null;
			tv_indications			= TV_INDICATION.DEFAULT;
			tv_data_changed			= false;
			menu_manager			= mnumngr;	
			obroto_menu_frm			= cntxt_njn_mnu;
		}

		// Returns current selected node from the treeview of current listview
		public TreeNode GetSelectedNode()
		{
			return(this.tv_selected_node);
		}


		// Returns data contained in the headding node
		public NodeData GetHeaderNode()
		{
			// Follows the chain from the view's Tag (a ListViewItem) to the item's root TreeNode,
			// then to that node's NodeData. The cast throws if no view is selected or a Tag holds
			// another type.
			return(NodeData)((TreeNode)((ListViewItem)selected_tv.Tag).Tag).Tag;
		}


		// Returns the root of the current tree
		private TreeNode GetRootTreeNode()
		{
			// Assumes the view has at least one top-level node; an empty view throws here.
			return( selected_tv.Nodes[0]);
		}


		/// <summary>
		/// Builds a separate NodeData field by field, so edits to the copy do not reach the source.
		/// SetDate is called with no argument rather than copying the source's date. The home,
		/// default, count and protection settings are not copied, so they keep whatever a new
		/// NodeData starts with.
		/// </summary>
		private NodeData CloneNodeData(NodeData nd)
		{
			NodeData	ndt = new NodeData();
	
			ndt.SetAuthor(nd.GetAuthor());
			ndt.SetCategories(nd.GetCategories());
			ndt.SetChild(nd.HasChild());
			ndt.SetCollectionType(nd.GetCollectionType());
			ndt.SetComments(nd.GetComments());
			ndt.SetDate();
			ndt.SetDescription(nd.GetDescription());
			ndt.SetHeight(nd.GetHeight());
			ndt.SetKeywords(nd.GetKeywords());
			ndt.SetLocationName(nd.GetLocationName());
			ndt.SetLocationUrl(nd.GetLocationUrl());
			ndt.SetNotes(nd.GetNotes());
			ndt.SetSibling(nd.HasSibling());
			ndt.SetTitle(nd.GetTitle());
			ndt.SetViewCharacter(nd.GetViewCharacter());
			ndt.SetViewColumns(nd.GetViewColumns());
			ndt.SetViewOrientation(nd.GetViewOrientation());
			ndt.SetViewType(nd.GetViewType());
			ndt.SetWidth(nd.GetWidth());

			// make a copy of the parent's tailored data array
			ndt.SetTailoredData(new ArrayList(nd.GetTailoredData()));

			return ndt;
		}


		//Creates a new TreeNode and populates it with a given tagdata
		private TreeNode GetNewTreeNode(NodeData tag_node)
		{
			TreeNode tn = new TreeNode();
			tn.Text		= tag_node.GetLocationName();
			tn.Tag		= tag_node;
			// An empty URL marks a heading (folder image); any other URL marks a page.
			if(tag_node.GetLocationUrl().Equals(""))
				tn.ImageIndex = (int)TV_IMAGE.FOLDER;
			else
				tn.ImageIndex = (int)TV_IMAGE.PAGE;

			return tn;
		}



		//Creates a new TreeNode and populates it with a given tagdata
		private TreeNode GetNewTreeNode(string title)
		{
			// Unlike the NodeData overload, this one sets no ImageIndex, so the node shows the
			// view's default image.
			TreeNode tn = new TreeNode(title);
			NodeData ndt = new NodeData();

			ndt.SetLocationName(title);
			ndt.SetViewType(VIEWTYPE.WEBSITE);

			tn.Tag = ndt;

			return tn;
		}


		// Adds a new Subject to the current tree node, which is always in focus
		public void AddNewHeading()
		{
			// check for protection first
			if(!IsCollectionProtected())
			{
				TreeNode   tnd, tnd_par;
				string	   str = "-- Rename Please --";
				tnd = new TreeNode(str);
				NodeData nd	= new NodeData();
				nd.SetLocationName(str);
				nd.SetViewType(VIEWTYPE.WEBSITE);
				tnd.Tag = nd;

				TreeView tv = selected_tv;
				// The new heading is placed just before the selected node at the same level. For
				// example, if the selected node is at index 2, PrevNode.Index + 1 = 2, so the new
				// node takes index 2 and pushes the selected node to 3. If there is no previous
				// node, index 0 gives the same result.
				tnd_par = tv_selected_node;

				//We add a new item at the same level as tnd_par
				if(tnd_par.Parent == null)	// root or parent for the heading
				{
					tnd.ImageIndex = (int)TV_IMAGE.BOOKCASE;
					tv.Nodes.Add(tnd);
				}
				else if(tnd_par.PrevNode == null)
				{
					tnd_par.Parent.Nodes.Insert(0,tnd);
				}
				else
				{
					int ind = tnd_par.PrevNode.Index + 1 ;
					tnd_par.Parent.Nodes.Insert(ind,tnd);
				}

				// The collection snapshot is rebuilt before the new node's colour is set.
				this.UpdateCollection();
				System.Drawing.Color new_item_bg = tv_clr_preferences.GetNewItemBGColour();
				tnd.BackColor = new_item_bg;
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;
			}
			else
			{
                MessageBox.Show("Protected item can not be modified", "Protection", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

		}


		// Add a new sub-subject to the current selected item of the tree
		public void AddNewSubHeading()
		{
			// check for protection first
			if(!IsCollectionProtected())
			{
				TreeNode   tnd;
				string	   str = "-- Rename Please --";
				tnd = new TreeNode(str);
				NodeData nd	= new NodeData();
				nd.SetLocationName(str);
				nd.SetViewType(VIEWTYPE.WEBSITE);
				tnd.Tag = nd;
				tnd.ImageIndex = (int)TV_IMAGE.FOLDER;	// this will be a sub in most cases
				
				// Appended as the last child of the selected node, whatever that node is.
				tv_selected_node.Nodes.Add(tnd);

				this.UpdateCollection();

				System.Drawing.Color new_item_bg = tv_clr_preferences.GetNewItemBGColour();
				tnd.BackColor = new_item_bg;
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;
			}
			else
			{
                MessageBox.Show("Protected item can not be modified", "Protection", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}


		private TreeNode GetListViewItemHeader( ListViewItem lvw_itm)
		{
			return (TreeNode)lvw_itm.Tag;
		}


		// this is used to pass flag indicating change in the underlying tree structure 
		// back to the caller
		public void SetDataChanged(bool yes) 
		{
			// Lets the caller clear the flag after it has saved the changes, since
			// UpdateCollection only ever sets it to true.
			tv_data_changed = yes;
		}


		public bool IsDataChanged()
		{
			return tv_data_changed;
		}

		// rebuilds the tree held by the list view item from the current treeview
		// and flags the data as changed
		private void UpdateCollection()
		{
			// The list view item is the owner of the stored collection. The view is the working
			// copy being edited.
			ListViewItem			lvw_itm = (ListViewItem)selected_tv.Tag;
			TreeNode				pnt_tnd, next_tnd;
			NodeData				nd;
			TreeNode				tnd = (TreeNode)(lvw_itm.Tag);	// associated with the listviewitem

			nd		= (NodeData)tnd.Tag;

			// A fresh root replaces the old one each time, so the stored tree is always rebuilt
			// from the view's current top nodes. It keeps the same header NodeData.
			pnt_tnd = new TreeNode();		// parent node
			pnt_tnd.Tag		= nd;
			pnt_tnd.ImageIndex = (int)TV_IMAGE.BOOKCASE;

			IEnumerator en2	= selected_tv.Nodes.GetEnumerator();
			if( en2.MoveNext())				// enum in treeview's subject
			{
				do
				{
					// TreeNode.Clone copies a node together with its subtree, so each top node
					// carries all of its descendants into the new root.
					next_tnd = (TreeNode)((TreeNode)en2.Current).Clone();
					pnt_tnd.Nodes.Add(next_tnd);
				}
				while(en2.MoveNext());
			}

			// Replacing the Tag means any earlier reference to the old root no longer reflects the
			// collection.
			lvw_itm.Tag = pnt_tnd;

			tv_data_changed = true;
		}



		public TreeNode GetHomeTreeNode(TreeNode tnd)
		{
			// Cleared first so that a search finding no home node returns null, not a stale
			// result.
			this.tv_home_node = null;
			FindHomeTreeNode(tnd);
			return this.tv_home_node;
		}


		/// <summary>
		/// Walks depth-first through tnd, its descendants and each of its later siblings. A later
		/// match overwrites an earlier one, so if several nodes are marked home, the last one in
		/// that order is returned.
		/// </summary>
		public void FindHomeTreeNode(TreeNode tnd)
		{
			do
			{
				if(((NodeData)(tnd.Tag)).IsHome())
					tv_home_node = tnd;

				if(tnd.FirstNode != null)
					FindHomeTreeNode(tnd.FirstNode);

				tnd = tnd.NextNode; 
			}
			while(tnd != null);
		}



		/// <summary>
		/// The root gets the bookcase image, a node without a URL gets the folder image, and other
		/// nodes get the page image. A home mark overrides all three. For example, a top heading
		/// marked home ends up with HOME, not BOOKCASE.
		/// </summary>
		public void AllocateImageIndex(TreeNode tnd)
		{
			NodeData ndt = (NodeData)(tnd.Tag);
			if(tnd.Parent == null)
			{
				tnd.ImageIndex	= (int)TV_IMAGE.BOOKCASE;
			}
			else if(ndt.GetLocationUrl().Equals(""))
			{
				tnd.ImageIndex	= (int)TV_IMAGE.FOLDER;
			}
			else
			{
				tnd.ImageIndex  = (int)TV_IMAGE.PAGE;
			}

			if(ndt.IsHome())
			{
				tnd.ImageIndex	= (int)TV_IMAGE.HOME;
			}
		}


		/// <summary>
		/// Clears the home mark and resets the image of tn, all of its descendants and its later
		/// siblings.
		/// </summary>
		private void MarkHomeAsNotHome(TreeNode tn)
		{
			// mark recursively
			do
			{
				NodeData ndt = (NodeData)(tn.Tag);
				if(ndt.IsHome())
					ndt.SetHome(false);

				AllocateImageIndex(tn);

				if(tn.FirstNode != null)
					MarkHomeAsNotHome(tn.FirstNode);

				tn = tn.NextNode;
			}
			while(tn != null);
		}


		public void MarkSelectedNodeAsHome()
		{
			// Starting at the first top node also covers every later top node, because
			// MarkHomeAsNotHome walks siblings. This leaves exactly one home node: the selected
			// one.
			TreeNode tnd = selected_tv.Nodes[0];
			MarkHomeAsNotHome(tnd);
			((NodeData)tv_selected_node.Tag).SetHome(true);
			tv_selected_node.ImageIndex	= (int)TV_IMAGE.HOME;
		}


		/// <summary>
		/// Builds a three-level starter collection: a default root, one heading under it, and a
		/// home page under that heading. The root is flagged as default, which
		/// IsCollectionFavourite later reads.
		/// </summary>
		public TreeNode GetDefaultRootTreeNode()
		{
			TreeNode root_node			= null;
			TreeNode child_node			= null;
			TreeNode sub_node			= null;
			NodeData nd;
			
			NodeData ndt				 = new NodeData();
			ndt.SetDefault(true);
			ndt.SetCount(2);		// how many nodes it has to save
			ndt.SetChild(true);
			root_node					= GetNewTreeNode(ndt);

			ndt							= new NodeData();
			ndt.SetChild(true);
			ndt.SetViewType(VIEWTYPE.WEBSITE);
			ndt.SetLocationName("DalvaVel");
			child_node					= GetNewTreeNode(ndt);

			nd = new NodeData();
			nd.SetHome(true);
			nd.SetLocationName("Home Page");
			nd.SetLocationUrl("http://www.dalvavel.example");
			sub_node						= GetNewTreeNode(nd);

			root_node.Nodes.Add(child_node);
			child_node.Nodes.Add(sub_node);

			return root_node;
		}


		/// <summary>
		/// Collects the view held at Controls[0] of each listed tab page, in tab order.
		/// </summary>
		public ArrayList GetOpenTreeViews()
		{
			IEnumerator en		= tv_tabpage_lst.GetEnumerator();
			TreeView	tv;
			ArrayList	al;

			al			= new ArrayList();
			if(en.MoveNext())
			{
				do
				{
					tv		= (TreeView)(((TabPage)en.Current).Controls[0]);				
					al.Add(tv);
				}
				while(en.MoveNext());
			}
			return al;
		}

		// toggles the enabled state of the open treeview that belongs to the given list view item
		public void StudySpaceProtection(ListViewItem lv_itm)
		{
			IEnumerator        en;
			TreeView		   tv;

			en = tv_tabpage_lst.GetEnumerator();
			if(en.MoveNext())
			{
				do
				{
					tv = (TreeView)(((TabPage)en.Current).Controls[0]);			
					if(((ListViewItem)tv.Tag).Equals(lv_itm))
					{
						tv.Enabled = !tv.Enabled;
						break;
					}
				}
				while(en.MoveNext());
			}
		}

		/// <summary>
		/// Finds the page opened from lv_itm and makes it the selected tab. idx counts the pages
		/// before the match, so the third page gives SelectedIndex 2. When nothing matches, the
		/// selected tab is left unchanged.
		/// </summary>
		private bool AlreadyOpen( ListViewItem lv_itm)
		{
			IEnumerator			En;
			short				idx;
			TreeView			tv;
			bool 				open;

			open	= false;
			idx		= 0;
			En		= tv_tabpage_lst.GetEnumerator();
			if(En.MoveNext())
			{
				do
				{
					tv = (TreeView)(((TabPage)En.Current).Controls[0]);

					if( ((ListViewItem)tv.Tag).Equals(lv_itm))
					{
						open = true;
						break;
					}
					idx++;
				}while( En.MoveNext());

				if( open)
				{
					tv_tab_control.SelectedIndex = idx;
				}
			}

			return open;
		}


		public void RemoveFromTabPageList(TabPage tab_page)
		{
			tv_tabpage_lst.Remove(tab_page);
		}


		public void AddNewTabPage(ListViewItem lstvw_itm)
		{
			// A collection already open only gets its tab brought forward; no second view is
			// created for it.
			if( !AlreadyOpen(lstvw_itm))
			{
				TreeView		treeview;
				TreeNode		ndcur;
				TabPage			tmpg;
				TreeNode		tn_src;
				IEnumerator		src_en;

				// The list view item's root node is the stored collection. Its children become the
				// view's top nodes.
				tn_src = (TreeNode)lstvw_itm.Tag;

                treeview	= NewTreeView();

				// Read data from node_control class into treeview
				src_en = tn_src.Nodes.GetEnumerator();
				if(src_en.MoveNext())
				{
					do
					{
						ndcur	= (TreeNode)src_en.Current;
						// This sets the images on the stored source nodes themselves before they
						// are cloned, so the stored collection changes as well.
						if(((NodeData)ndcur.Tag).IsHome()== true)
							ndcur.ImageIndex = (int)TV_IMAGE.HOME;
						else
							ndcur.ImageIndex = (int)TV_IMAGE.BOOKCASE;

						// need a clone of eveything for this treeview - indpt of the main data structure
						TreeNode new_tv = ndcur.Clone() as TreeNode;
						treeview.Nodes.Add(new_tv);
					}
					while(src_en.MoveNext());
				}
				treeview.Tag	= lstvw_itm;
				// A view-locked collection opens as a disabled view. StudySpaceProtection can
				// later toggle this.
				treeview.Enabled = !((NodeData)tn_src.Tag).IsCollectionViewLocked();	// a locked collection opens locked

				string			name;
				name			= ((NodeData)tn_src.Tag).GetTitle();
				tmpg			= NewTreeViewTabPage(name, treeview);
				tmpg.Controls.Add(treeview);
                tv_tab_control.Controls.Add(tmpg);
                
				// The new page is the last control added, so Count - 1 selects it.
				tv_tab_control.SelectedIndex = this.tv_tab_control.Controls.Count - 1;
				selected_tv = treeview;
				// Added to the list last, after the page is in the tab control, so list order
				// keeps matching tab order.
				this.tv_tabpage_lst.Add(tmpg);
			}
		}



		/// <summary>
		/// Returns the page opened from lv_itm after dropping it from the list, or null if none
		/// matches. This method does not remove the page from tv_tab_control.
		/// </summary>
		public TabPage CloseTabPage(ListViewItem lv_itm)
		{
			IEnumerator		En;
			TreeView		tv;
			TabPage			tp = null;

			En		= tv_tabpage_lst.GetEnumerator();
			if(En.MoveNext())
			{
				do
				{
					tp	= (TabPage)En.Current;
					tv = (TreeView)(tp.Controls[0]);

					if( ((ListViewItem)tv.Tag).Equals(lv_itm))
					{
						break;
					}
					else
						tp = null;

				}while( En.MoveNext());

				if(tp != null)
				{
					tv_tabpage_lst.Remove(tp);
					// if closing is the space shelf don't close the tabs
					// since they are already closed the selected tabpage will automatically change
					tv.Nodes.Clear();		// the view's clones; the shelf's collection keeps its nodes
				}
			}

			return tp;
		}


		/// <summary>
		/// Every view shares the one image list and is wired to this handler's events. The node
		/// images used throughout refer to entries in that list.
		/// </summary>
		private TreeView NewTreeView()
		{
			TreeView	tv				= new TreeView();
			tv.AllowDrop				= true;
			Color		bg_color		= tv_clr_preferences.GetStudySpaceBGColour();

			tv.BackColor				= bg_color;
			tv.BorderStyle				= System.Windows.Forms.BorderStyle.None;
			tv.Dock						= System.Windows.Forms.DockStyle.Fill;
            tv.FullRowSelect            = true;
			tv.HideSelection			= false;
			tv.ImageList				= tv_image_list;
			tv.Location					= new System.Drawing.Point(0, 0);
			tv.Name						= "TreeView";
			tv.SelectedImageIndex		= (int)TV_IMAGE.SELECTED;
			tv.Size						= new System.Drawing.Size(172, 302);
			tv.TabIndex					= 0;
			tv_tool_tip.SetToolTip(tv,"Press Right Mouse Button");

			tv.KeyPress					+= new System.Windows.Forms.KeyPressEventHandler(this.treeView_KeyPressed);
			tv.DoubleClick				+= new System.EventHandler(this.treeView_DoubleClicked);
			tv.AfterSelect				+= new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			tv.Enter					+= new System.EventHandler(this.treeView_Entered);
			tv.BeforeSelect				+= new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeSelect);
			tv.AfterLabelEdit			+= new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_LabelEdited);
			tv.DragEnter				+= new System.Windows.Forms.DragEventHandler(this.NewSiteDragEnter); 
			tv.DragDrop					+= new System.Windows.Forms.DragEventHandler(this.NewSiteDropped); 

			tv.MouseDown				+= new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown); 
	
			return tv;
		}


		private TabPage NewTreeViewTabPage(string name, TreeView treeview)
		{
			TabPage	tp						= new TabPage();

			tp.BackColor					= SystemColors.Control;
			tp.Controls.Add(treeview);
			tp.Location						= new System.Drawing.Point(4, 22);
			tp.Name							= "TabPage4Tree";
			tp.Size							= new System.Drawing.Size(172, 302);
			// Uses the list count before this page is added, so the first page gets 0, the second
			// 1, and so on.
			tp.TabIndex						= this.tv_tabpage_lst.Count;
			tp.Text							= name;
			// The page's Tag points back to its view, which the tab event handlers use to update
			// selected_tv.
			tp.Tag							= treeview;
			
			tp.Enter						+= new System.EventHandler(this.tab_pageEnter); 

			return tp;			
		}


		private void tab_pageEnter(object sender, System.EventArgs e)
		{
			TabPage tab_page = (TabPage)sender;
			selected_tv = (TreeView)tab_page.Tag;
		}

			
		/// <summary>
		/// Besides switching selected_tv, re-enables both menus and then lets Check4Protection take
		/// items away again if needed.
		/// </summary>
		private void tab_pageClicked(object sender, System.EventArgs e)
		{
			TabPage tab_page = (TabPage)sender;
			selected_tv = (TreeView)tab_page.Tag;
			menu_manager.EnableAllMenuItems("Study Place", true);
			menu_manager.EnableAllMenuItems("New", true);	
			Check4Protection();
		}
		
		private void treeView_KeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

	
		/// <summary>
		/// Acts only on nodes with a URL. Default and tailored pages open in the browser and are
		/// coloured as visited. Picture parts only show a message. Any other view type with a URL
		/// does nothing.
		/// </summary>
		private void treeView_DoubleClicked(object sender, System.EventArgs e)
		{
			TreeView	tv = sender as TreeView;

			if(tv.SelectedNode != null)
			{
				NodeData nd		= (NodeData)(tv_selected_node.Tag);
				if(!nd.GetLocationUrl().Equals(""))
				{
					if(nd.GetViewType() == VIEWTYPE.DEFAULT)
					{
						tv_browsing_manager.GoBrowsingSingle(nd);
						Color vstd_clr = tv_clr_preferences.GetVisitedColour();
						tv_selected_node.ForeColor = vstd_clr;
					}
					else	if(nd.GetViewType() == VIEWTYPE.TAILORED)
					{
						tv_browsing_manager.GoBrowsingSingle(nd);
						Color vstd_clr = tv_clr_preferences.GetVisitedColour();
						tv_selected_node.ForeColor = vstd_clr;
					}
					else	if(nd.GetViewType() == VIEWTYPE.PICTURE)
					{
						MessageBox.Show("Part of Encrypted Picture\nCan not be displayed on its own", "Encrypted Picture", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					}
				}
			}
		}


		private void treeView_LabelEdited(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			TreeView	tv = (TreeView)(sender);
			// Label editing is switched off after each edit, so another rename must turn it on
			// again.
			tv.LabelEdit = false;

			// e.Label is null when the edit is cancelled; in that case nothing is stored.
			if(e.Label != null)
			{
				NodeData ndt = (NodeData)(tv.SelectedNode.Tag);
				ndt.SetLocationName(e.Label);	

				UpdateCollection();
				Color RenameBGColour = tv_clr_preferences.GetRenameBGColour();
				tv_selected_node.BackColor = RenameBGColour;
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;
			}
		}


		private void treeView_Entered(object sender, System.EventArgs e)
		{
			selected_tv = (TreeView)sender;
			Check4Protection();
		}


		private void treeView_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			selected_tv = (TreeView)sender;
			Check4Protection();
		}


		/// <summary>
		/// A protected collection has its menus cut down to Go and Close. Separately, when only one
		/// tab exists, Close is disabled in both menus so the last view stays open.
		/// </summary>
		public void Check4Protection()
		{
			if(((NodeData)((TreeNode)((ListViewItem)selected_tv.Tag).Tag).Tag).IsCollectionProtected() == true)
			{ 
				EnforceProtection();
			}
			// needs to accomodate this situation as well
			if(tv_tab_control.Controls.Count == 1)
			{
				string str3 = "Close";
				menu_manager.DisableMenuItem("Study Place", str3);
				menu_manager.DisableMenuItem("New", str3);
			}
		}

		/// <summary>
		/// Records the selection, shows a tooltip (the comments for a heading, the notes for a
		/// page), and refreshes the node's image. It then rebuilds the menu state, and the
		/// protection check runs last so it can override what ContextMenuReset enabled.
		/// </summary>
		private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			NodeData nodedata = (NodeData)(e.Node.Tag);
			tv_selected_node = e.Node;
	
			if(nodedata.GetLocationUrl().Equals(""))
				tv_tool_tip.SetToolTip(selected_tv, nodedata.GetComments());
			else
				tv_tool_tip.SetToolTip(selected_tv, nodedata.GetNotes());

			AllocateImageIndex(e.Node);
			ContextMenuReset(e.Node);				
			Check4Protection();
		}
		

		private void treeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			System.Windows.Forms.TreeView tv = sender as System.Windows.Forms.TreeView;

			// Only a single right click opens the menu. The point is converted to screen
			// coordinates because the menu is a separate form that is moved to the cursor.
			if(e.Button == System.Windows.Forms.MouseButtons.Right && e.Clicks == 1)	
			{
				System.Drawing.Point pt = tv.PointToScreen(new Point(e.X,e.Y));
				obroto_menu_frm.Location = pt;
				obroto_menu_frm.Owner = tv.TopLevelControl as System.Windows.Forms.Form;
				menu_manager.AddOpenOBROTOMenuControl(obroto_menu_frm);
				obroto_menu_frm.Show();
				tv.TopLevelControl.Focus();
			}
		}


		// Marks the list view item of the current treeview as changed
		private void ChangeSelectedItemBackground(bool change)
		{	// Set attributes of the element changed

			if(change == true)	// change bg colour
			{
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;
			}
		}

		//this changes the colour of various elements of the UI to reflect user action or System Actions
		private void TreeViewActionUIFeedback(TreeNode tn, TV_INDICATION tv_ind)
		{
			// Chooses the colours for each indication. Most cases colour a node and also mark the
			// owning list view item as changed. DEFAULT only resets the copy node to the study
			// space background.
			switch(tv_ind)
			{
			case  TV_INDICATION.DEFAULT: // // this actually gets triggered all the time - just to clean up the colour on space - if any
				Color sp_bg_col = tv_clr_preferences.GetStudySpaceBGColour();
				tv_copy_node.BackColor = sp_bg_col;
				break;

			case  TV_INDICATION.NEW_HEADING:
				Color new_item_bg = tv_clr_preferences.GetNewItemBGColour();
				tn.BackColor = new_item_bg;
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;
				break;

			case  TV_INDICATION.NEW_SUB_HEADING:
				Color clr22221 = tv_clr_preferences.GetNewItemBGColour();
				tn.BackColor = clr22221;
				Color clr222 = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr222;
				break;

			case  TV_INDICATION.RENAME:
				Color clr23456 = tv_clr_preferences.GetRenameBGColour();
				tv_selected_node.BackColor = clr23456;
				Color clr22222 = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr22222;
				break;

			case  TV_INDICATION.COPY:
				Color clrb = tv_clr_preferences.GetCopiedBGColour();
				tv_selected_node.BackColor = clrb;
				Color clrbg = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clrbg;
				break;
			
			case  TV_INDICATION.PASTE:
				Color clr67833 = tv_clr_preferences.GetPastedBGColour();
				tv_selected_node.BackColor = clr67833;
				Color clr678 = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr678;
				break;

			case  TV_INDICATION.DELETE:
				Color clr45 = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr45;
				break;
			}//endswitch
		}


		/// <summary>
		/// Only one node is held for copying. The previous copy source gets its normal background
		/// back before the new one is highlighted.
		/// </summary>
		public void CopyRequested()
		{
			TreeNode		curtnd = tv_copy_node;
			if(curtnd != null)
			{
				Color defClr = tv_clr_preferences.GetStudySpaceBGColour();
				curtnd.BackColor = defClr;
			}

			TreeNode tnd	= tv_selected_node;
			tv_copy_node	= tnd;
			tv_indications	= TV_INDICATION.COPY;	
		
			Color c = tv_clr_preferences.GetCopiedBGColour();
			tnd.BackColor  = c;
			Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
			((ListViewItem)selected_tv.Tag).BackColor = clr;
		}


		// Gives the node its own copy of the node data, allocates its image
		// and clears any home marks below it and in its younger siblings
		private void ReAdjustBranch(TreeNode tnd)
		{
			NodeData	cln_ndt;

			// The node gets its own NodeData so that later edits to the pasted branch do not
			// change the source branch.
			cln_ndt = CloneNodeData((NodeData)tnd.Tag);
			tnd.Tag					= cln_ndt;
	
			AllocateImageIndex(tnd);

			// recursive call for the children of this node
			if(tnd.FirstNode != null)
				MarkHomeAsNotHome(tnd.FirstNode);

			// recursive call for the younger siblings - if any
			if(tnd.NextNode != null)
				MarkHomeAsNotHome(tnd.NextNode);			
		}


		/// <summary>
		/// Builds a detached copy of tv_copy_node and its whole subtree, with new NodeData objects
		/// throughout. The copied children lose their home marks, so the paste does not add a
		/// second home page. The top node gets a page image if it has no children and a folder
		/// image otherwise.
		/// </summary>
		private TreeNode PrepareForPaste()
		{
			TreeNode tnd			= new TreeNode();
			tnd.Text				= tv_copy_node.Text;

			// clone the nodedata
			tnd.Tag	= CloneNodeData((NodeData)tv_copy_node.Tag);				

			// clone the treenodes recursively - create method for cloning tree to multiple depth
			GetClonedTree(tnd, tv_copy_node);

			//adjust for home and book shelf
			if(tnd.FirstNode != null)
				ReAdjustBranch(tnd.FirstNode);

			if( tnd.Nodes.Count == 0)
				tnd.ImageIndex	= (int)TV_IMAGE.PAGE;
			else
				tnd.ImageIndex	= (int)TV_IMAGE.FOLDER;

			return tnd;
		}


		public bool PasteRequested()
		{
			TreeNode		tnd;
			bool			enabled = false;

			if(tv_copy_node != null)
			{
				tnd = PrepareForPaste();
				tv_paste_node = tnd;
				// A selected page takes the copy right after itself among its siblings. A selected
				// heading takes the copy as its first child. The parent is recorded either way.
				if(!((NodeData)tv_selected_node.Tag).GetLocationUrl().Equals(""))
				{
					int indx = tv_selected_node.Index + 1;
					tv_selected_node.Parent.Nodes.Insert(indx, tnd);
					tv_parent_node = tv_selected_node.Parent;
				}
				else
				{
					tv_selected_node.Nodes.Insert(0,tnd);
					tv_parent_node = tv_selected_node;
				}

				tv_indications	= TV_INDICATION.PASTE;

				Color c = tv_clr_preferences.GetPastedBGColour();
				tv_selected_node.BackColor  = c;
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;

				this.UpdateCollection();
				enabled = true;
			}
			else
                MessageBox.Show("Nothing to be pasted, copy first please.", "Copy & Paste", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

			return enabled;
		}


		public bool DeleteRequested()
		{
			bool				enabled = false;

			// Refuses only when the tree has exactly one top node and that node is selected, so a
			// view always keeps at least one heading.
			if(!(selected_tv.Nodes.Count == 1 && tv_selected_node.Parent == null))
			{
				enabled	= true;
				// A node with children needs confirmation; Cancel leaves the tree untouched and
				// returns false.
				if(tv_selected_node.Nodes.Count > 0 && MessageBox.Show("More than one item to be deleted", "Information Deletion", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel)
					enabled = false;
				else
				{
					// The index and parent are recorded before Remove, because Remove clears the
					// node's Parent and Index.
					tv_del_indx		= (short)tv_selected_node.Index;
					tv_del_node		= tv_selected_node;
					tv_parent_node	= tv_selected_node.Parent;
					tv_selected_node.Remove();
					tv_indications	= TV_INDICATION.DELETE;
					Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
					((ListViewItem)selected_tv.Tag).BackColor = clr;
					UpdateCollection();
				}
			}

			return enabled;
		}


		/// <summary>
		/// Undoes only the action recorded in tv_indications, then resets it to DEFAULT and
		/// rebuilds the collection. It always clears the copy highlight first.
		/// </summary>
		public void UndoRequested()
		{
			Color defClr = tv_clr_preferences.GetStudySpaceBGColour();
			if(tv_copy_node != null)
				tv_copy_node.BackColor = defClr;

			switch(tv_indications)
			{
				case TV_INDICATION.DELETE:
					(tv_parent_node == null ? selected_tv.Nodes : tv_parent_node.Nodes).Insert(tv_del_indx, tv_del_node);	// a top heading has no parent
					tv_del_node = null;
					break;
				
				case TV_INDICATION.PASTE:
					tv_paste_node.Remove();
					tv_copy_node = null;
					break;

				case TV_INDICATION.COPY:
					tv_copy_node = null;
					break;
			}

			tv_indications	= TV_INDICATION.DEFAULT;

			this.UpdateCollection();
		}

		// removes all tabpages containing the treeviews
		public void RemoveAllTreeViews()
		{
			// Clears the tab control and the page list together, so the two stay in step.
			tv_tab_control.Controls.Clear();

			tv_tabpage_lst.Clear();
		}


		
		public void EnableAllMenuItems()
		{
			menu_manager.EnableAllMenuItems("Study Place", true);
			menu_manager.EnableAllMenuItems("New", true);	
		}


		// if any of the treeviews is protected from any changes
		private void EnforceProtection()
		{	
			// Disables every Study Place item first, then re-enables only Go and Close.
			menu_manager.EnableAllMenuItems("Study Place", false);
			menu_manager.EnableMenuItem("Study Place", "Go");
			menu_manager.EnableMenuItem("Study Place", "Close");
		}

		public void DisableMenuItem(string name)
		{
			menu_manager.DisableMenuItem("Study Place", name);
			menu_manager.DisableMenuItem("New", name);	
		}

		// new updated on 21/8/4
		private void ContextMenu4EP(TreeNode tnd)
		{
			// Used for picture-type nodes. Items are only disabled here, since ContextMenuReset
			// has already enabled everything.
			DisableMenuItem("New");
			DisableMenuItem("Bookmark");
			DisableMenuItem("Paste");

			// check for the parent Node - if it is EP then remove the delete all together - for 
			//	individual pages
			if(tnd.Parent != null && ((NodeData)tnd.Parent.Tag).GetViewType() == VIEWTYPE.PICTURE)
					DisableMenuItem("Delete");

			DisableMenuItem("Go");
			DisableMenuItem("Go-Filmstrip");
			DisableMenuItem("Bind");
			DisableMenuItem("Bind As");

			// only a node with exactly 36 children keeps the editing items enabled
			if(tnd.Nodes.Count != 36)
			{
				DisableMenuItem("Edit");
				DisableMenuItem("Rename");
				DisableMenuItem("Properties");
				DisableMenuItem("Encrypted Picture");
			}
		}


		/// <summary>
		/// Starts from a fully enabled menu each time, so nothing disabled for a previous selection
		/// carries over. Items are then removed according to the node's kind: picture node, heading
		/// (top or nested), or page.
		/// </summary>
		private void ContextMenuReset(TreeNode tn)
		{
			menu_manager.EnableAllMenuItems("Study Place", true);
			menu_manager.EnableAllMenuItems("New", true);	

			NodeData nd			= (NodeData)(tn.Tag);

			if(nd.GetViewType() == VIEWTYPE.PICTURE)
			{
				ContextMenu4EP(tn);
			}
			else
			{
				DisableMenuItem("Encrypted Picture");

				if(nd.GetLocationUrl().Equals(""))				// subject - folder
				{
					if(tn.Parent == null)
						DisableMenuItem("Tailored Page");
					else
					{
						DisableMenuItem("Heading");
						DisableMenuItem("Tailored Page");
					}
				}	
				else											// Site - primary
				{
					DisableMenuItem("Heading");
					DisableMenuItem("Sub Heading");
					DisableMenuItem("Go");
					DisableMenuItem("Go-Filmstrip");
					DisableMenuItem("Bind");
					DisableMenuItem("Bind As");
				}
			}

			// The last open tab and the favourite (default) collection cannot be closed.
			if(tv_tab_control.Controls.Count == 1 || IsCollectionFavourite())
			{
				DisableMenuItem("Close");
			}
		}


		// in case you need a change in the selected treeview
		public void SetSelectedTreeView(TreeView sel_tv)
		{
			selected_tv = sel_tv;
		}


		public TreeView GetSelectedTreeView()
		{
			return selected_tv;
		}

		private void NewSiteDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Accepts only drags whose payload is a NodeData object, and shows the copy cursor for
			// them.
			e.Effect = e.Data.GetDataPresent(typeof(NodeData)) ? DragDropEffects.Copy : DragDropEffects.None;
		}

		public bool IsCollectionProtected()
		{
			bool prot = false;
			// Reads the protection flag from the header NodeData of the collection shown in
			// selected_tv.
			if(((NodeData)((TreeNode)((ListViewItem)selected_tv.Tag).Tag).Tag).IsCollectionProtected() == true)
				prot=true;

			return prot;
		}

		public bool IsCollectionFavourite()
		{
			bool def = false;
			// The favourite is the collection whose header is marked default, like the one
			// GetDefaultRootTreeNode builds.
			if(((NodeData)((TreeNode)((ListViewItem)selected_tv.Tag).Tag).Tag).IsDefault() == true)
				def = true;

			return def;
		}

		private bool IsDropAllowed(TreeView trVw)
		{
			bool		dropallowed = true;
			if( ((NodeData)trVw.SelectedNode.Tag).GetViewType() == VIEWTYPE.PICTURE)
				dropallowed = false;

			return dropallowed;
		}


		private void NewSiteDropped(object sender, System.Windows.Forms.DragEventArgs e)
		{

			// The drop goes relative to the view's selected node, not the node under the cursor.
			TreeView trVw = sender as TreeView;

			// do not drop anything into EP view type
			if(!this.IsCollectionProtected() && ((NodeData)trVw.SelectedNode.Tag).GetViewType() != VIEWTYPE.PICTURE)
			{
				TreeNode	new_tn;
				NodeData	new_nd;

				new_nd = e.Data.GetData(typeof(NodeData)) as NodeData;

				new_tn = new TreeNode();
				new_tn.ImageIndex	= (int)TV_IMAGE.PAGE;
				new_tn.Text			= new_nd.GetLocationName();
				new_tn.Tag			= new_nd;

				// The placement rules match AddNewTailoredPage. A selected top node takes the item
				// as its first child. Below the top, a selected heading appends it as a child, and
				// a selected page gets it placed right after itself. Both of these need the parent
				// to be a heading.
				if(trVw.SelectedNode.Parent != null)	// got to be a sub not a top node
				{
					if( ((NodeData)(trVw.SelectedNode.Parent.Tag)).GetLocationUrl().Equals(""))	// parent is a heading- subject..
					{
						if( ((NodeData)(trVw.SelectedNode.Tag)).GetLocationUrl().Equals(""))	// child dropped onto is subject
							trVw.SelectedNode.Nodes.Add(new_tn);
						else																	// child dropped onto is a site
							trVw.SelectedNode.Parent.Nodes.Insert(trVw.SelectedNode.Index+1, new_tn);
					}
				}
				else	// bw single item onlyindex 0
					trVw.SelectedNode.Nodes.Insert(0, new_tn);
			
				UpdateCollection();
				Color new_item_bg = tv_clr_preferences.GetNewItemBGColour();
				new_tn.BackColor = new_item_bg;
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;
			}
			else
			{
                MessageBox.Show("Protected place, can not be modified", "Protection Enforced", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}

			// The effect is reset after handling, whether or not anything was added.
			e.Effect = DragDropEffects.None;
		}

		// Add a new tailored page next to or under the current selected item of the tree
		public void AddNewTailoredPage()
		{
			TreeView	tv = this.selected_tv;
			// Refused for protected collections and when a picture node is selected.
			if(!this.IsCollectionProtected() && ((NodeData)tv.SelectedNode.Tag).GetViewType() != VIEWTYPE.PICTURE)
			{
				TreeNode	tn_tailored;
				NodeData	nd_tailored;

				nd_tailored						= new NodeData();
				nd_tailored.SetViewType(VIEWTYPE.TAILORED);
				nd_tailored.SetLocationName("Tailored Page");
				// The non-empty URL makes the rest of the handler treat this node as a page rather
				// than a heading.
				nd_tailored.SetLocationUrl("Multiple URLs");
				nd_tailored.SetTitle("Tailored Page");

				tn_tailored				= new TreeNode();
				tn_tailored.ImageIndex	= (int)TV_IMAGE.PAGE;
				tn_tailored.Text		= nd_tailored.GetLocationName();
				tn_tailored.Tag			= nd_tailored;
				
				//We add a new item as the first node or last one
				if(tv.SelectedNode.Parent != null)	// got to be a sub not a top node
				{
					if( ((NodeData)(tv.SelectedNode.Parent.Tag)).GetLocationUrl().Equals(""))	// parent is a heading- subject..
					{
						if( ((NodeData)(tv.SelectedNode.Tag)).GetLocationUrl().Equals(""))		// child dropped onto is subject
							tv.SelectedNode.Nodes.Add(tn_tailored);
						else																	// child dropped onto is a site
							tv.SelectedNode.Parent.Nodes.Insert(tv.SelectedNode.Index+1, tn_tailored);
					}
				}
				else // single item only index 0
					tv.SelectedNode.Nodes.Insert(0, tn_tailored);

				this.UpdateCollection();
				Color new_item_bg = tv_clr_preferences.GetNewItemBGColour();
				tn_tailored.BackColor = new_item_bg;
				Color clr = tv_clr_preferences.GetShelfItemDataChangeBGColour();
				((ListViewItem)selected_tv.Tag).BackColor = clr;
			}
			else
			{
                MessageBox.Show("Protected place, can not be modified", "Protection Enforced", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}


		/// <summary>
		/// Copies the children of hd_tnd recursively under parent, giving each copy its own
		/// NodeData and a folder or page image chosen by its URL. hd_tnd itself is not copied, and
		/// parent is returned so the call can be chained.
		/// </summary>
		public TreeNode GetClonedTree(TreeNode parent, TreeNode hd_tnd)
		{
			// copies the children of hd_tnd under parent, each with its own node data
			TreeNode	new_tn;
			NodeData	new_nd;

			IEnumerator en	= hd_tnd.Nodes.GetEnumerator();
			if(en.MoveNext())
			{
				do			
				{
					TreeNode tn		= en.Current as TreeNode;

					new_tn			= new TreeNode();
					new_nd			= tn.Tag as NodeData;

					new_tn.Text		= new_nd.GetLocationName();
					if(new_nd.GetLocationUrl().Equals(""))
						new_tn.ImageIndex	= (int)TV_IMAGE.FOLDER;
					else
						new_tn.ImageIndex	= (int)TV_IMAGE.PAGE;
					new_tn.Tag		= CloneNodeData(new_nd);

					parent.Nodes.Add(new_tn);
					if(tn.FirstNode != null)
						GetClonedTree(new_tn, tn);
				}
				while(en.MoveNext());
			}

			return parent;
		}

	}
}
