/*
 * Runs the browsing that menus and study places ask for, through browser packs whose events all
 * feed back into this manager. Each Go method builds packs, shows them in the single or multiple
 * panel, records them as a session with the movement handler and then navigates, so the view and
 * the history exist before the first page arrives. Navigation events from every browser flow
 * through one shared regulator and one pack lookup table. Back and forward re-show a stored
 * session's packs without reloading. The filmstrip and encrypted pictures replace the single
 * panel's content and start no session.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

namespace DalvaVel
{
	/// <summary>
	/// Does the browsing that the menus and the study places ask for: one browser pack in the
	/// single panel, a pack per site of a heading in the multiple panel, a filmstrip of a heading's
	/// sites, tailored pages and encrypted pictures. Each Go is a browsing session that the
	/// movement handler keeps for back and forward.
	/// </summary>
	public class BrowsingManager
	{
		private DisplayHandler		display_handler;
		private MovementHandler		movement_handler;
		private HistoryKeeper		history_keeper;
		private Panel				single_panel;
		private Panel				multiple_panel;
		private ImageList			pack_images;
		/// <summary>
		/// Shared by every pack: each navigation start, completion, error and closed browser is
		/// reported to this one regulator.
		/// </summary>
		private BrowsingRegulator	browsing_regulator;
		private Hashtable			browser_packs;		// WebBrowser -> BrowserPack
		private ArrayList			multiple_packs;		// packs of the multiple view now shown

		public BrowsingManager(DisplayHandler display, MovementHandler movement, HistoryKeeper history,
							   Panel single, Panel multiple, ImageList pack_img_lst)
		{
			display_handler		= display;
			movement_handler	= movement;
			history_keeper		= history;
			single_panel		= single;
			multiple_panel		= multiple;
			pack_images			= pack_img_lst;
			// The regulator starts with an unsignalled event.
			browsing_regulator	= new BrowsingRegulator(new ManualResetEvent(false));
			browser_packs		= new Hashtable();
			multiple_packs		= new ArrayList();
		}

		// browses the node in the single browser panel
		public void GoBrowsingSingle(NodeData nd)
		{
			// The pack is shown and recorded as a session before any page is requested, so the
			// busy colour and back/forward cover even a navigation that fails at once.
			BrowserPack bpk = NewBrowserPack(nd);
			ArrayList list = new ArrayList();
			list.Add(bpk);

			ShowSingle(bpk);
			NewSession(list);

			if(nd.GetViewType() == VIEWTYPE.TAILORED)
			{
				bpk.SetFeedback(SIGNAL.BUSY);
				// Setting DocumentText loads a skeleton page as about:blank;
				// Browser_DocumentCompleted spots that address and hands the browser to the
				// tailored-page engine.
				bpk.GetBrowser().DocumentText = GetTailoredDocString(nd.GetStyleSheetName());
			}
			else
				Navigate(bpk, nd.GetLocationUrl());
		}

		// browses every site under the heading in the multiple browser panel, laid out as the
		// heading's layout says
		public void GoBrowsingMultiple(TreeNode heading)
		{
			NodeData header = (NodeData)heading.Tag;
			ArrayList list = new ArrayList();
			// Only the heading's direct children are taken, and only those IsSite accepts.
			IEnumerator en = heading.Nodes.GetEnumerator();
			while(en.MoveNext())
			{
				TreeNode tnd = (TreeNode)en.Current;
				NodeData nd = (NodeData)tnd.Tag;
				if(!IsSite(nd))
					continue;
				BrowserPack bpk = NewBrowserPack(nd);
				bpk.SetGroupHeader(header);
				bpk.SetTreeNode(tnd);
				list.Add(bpk);
			}
			// With no site child, nothing changes: the current view and the history stay as they
			// were.
			if(list.Count == 0)
				return;

			// Earlier packs are hidden rather than removed, so ShowAgain can later show the same
			// wrapper panels again.
			HideMultiple();
			multiple_packs = list;
			display_handler.ArrangeDisplay(list);
			display_handler.BringToFront(VIEWTYPE.VW_MULTIPLE);
			NewSession(list);

			IEnumerator pk_en = list.GetEnumerator();
			while(pk_en.MoveNext())
			{
				BrowserPack bpk = (BrowserPack)pk_en.Current;
				Navigate(bpk, bpk.GetNodeData().GetLocationUrl());
			}
		}

		// a heading's child that is browsed with it: a plain site, not a heading, tailored page or picture
		private static bool IsSite(NodeData nd)
		{
			// A heading has an empty address and is skipped; a tailored page or picture is skipped
			// by its view type even if it has an address.
			return !nd.GetLocationUrl().Equals("") && nd.GetViewType() == VIEWTYPE.DEFAULT;
		}

		// shows the heading's sites side by side in a linear browser
		public void GoFilmstrip(TreeNode heading)
		{
			ArrayList urls = new ArrayList();
			IEnumerator en = heading.Nodes.GetEnumerator();
			while(en.MoveNext())
			{
				NodeData nd = (NodeData)((TreeNode)en.Current).Tag;
				if(IsSite(nd))
					urls.Add(nd.GetLocationUrl());
			}
			if(urls.Count == 0)
				return;

			// Only the addresses go to the linear browser: no packs and no session are made, so
			// back and forward never return to a filmstrip.
			LinearBrowser lbr = new LinearBrowser();
			lbr.Dock = DockStyle.Fill;
			single_panel.Controls.Clear();
			single_panel.Controls.Add(lbr);
			lbr.Initialize(urls, true, true);
			display_handler.BringToFront(VIEWTYPE.VW_SINGLE);
		}

		// puts the 36 pieces of an encrypted picture back in the order the key gives and shows the
		// picture in the single panel; the piece file at place i holds the piece whose index is
		// key[i] - '7'
		public void ShowEncryptedPicture(TreeNode picture, string key)
		{
			NodeData nd = (NodeData)picture.Tag;
			int width = nd.GetWidth(), height = nd.GetHeight();
			// Integer division: a 600 x 400 picture gives 100 x 66 pieces, and any remainder
			// pixels at the right and bottom stay blank.
			int piece_width = width / 6, piece_height = height / 6;
			Bitmap bmp = new Bitmap(width, height);
			Graphics g = Graphics.FromImage(bmp);
			int i = 0;
			IEnumerator en = picture.Nodes.GetEnumerator();
			// Stops at whichever ends first, the child nodes or the key characters.
			while(en.MoveNext() && i < key.Length)
			{
				NodeData pnd = (NodeData)((TreeNode)en.Current).Tag;
				// A key character 8 above '7' gives k = 8, placed at column 8 % 6 = 2 and row 8 /
				// 6 = 1, i.e. at (2 * piece_width, piece_height); each piece is drawn at its own
				// size, not scaled to the piece cell.
				int k = key[i] - '7';
				// The child's location is read as a file path, and the using block frees each
				// piece file as soon as it is drawn.
				using(Image img = Image.FromFile(pnd.GetLocationUrl()))
					g.DrawImage(img, new Rectangle((k % 6) * piece_width, (k / 6) * piece_height, img.Width, img.Height));
				i++;
			}
			g.Dispose();

			PictureBox pbx = new PictureBox();
			// The bitmap outlives this method as the picture box's image.
			pbx.Image = bmp;
			pbx.SizeMode = PictureBoxSizeMode.AutoSize;
			Panel pnl = new Panel();
			pnl.AutoScroll = true;
			pnl.Dock = DockStyle.Fill;
			pnl.Controls.Add(pbx);
			single_panel.Controls.Clear();
			single_panel.Controls.Add(pnl);
			display_handler.BringToFront(VIEWTYPE.VW_SINGLE);
		}

		public void MoveForward()
		{
			// The movement handler chooses which stored session to show; ShowAgain only displays
			// it.
			ShowAgain(movement_handler.MoveForward());
		}

		public void MoveBackward()
		{
			ShowAgain(movement_handler.MoveBackward());
		}

		// hides or shows the control panels of the packs in the multiple view
		public void SwitchControlPanels()
		{
			display_handler.SwitchMCPVisibility(multiple_packs);
		}

		private void NewSession(ArrayList list)
		{
			// A new session is registered first and then added to the served list.
			movement_handler.NewBrowsingInitiated(list);
			movement_handler.AddBrowsingServedList();
		}

		// shows the packs of a session kept by the movement handler
		private void ShowAgain(ArrayList list)
		{
			// A session without a group header came from the single view; it holds one pack, so
			// only the first is shown.
			BrowserPack first = (BrowserPack)list[0];
			if(first.GetGroupHeader() == null)
			{
				ShowSingle(first);
				return;
			}
			HideMultiple();
			multiple_packs = list;
			IEnumerator en = list.GetEnumerator();
			while(en.MoveNext())
				((BrowserPack)en.Current).GetWrapperPanel().Show();
			display_handler.BringToFront(VIEWTYPE.VW_MULTIPLE);
		}

		private void ShowSingle(BrowserPack bpk)
		{
			// Clearing removes the previous content from the panel without disposing it, so an
			// older pack can be shown again later.
			single_panel.Controls.Clear();
			bpk.GetWrapperPanel().Dock = DockStyle.Fill;
			single_panel.Controls.Add(bpk.GetWrapperPanel());
			display_handler.BringToFront(VIEWTYPE.VW_SINGLE);
		}

		private void HideMultiple()
		{
			IEnumerator en = multiple_panel.Controls.GetEnumerator();
			while(en.MoveNext())
				((Control)en.Current).Hide();
		}

		private BrowserPack NewBrowserPack(NodeData nd)
		{
			BrowserPack bpk = new BrowserPack(nd, nd.GetLocationUrl(), pack_images);
			WebBrowser br = bpk.GetBrowser();
			// Every browser ever made stays in this table; Close only hides its pack.
			browser_packs[br] = bpk;

			br.Navigating			+= new WebBrowserNavigatingEventHandler(Browser_Navigating);
			br.DocumentCompleted	+= new WebBrowserDocumentCompletedEventHandler(Browser_DocumentCompleted);
			br.EncryptionLevelChanged += new EventHandler(Browser_EncryptionLevelChanged);

			bpk.GetUrlCombo().KeyPress				+= new KeyPressEventHandler(UrlCombo_KeyPressed);
			bpk.GetUrlCombo().SelectionChangeCommitted += new EventHandler(UrlCombo_Chosen);
			bpk.GetBackwardButton().Click	+= new EventHandler(BtnBackward_Click);
			bpk.GetForwardButton().Click	+= new EventHandler(BtnForward_Click);
			bpk.GetReloadButton().Click		+= new EventHandler(BtnReload_Click);
			bpk.GetCancelButton().Click		+= new EventHandler(BtnCancel_Click);
			bpk.GetCloseButton().Click		+= new EventHandler(BtnClose_Click);
			return bpk;
		}

		private BrowserPack GetBrowserPack(Control cntrl)
		{
			// a pack's control lies in its control panel, whose parent holds the browser panel
			Panel wrapper = (Panel)cntrl.Parent.Parent;
			IEnumerator en = browser_packs.Values.GetEnumerator();
			while(en.MoveNext())
			{
				BrowserPack bpk = (BrowserPack)en.Current;
				if(bpk.GetWrapperPanel() == wrapper)
					return bpk;
			}
			return null;
		}

		private void Navigate(BrowserPack bpk, string url_str)
		{
			WebBrowser br = bpk.GetBrowser();
			try
			{
				// Busy is shown and the regulator told before the request; if Navigate throws,
				// both are moved to the error state instead.
				bpk.SetFeedback(SIGNAL.BUSY);
				browsing_regulator.BrowsingStart(br);
				br.Navigate(url_str);
			}
			catch(Exception)
			{
				bpk.SetFeedback(SIGNAL.GEN_ERR);
				browsing_regulator.BrowsingError(br);
			}
		}

		private string GetTailoredDocString(string css_name)
		{
			// The skeleton page links the named stylesheet from the CSSs folder under the current
			// directory at call time (x.css gives <cwd>\CSSs\x.css), opens links in a new window
			// through the base target and gives the body the class global.
			return "<html>\n<head>\n<base target=\"_blank\">\n" +
				"<LINK rel=\"stylesheet\" href=\"" + Path.Combine(Path.Combine(Directory.GetCurrentDirectory(), "CSSs"), css_name) +
				"\" type=\"text/css\" >\n</head>\n<body class=\"global\">\n" +
				"<div style=\"position:absolute; top:0px; left:0px\"></div>\n</body>\n</html>\n";
		}

		private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			// Raised for every navigation, including links followed inside a page and the pack's
			// back, forward and reload buttons, so each one turns the pack busy.
			WebBrowser br = (WebBrowser)sender;
			((BrowserPack)browser_packs[br]).SetFeedback(SIGNAL.BUSY);
			browsing_regulator.BrowsingStart(br);
		}

		private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			WebBrowser br = (WebBrowser)sender;
			BrowserPack bpk = (BrowserPack)browser_packs[br];
			NodeData nd = bpk.GetNodeData();

			browsing_regulator.BrowsingComplete(br);
			bpk.SetFeedback(SIGNAL.NAV_CMP);
			// The about:blank check tells the tailored skeleton page from any later page;
			// returning here keeps the skeleton out of the address box and the history.
			if(nd.GetViewType() == VIEWTYPE.TAILORED && br.Url.AbsoluteUri.StartsWith("about:blank"))
			{
				TPEngine engine = new TPEngine();
				engine.FetchTailoredPage(br, nd.GetTailoredData(), bpk.GetBrowsingFeedback(), bpk.GetUrlCombo());
				return;
			}
			bpk.GetUrlCombo().Text = br.Url.AbsoluteUri;
			history_keeper.KeepForHistory(br, br.DocumentTitle, br.Url.AbsoluteUri);
		}

		private void Browser_EncryptionLevelChanged(object sender, EventArgs e)
		{
			WebBrowser br = (WebBrowser)sender;
			((BrowserPack)browser_packs[br]).SetSecurityFeedbackTooltip(br.EncryptionLevel);
		}

		private void UrlCombo_KeyPressed(object sender, KeyPressEventArgs e)
		{
			// Enter in the address box acts as choosing an entry from its list.
			if(e.KeyChar == '\r')
				UrlCombo_Chosen(sender, e);
		}

		private void UrlCombo_Chosen(object sender, EventArgs e)
		{
			ComboBox combo = (ComboBox)sender;
			BrowserPack bpk = GetBrowserPack(combo);
			// A typed address is added at the top of the list only once.
			if(!combo.Items.Contains(combo.Text))
				combo.Items.Insert(0, combo.Text);
			// The browser's browsing type is set to TYPED before navigating, ahead of the page
			// that will complete.
			history_keeper.SetBrowsingType(bpk.GetBrowser(), "TYPED");
			Navigate(bpk, combo.Text);
		}

		private void BtnBackward_Click(object sender, EventArgs e)
		{
			GetBrowserPack((Control)sender).GetBrowser().GoBack();
		}

		private void BtnForward_Click(object sender, EventArgs e)
		{
			GetBrowserPack((Control)sender).GetBrowser().GoForward();
		}

		private void BtnReload_Click(object sender, EventArgs e)
		{
			GetBrowserPack((Control)sender).GetBrowser().Refresh();
		}

		private void BtnCancel_Click(object sender, EventArgs e)
		{
			BrowserPack bpk = GetBrowserPack((Control)sender);
			// Stop is followed by INTERRUPTED so the pack does not stay busy.
			bpk.GetBrowser().Stop();
			bpk.SetFeedback(SIGNAL.INTERRUPTED);
		}

		private void BtnClose_Click(object sender, EventArgs e)
		{
			BrowserPack bpk = GetBrowserPack((Control)sender);
			// The pack is only hidden and stays in browser_packs; the regulator is told its
			// browser is no longer available.
			browsing_regulator.BrowserNotAvailable(bpk.GetBrowser());
			bpk.GetWrapperPanel().Hide();
		}
	}
}
