/*
 * Hosts a horizontal row of web browsers that the user scrolls through, one panel-width each, with
 * a bottom strip of small status indicators and a red marker showing which browser is in view. One
 * of the public Initialize overloads must run first: each resets the shared lists through
 * InitializePrivateData, then builds packs with GetNewBrowserPack (which wires browser and button
 * events) and places them with InsertBrowser. InsertBrowser and RemoveBrowser keep
 * browser_pack_List, indktrs_list and the first entries of PProgress.Controls in the same
 * left-to-right order, so one index refers to the same browser everywhere. Browser and button
 * events find their pack through the GetBrowserPack lookups and end in ReportBrowsingEvent. That
 * method informs the BrowsingRegulator, signals the shared ManualResetEvent on completion or
 * error, recolours the browser's indicator and rewrites its tooltip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DalvaVel
{
	/// <summary>
	/// Summary description for LinearBrowser.
	/// </summary>
	public class LinearBrowser : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Icons for the browser packs; the hover handlers read images 8 and 9 from it by index.
		/// </summary>
		private System.Windows.Forms.ImageList imageList;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Fills the control and holds PLinearBrowser (fill) above PProgressBase (a 40 pixel strip
		/// docked to the bottom).
		/// </summary>
		private Panel panel1;
		/// <summary>
		/// Scrollable host in which the wrapper panels sit side by side; its AutoScrollPosition
		/// drives both panel placement and the position marker.
		/// </summary>
		private Panel PLinearBrowser;
		private Panel PProgressBase;
		/// <summary>
		/// Holds the indicator strip and the New and Home buttons that SetNewButton and
		/// SetNewHomeButton place near its right edge.
		/// </summary>
		private Panel PProgressInnerBase;
		/// <summary>
		/// Indicator strip: ReOrganizeIndicators resizes it to 9 pixels per browser plus 2, and the
		/// marker label is added on top of the indicators.
		/// </summary>
		private Panel PProgress;

		private BrowserPack browser_pack;                   // Browser pack for initial display
		/// <summary>
		/// Packs in left-to-right order; a pack's index here is its browser position, its indicator
		/// index and the basis of its horizontal offset.
		/// </summary>
		private ArrayList browser_pack_List;                // List of browser packs

		private ArrayList String_list;                      // List of url strings supplied by the user

		/// <summary>
		/// Created with the designer container in InitializePrivateData, so it is disposed together
		/// with that container.
		/// </summary>
		private ToolTip toolTip;                            // Tooltip to be used by Progress control
		private BrowsingFeedback brFeedback;

		private ImageList il4Browsing;
		private Rectangle dragBoxFromMouseDown;
		private BrowsingRegulator browsingRegulator;
		private Queue browsing_queue;
		private short br_position;
		/// <summary>
		/// One indicator panel per browser, kept at the same index as the matching pack in
		/// browser_pack_List.
		/// </summary>
		private ArrayList indktrs_list;                     // List of status indicators
		/// <summary>
		/// Created unsignalled and shared with the BrowsingRegulator; ReportBrowsingEvent sets it
		/// on completion or error, and DisposeComponents closes it.
		/// </summary>
		private ManualResetEvent mr_event;
		private String keep_url_str;
		/// <summary>
		/// Client size of the browser area as "WxH", for example "243x167", shown as a tooltip on
		/// each pack.
		/// </summary>
		private String size_tip_str;
		/// <summary>
		/// True while control panels are shown; SwitchLCPVisibility reads it and then flips it.
		/// </summary>
		private bool pnlState;
		/// <summary>
		/// Horizontal gap in pixels between neighbouring browser panels, set to 4 in
		/// InitializePrivateData.
		/// </summary>
		private short BROWSER_PANEL_GAP;
		/// <summary>
		/// Addresses typed by the user, newest first; AddOldUrls copies them into the address box
		/// of each new pack.
		/// </summary>
		private ArrayList typed_url_list;
		private System.IO.FileStream fs;
		/// <summary>
		/// True only while StatusText_Changed writes an address box, so CBLUrl_IndexValueChanged
		/// does not treat that write as a user selection.
		/// </summary>
		private bool status_text_changed;
		/// <summary>
		/// Current position marker; PlaceBrowserMarker disposes it and makes a new one each time.
		/// </summary>
		private Label lbl_br_pos_indktr;
		/// <summary>
		/// Pool of prepared browsers consumed by GetInitializedBrowser and refilled by
		/// CreateInitializedBrowsers.
		/// </summary>
		private ArrayList IntzdBrowserList;
		/// <summary>
		/// Blank HTML page built by InitializeBaseDocString and loaded into each pooled browser.
		/// </summary>
		private String baseDocStr;
		private short  current_br_position;
		/// <summary>
		/// Link address taken from the browser status text while the pointer is over a link;
		/// OpenInNewWindow uses it on Ctrl-click and then clears it.
		/// </summary>
		private String urlStr4NewWindow;

		private bool   markerB;                             // marker is being displayed
		private bool   control_buttonsB;                    // control_buttons status indicator is being displayed
		/// <summary>
		/// Cleared by HideCloseButton so packs created later by BtnGoNew_Click hide their close
		/// button too.
		/// </summary>
		private bool   close_buttonB;
		private bool   stringsB;                            // nas url strings specified

		/// <summary>
		/// Builds the designer layout and sets the default look flags. The lists and browsers are
		/// only created by an Initialize overload, which the caller must call before using the
		/// control.
		/// </summary>
		public LinearBrowser()
		{
			// This call is required by the designer.
			bool initialized = false;
			try
            {
                InitializeComponent();

                InitializeLBCType();
                initialized = true;
            }
            finally
            {
				// When either setup call throws, the partly built control is disposed before the
				// exception leaves the constructor.
				if(!initialized)
					base.Dispose(true);
            }
		}

		#region Component Designer generated code
		/// <summary>
		/// Releases the designer container, which also owns imageList and the tooltip, and closes
		/// the shared event.
		/// </summary>
		private void DisposeComponents()
		{
			if (components != null) 
			{
				components.Dispose();
			}
			if (mr_event != null)
				mr_event.Close();
		}
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinearBrowser));
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.PLinearBrowser = new System.Windows.Forms.Panel();
			this.PProgressBase = new System.Windows.Forms.Panel();
			this.PProgressInnerBase = new System.Windows.Forms.Panel();
			this.PProgress = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.PProgressBase.SuspendLayout();
			this.PProgressInnerBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "bkwd_il4.ico");
			this.imageList.Images.SetKeyName(1, "frwd_il4.ico");
			this.imageList.Images.SetKeyName(2, "reload_il4.ico");
			this.imageList.Images.SetKeyName(3, "cancel_il4.ico");
			this.imageList.Images.SetKeyName(4, "gonew_il4.ico");
			this.imageList.Images.SetKeyName(5, "close_il4.ico");
            this.imageList.Images.SetKeyName(6, "linear_browsing.ico");
			this.imageList.Images.SetKeyName(7,"home.ico");
            this.imageList.Images.SetKeyName(8, "linear_browsing_sel.ico");
            this.imageList.Images.SetKeyName(9, "home_sel.ico");
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.PLinearBrowser);
			this.panel1.Controls.Add(this.PProgressBase);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(243, 207);
			this.panel1.TabIndex = 0;
			// 
			// PLinearBrowser
			// 
			this.PLinearBrowser.AutoScroll = true;
			this.PLinearBrowser.AutoSize = true;
            this.PLinearBrowser.BackColor = Color.FromArgb(255,255,128);
			this.PLinearBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PLinearBrowser.Location = new System.Drawing.Point(0, 0);
			this.PLinearBrowser.Name = "PLinearBrowser";
			this.PLinearBrowser.Size = new System.Drawing.Size(243, 167);
			this.PLinearBrowser.TabIndex = 1;
			// 
			// PProgressBase
			// 
			this.PProgressBase.Controls.Add(this.PProgressInnerBase);
			this.PProgressBase.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PProgressBase.Location = new System.Drawing.Point(0, 167);
			this.PProgressBase.Name = "PProgressBase";
			this.PProgressBase.Size = new System.Drawing.Size(243, 40);
			this.PProgressBase.TabIndex = 0;
			// 
			// PProgressInnerBase
			// 
			this.PProgressInnerBase.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.PProgressInnerBase.Controls.Add(this.PProgress);
			this.PProgressInnerBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PProgressInnerBase.Location = new System.Drawing.Point(0, 0);
			this.PProgressInnerBase.Name = "PProgressInnerBase";
			this.PProgressInnerBase.Size = new System.Drawing.Size(243, 40);
			this.PProgressInnerBase.TabIndex = 0;
			// 
			// PProgress
			// 
			this.PProgress.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
			this.PProgress.Location = new System.Drawing.Point(22, 6);
			this.PProgress.Name = "PProgress";
			this.PProgress.Size = new System.Drawing.Size(126, 19);
			this.PProgress.TabIndex = 0;
			// 
			// LinearBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Name = "LinearBrowser";
			this.Size = new System.Drawing.Size(243, 207);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.PProgressBase.ResumeLayout(false);
			this.PProgressInnerBase.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Opens one browser for each address in the list. The progress strip and control panels
		/// are hidden only when both flags are false.
		/// </summary>
		public void Initialize(ArrayList String_list, bool PPB, bool CntrlP)
		{
			LinearBrowserWithStrings(String_list, PPB, CntrlP);
		}

		/// <summary>
		/// Opens one empty browser; passing false collapses the progress strip to zero height.
		/// </summary>
		public void Initialize(bool PPB)
		{
			LinearBrowserWithoutMarkerpanel( PPB );
		}

		/// <summary>
		/// Opens one browser navigated to str; CntrlP false hides that pack's control panel.
		/// </summary>
		public void Initialize(string str, bool CntrlP)
		{
			LinearBrowserWithoutControlPanelwithString(str, CntrlP);
		}

		/// <summary>
		/// With CntrlP true the control panel stays and closebtn decides whether the close button
		/// is shown; with CntrlP false the control panel is hidden and the close button keeps its
		/// default.
		/// </summary>
		public void Initialize(bool CntrlP, bool closebtn)
		{
			if(CntrlP)
				LinearBrowserWithControlPanel(closebtn);
			else
				LinearBrowserWithoutControlPanel( false );
		}

		/// <summary>
		/// Opens one empty browser with every part of the pack visible.
		/// </summary>
		public void Initialize()
		{
			LinearBrowserComplete();
		}

		/// <summary>
		/// Default look: marker, control buttons and close button shown. The Hide methods clear
		/// these flags so later packs copy the same look.
		/// </summary>
		private void InitializeLBCType()
		{
			markerB          = true;
			control_buttonsB = true;
			close_buttonB    = true;
			stringsB         = false;
		}

		/// <summary>
		/// Builds the pack with the BrowserPack constructor directly instead of GetNewBrowserPack,
		/// so no typed addresses are copied into it; the events are wired the same way.
		/// </summary>
		private void LinearBrowserComplete()
		{
			InitializePrivateData();

			il4Browsing = imageList;

			BrowserPack brPak = new BrowserPack(new NodeData(), imageList);
			InitializeIEBrowserEvents(brPak.GetBrowser());
			InitializeIEBrowserPackEvents(brPak);

			SetNewButton(brPak);
			SetNewHomeButton(brPak);

			InsertBrowser(brPak, 0);
		}
		/// <summary>
		/// Collapses the close button to zero height rather than removing it, and records this for
		/// packs created later.
		/// </summary>
		private void HideCloseButton(BrowserPack new_bpk)
		{
			close_buttonB = false;
			new_bpk.GetCloseButton().Height = 0;
		}
		/// <summary>
		/// closebtn false hides the close button of this first pack and, through close_buttonB, of
		/// every pack opened later by BtnGoNew_Click.
		/// </summary>
		private void LinearBrowserWithControlPanel(bool closebtn)
		{
			InitializePrivateData();

			il4Browsing = imageList;

			BrowserPack new_bpk = GetNewBrowserPack("");
			if(!closebtn)
				HideCloseButton(new_bpk);
			SetNewButton(new_bpk);
			SetNewHomeButton(new_bpk);

			InsertBrowser(new_bpk, 0);
		}

		/// <summary>
		/// Collapses the pack's control panel to zero height and records this so later packs from
		/// BtnGoNew_Click are built the same way.
		/// </summary>
		private void HideControlPanel(BrowserPack new_bpk)
		{
			control_buttonsB = false;
			new_bpk.GetBrowserControlPanel().Height = 0;
		}

		/// <summary>
		/// Initialize passes false here, so the control panel of the first pack is always hidden on
		/// this path.
		/// </summary>
		private void LinearBrowserWithoutControlPanel(bool CntrlP)
		{
			InitializePrivateData();

			il4Browsing = imageList;

			BrowserPack new_bpk = GetNewBrowserPack("");
			if(!CntrlP)
                HideControlPanel(new_bpk);

			InsertBrowser(new_bpk, 0);
			SetNewButton(new_bpk);
			SetNewHomeButton(new_bpk);
		}

		/// <summary>
		/// Navigation starts before the pack is inserted, so its events can fire while the pack is
		/// still outside browser_pack_List.
		/// </summary>
		private void LinearBrowserWithoutControlPanelwithString(string address, bool CntrlP)
		{
			InitializePrivateData();

			il4Browsing = imageList;

			BrowserPack new_bpk = GetNewBrowserPack("");

			WebBrowser br = new_bpk.GetBrowser();
			br.Navigate(address);

			if(!CntrlP)
                HideControlPanel(new_bpk);

			SetNewButton(new_bpk);
			SetNewHomeButton(new_bpk);
			InsertBrowser(new_bpk, 0);
		}
	
		/// <summary>
		/// The parameter hides the field of the same name; this.PProgressBase is the panel, while
		/// the bare name is the flag.
		/// </summary>
		private void LinearBrowserWithoutMarkerpanel(bool PProgressBase)
		{
			InitializePrivateData();

			il4Browsing = imageList;

			BrowserPack new_bpk = GetNewBrowserPack("");
			if(!PProgressBase)
				this.PProgressBase.Height = 0;

			SetNewButton(new_bpk);
			SetNewHomeButton(new_bpk);
			InsertBrowser(new_bpk, 0);
		}

		/// <summary>
		/// The parameter hides the String_list field; only the argument is read here.
		/// </summary>
		private void LinearBrowserWithStrings(ArrayList String_list, bool PProgressBase, bool CntrlP)
		{
			InitializePrivateData();

			il4Browsing = imageList;		// Icons for browser control

			BrowserPack new_bpk;
			int str_index;
			String str;
			short count = (short) String_list.Count;
			for(str_index = 0; str_index < count; ++str_index)
			{
				new_bpk = GetNewBrowserPack("");

				WebBrowser br = new_bpk.GetBrowser();
				str = (String) String_list[str_index];
				br.Navigate(str);

				if(!PProgressBase && !CntrlP)
				{
                    HideControlPanel(new_bpk) ;
					this.PProgressBase.Height = 0;
				}

				SetNewButton(new_bpk);
				SetNewHomeButton(new_bpk);
				// Each pack is inserted at position 0, pushing the earlier ones right, so for the
				// addresses a, b, c the final order from left to right is c, b, a.
				InsertBrowser(new_bpk, 0);
			}
		}

		/// <summary>
		/// Places the pack's New button 60 pixels from the right edge of the inner strip, 183 at
		/// the designer width of 243. Each call adds another button at the same spot, so with
		/// several packs they overlap.
		/// </summary>
		private void SetNewButton(BrowserPack bpkr)
		{
			Button new_btn = bpkr.GetNewButton();

			Point pt;
			Size size;
			int width;

			size = PProgressInnerBase.ClientSize;
			width = size.Width;
			pt = new Point(width - 60, 10);
			new_btn.Location = pt;

			PProgressInnerBase.Controls.Add(new_btn);
		}
		/// <summary>
		/// Same placement as SetNewButton but 30 pixels from the right edge, 213 at the designer
		/// width.
		/// </summary>
		private void SetNewHomeButton(BrowserPack bpkr)
		{
			Button new_btn = bpkr.GetNewHomeButton();			
			Point pt;
			Size size;
			int width;

			size = PProgressInnerBase.ClientSize;
			width = size.Width;
			pt = new Point(width - 30, 10);
			new_btn.Location = pt;

			PProgressInnerBase.Controls.Add(new_btn);
		}

		/// <summary>
		/// Resets all per-layout state. The event must exist before the BrowsingRegulator that
		/// receives it is created.
		/// </summary>
		private void InitializePrivateData()
		{
			toolTip							= new ToolTip(components);
			keep_url_str					= "";
			size_tip_str					= "";
			this.browser_pack_List			= new ArrayList();
			typed_url_list					= new ArrayList();
			browsing_queue					= new Queue();
			indktrs_list					= new ArrayList();
			br_position						= 0;
			PProgress.Visible				= true;
			pnlState						= true;
			BROWSER_PANEL_GAP				= 4;
			mr_event						= new ManualResetEvent(false);
			browsingRegulator				= new BrowsingRegulator(mr_event);
			lbl_br_pos_indktr				= null;
			urlStr4NewWindow				= "";
			current_br_position				= 0;
		}

		/// <summary>
		/// Blank page used by CreateInitializedBrowsers, which reads baseDocStr, so this must run
		/// before the pool is filled.
		/// </summary>
		private void InitializeBaseDocString()
		{
			baseDocStr = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n"
				+ "<html>\n"
				+ "<head>\n"
				+ "<base target=\"_self\">\n"
				+ "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n"
				+ "<title>DalvaVel - Tailored To Suite</title>\n"
				+ "</head>\n"
				+ "<body class=\"global\">\n"
				+ "<div style=\"position:absolute; top:0px; left:0px\">\n"
				+ "</body>\n"
				+ "</html>\n";
		}

		public void InitializeFirstBrowser()
		{
		}

		/// <summary>
		/// Lays every panel out at the current client size. The left edge is the gap times the
		/// index plus the widths of all earlier panels plus the scroll offset. At width 243, gap 4
		/// and no scroll the panels sit at 0, 247 and 494. The position marker is then placed
		/// again.
		/// </summary>
		public void ResizeBrowsers()
		{            
			int i;
			BrowserPack bpak;
			Panel pnl;
			short width, pnts_gap, scrl_width;
			int count;
			short b_width, b_height;

            // AutoScrollPosition.X is zero or negative once scrolled, so after scrolling 247
            // pixels the second panel lands at 0.
            scrl_width	= (short) PLinearBrowser.AutoScrollPosition.X;
			count       = (short) browser_pack_List.Count;
			b_width     = (short) PLinearBrowser.ClientSize.Width;
			b_height    = (short) PLinearBrowser.ClientSize.Height;
			width       = b_width;
			pnts_gap    = BROWSER_PANEL_GAP;
			size_tip_str = b_width.ToString()
				+ "x"
				+ b_height.ToString();

			for(i = 0; i < count; ++i)
			{
				bpak = (BrowserPack) browser_pack_List[i];

				pnl = bpak.GetWrapperPanel();
				pnl.Left = pnts_gap * i + scrl_width;
				pnl.Width = width;
				pnl.Height = b_height;
				scrl_width = (short) (b_width + scrl_width);

				// The size tooltip goes on the parents of the address box, back button and close
				// button, which are the pack's panels holding them.
				toolTip.SetToolTip(bpak.GetUrlCombo().Parent, size_tip_str);
				toolTip.SetToolTip(bpak.GetBackwardButton().Parent, size_tip_str);
				toolTip.SetToolTip(bpak.GetCloseButton().Parent, size_tip_str);
			}
			Point pnt = PLinearBrowser.AutoScrollPosition;
            PlaceBrowserMarker((short) pnt.X);
		}            

		/// <summary>
		/// Adds the address to the top of every pack's address box and to typed_url_list, skipping
		/// any list that already holds an equal string, so repeated entries do not pile up.
		/// </summary>
		public void InsertInEachAddressBox(String str)
		{
			String goto_str = str;

			IEnumerator br_page_iter = browser_pack_List.GetEnumerator();
			if(br_page_iter.MoveNext())
			{
				do
				{
					BrowserPack pk = br_page_iter.Current as BrowserPack;
					if(!pk.GetUrlCombo().Items.Contains(goto_str))
						pk.GetUrlCombo().Items.Insert(0, goto_str);
				}while(br_page_iter.MoveNext());
			}
			if(!typed_url_list.Contains(goto_str))
				typed_url_list.Insert(0, goto_str);
		}

		/// <summary>
		/// Index into the ordered list; an index outside it throws from the ArrayList indexer.
		/// </summary>
		public BrowserPack GetBrowserPack(short index)
		{
			return browser_pack_List[index] as BrowserPack;
		}

		/// <summary>
		/// Finds the pack owning any of seven of its buttons and returns null when none matches.
		/// The Home button is not searched because its handler does not need a pack.
		/// </summary>
		private BrowserPack GetBrowserPack(Button button)
		{
			BrowserPack bpack;
			IEnumerator br_enum;

			BrowserPack ret = null;
			br_enum = browser_pack_List.GetEnumerator();
			while(br_enum.MoveNext())
			{
				bpack = br_enum.Current as BrowserPack;
				if(bpack.GetGoNewButton().Equals(button)
					 || bpack.GetCloseButton().Equals(button)
					||  bpack.GetCancelButton().Equals(button)
					||  bpack.GetReloadButton().Equals(button)
					||  bpack.GetForwardButton().Equals(button)
					||  bpack.GetBackwardButton().Equals(button)
					||  bpack.GetNewButton().Equals(button))
				{
					ret = bpack;
					break;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Finds the pack whose control panel is the given panel; null when none matches.
		/// </summary>
		private BrowserPack GetBrowserPack(Panel panel)
		{
			IEnumerator br_enum; 
			BrowserPack bpack;

			BrowserPack ret = null;
			br_enum = browser_pack_List.GetEnumerator();
			while(br_enum.MoveNext())
			{
				bpack = br_enum.Current as BrowserPack;
				if(bpack.GetBrowserControlPanel().Equals(panel))
				{
					ret = bpack;
					break;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Finds the pack whose address box is the given combo box; null when none matches.
		/// </summary>
		private BrowserPack GetBrowserPack(ComboBox cmbo_bx)
		{
			IEnumerator br_enum;
			BrowserPack bpack;

			BrowserPack ret = null;
			br_enum = browser_pack_List.GetEnumerator();
			while(br_enum.MoveNext())
			{
				bpack = br_enum.Current as BrowserPack;
				if(bpack.GetUrlCombo().Equals(cmbo_bx))
				{
					ret = bpack;
					break;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Handlers pass a WebBrowser, which binds to this overload because it is neither a Button,
		/// a Panel nor a ComboBox.
		/// </summary>
		public BrowserPack GetBrowserPack(Control browser)
		{
			IEnumerator br_enum;
			BrowserPack bpack;

			BrowserPack ret = null;
			br_enum = browser_pack_List.GetEnumerator();
			while(br_enum.MoveNext())
			{
				bpack = br_enum.Current as BrowserPack;
				if(bpack.GetBrowser().Equals(browser))
				{
					ret = bpack;
					break;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Recolours the control panel of every pack currently open; packs added later keep their
		/// own colour.
		/// </summary>
		public void ChangeBGOfCntrlPanels(Color clr)
		{
			int i, count;
			short bpk_count = (short) browser_pack_List.Count;

			for(i = 0, count = bpk_count; i < count; ++i)
			{
				Panel pnl = (browser_pack_List[i] as BrowserPack).GetBrowserControlPanel();
				pnl.BackColor = clr;
			}
		}

		/// <summary>
		/// The New button and the Go New button share BtnGoNew_Click. The address box mouse
		/// handlers together let the user drag the current address out as a NodeData.
		/// </summary>
		private void InitializeIEBrowserPackEvents(BrowserPack bpk)
		{
			bpk.GetNewHomeButton().MouseHover    +=new EventHandler(btnNewHome_MouseHover);
			bpk.GetNewButton().MouseHover    +=new EventHandler(btnNew_MouseHover);

			bpk.GetNewHomeButton().Click	+=new EventHandler(btnNewHome_Click);
			bpk.GetNewButton().Click			+=new EventHandler(BtnGoNew_Click);
            bpk.GetCloseButton().Click		+=new EventHandler(BtnClose_Click);
			bpk.GetGoNewButton().Click		+=new EventHandler(BtnGoNew_Click);
			bpk.GetCancelButton().Click		+=new EventHandler(BtnCancel_Click);
			bpk.GetReloadButton().Click		+=new EventHandler(BtnReload_Click);
			bpk.GetForwardButton().Click	+=new EventHandler(BtnForward_Click);
			bpk.GetBackwardButton().Click	+=new EventHandler(BtnBackward_Click);

			bpk.GetUrlCombo().KeyPress  +=new KeyPressEventHandler(CBLUrl_KeyPressed);
			bpk.GetUrlCombo().MouseDown +=new MouseEventHandler(HandleMouseDown);
			bpk.GetUrlCombo().MouseUp   +=new MouseEventHandler(HandleMouseUp);
			bpk.GetUrlCombo().MouseMove +=new MouseEventHandler(HandleMouseMoveDrag);
			bpk.GetUrlCombo().SelectedIndexChanged	+=new EventHandler(CBLUrl_IndexValueChanged);
		}

		/// <summary>
		/// Every browser event ends in a GetBrowserPack lookup, so the browser must belong to a
		/// listed pack when its event fires.
		/// </summary>
		private void InitializeIEBrowserEvents(WebBrowser brzr)
		{
			brzr.DocumentCompleted          +=new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentComplete);
			brzr.CanGoBackChanged			+=new EventHandler(CanGoBack_Changed);
			brzr.CanGoForwardChanged		+=new EventHandler(CanGoForward_Changed);
			brzr.FileDownload				+=new EventHandler(FileDownload);
			brzr.Navigated					+=new WebBrowserNavigatedEventHandler(Navigate_Completed);
			brzr.NewWindow					+=new CancelEventHandler(NewWindow_Requested);
			brzr.EncryptionLevelChanged		+=new EventHandler(SecurityLevel_Changed);
			brzr.DocumentTitleChanged		+=new EventHandler(Title_Changed);
			brzr.Navigating                 +=new WebBrowserNavigatingEventHandler(Before_Navigate);
			brzr.StatusTextChanged          +=new EventHandler(StatusText_Changed);
		}

		/// <summary>
		/// Moves every pack to the right of the removed one into the left slot of its neighbour,
		/// then drops the pack, its wrapper panel and its indicator, and renumbers the rest.
		/// </summary>
		private void RemoveBrowser(BrowserPack bpk)
		{
			short i, b_count, bpk_position, stripe, left;
			BrowserPack bpack;

			b_count = (short) browser_pack_List.Count;
			bpk_position = GetBrowserPosition(bpk);
			i = (short) (bpk_position + 1);
			left = (short) bpk.GetWrapperPanel().Left;

			// Each pack takes the left edge the previous one had: with packs at 0, 247 and 494,
			// removing the first moves the others to 0 and 247.
			if(i < b_count){
				do {
					bpack = browser_pack_List[i] as BrowserPack;
					stripe = (short) bpack.GetWrapperPanel().Left;
					bpack.GetWrapperPanel().Left = left;
					left = stripe;
					i = (short) (i + 1);
				} while(i < b_count);
			}

			browser_pack_List.RemoveAt(bpk_position);

			PLinearBrowser.Controls.Remove(bpk.GetWrapperPanel());

			UpdateBrowserPositions();
			// Passing 0 removes the indicator at the removed browser's index.
			ReOrganizeIndicators(0, bpk_position);
			CloseButtonState();
		}

		/// <summary>
		/// A lone browser gets its close button disabled, so the last browser cannot be closed.
		/// When a second browser is inserted at the first one's position, the old one moves to
		/// index 1, which is why index 1 is the one re-enabled.
		/// </summary>
		private void CloseButtonState()
		{
			short bpklst_cnt = (short) browser_pack_List.Count;
			if(bpklst_cnt > 0)
			{
				BrowserPack bpk = browser_pack_List[0] as BrowserPack;
				if(bpklst_cnt == 1)
					bpk.GetCloseButton().Enabled = false;
				else
				if(bpklst_cnt > 1)
				{
					bpk = browser_pack_List[1] as BrowserPack;
					bpk.GetCloseButton().Enabled = true;
				}
			}
		}

		/// <summary>
		/// The left value is provisional: ResizeBrowsers, called after the list insert, recomputes
		/// every left edge from the list order. Layout stays suspended until all bookkeeping is
		/// done.
		/// </summary>
		private void AddLinearBrowserPack(BrowserPack bpk, int pos, int left)
		{
			bpk.GetWrapperPanel().Left = left;
			bpk.GetWrapperPanel().Top = 0;
			
			Size size;
			size				 = PLinearBrowser.ClientSize;
			bpk.GetWrapperPanel().Width = size.Width;
			size				 = PLinearBrowser.ClientSize;
			bpk.GetWrapperPanel().Height = size.Height;

			browser_pack_List.Insert(pos, bpk);

			PLinearBrowser.SuspendLayout();
			PLinearBrowser.Controls.Add(bpk.GetWrapperPanel());
			UpdateBrowserPositions();
			// Adds a new indicator at the same index as the pack, keeping both lists aligned.
			ReOrganizeIndicators(1, (short) pos);
			ResizeBrowsers();
			CloseButtonState();
			PLinearBrowser.ResumeLayout();
		}

		/// <summary>
		/// When packs exist, pos must index an existing pack, because its left edge is read before
		/// the shift. That pack and all after it move right by one panel width plus the gap, and
		/// the new pack takes the freed left edge. Inserting at 0 with packs at 0 and 247 and width
		/// 243 moves them to 247 and 494.
		/// </summary>
		private void InsertBrowser(BrowserPack bpk, short pos)
		{
			int i, count;
			BrowserPack bpack;
			short b_count = (short) browser_pack_List.Count;
			if(b_count > 0)
			{
				// Relocate the packer at pos and greater to make room for insert new pack at pos
				short left, width;
				Size size = PLinearBrowser.ClientSize;
				width = (short) size.Width;
				bpack = browser_pack_List[pos] as BrowserPack;
				left = (short) bpack.GetWrapperPanel().Left;

				for(i = pos, count = b_count; i < count; ++i)
				{
					bpack = browser_pack_List[i] as BrowserPack;
					Panel pnl = bpack.GetWrapperPanel();
					pnl.Left = pnl.Left + BROWSER_PANEL_GAP + width;
					bpack.GetWrapperPanel().PerformLayout();
				}

				AddLinearBrowserPack(bpk, pos, left);
			}
			else
				AddLinearBrowserPack(bpk, pos, 0);
		}

		/// <summary>
		/// Throws when no browser is open.
		/// </summary>
		public BrowserPack GetFirstBrowserPack()
		{
			return browser_pack_List[0] as BrowserPack;
		}

		/// <summary>
		/// Copies typed addresses in list order, so the newest appears first in the new address
		/// box.
		/// </summary>
		private void AddOldUrls(BrowserPack bpk)
		{
			IEnumerator enm = typed_url_list.GetEnumerator();
			
			if(enm.MoveNext())
			{
				do
				{
					String str = enm.Current as String;
					bpk.GetUrlCombo().Items.Add(str);
				} while(enm.MoveNext());
			}
		}

		/// <summary>
		/// Navigates to the address stored in the pack's NodeData. Feedback and the start report
		/// come first; a synchronous exception from Navigate turns both into error reports.
		/// </summary>
		private void InitiateIENavigation(BrowserPack bpak, String br_type)
		{
			String url_str;
			WebBrowser brzr = bpak.GetBrowser();
			url_str = bpak.GetNodeData().GetLocationUrl();

			try
			{
				bpak.SetFeedback(SIGNAL.BUSY);
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_START);
				brzr.Navigate(url_str);
			}
			catch(global::System.Exception)
			{
				bpak.SetFeedback(SIGNAL.GEN_ERR);
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_ERROR);
			}
		}

		/// <summary>
		/// Same reporting as InitiateIENavigation, but steps forward in the browser's history.
		/// </summary>
		private void InitiateIEForward(BrowserPack bpak, String br_type)
		{		
			WebBrowser brzr = bpak.GetBrowser();
			try
			{
				bpak.SetFeedback(SIGNAL.BUSY);
				ReportBrowsingEvent(bpak,  BROWSING_EVENT.BE_START);
				brzr.GoForward();
			}
			catch(global::System.Exception)
			{
				bpak.SetFeedback(SIGNAL.GEN_ERR);
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_ERROR);
			}
		}

		/// <summary>
		/// Same reporting as InitiateIENavigation, but steps back in the browser's history.
		/// </summary>
		private void InitiateIEBackward(BrowserPack bpak, String br_type)
		{
			WebBrowser brzr = bpak.GetBrowser();
			try
			{
				bpak.SetFeedback(SIGNAL.BUSY);
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_START);
				brzr.GoBack();
			}
			catch(global::System.Exception)
			{
				bpak.SetFeedback(SIGNAL.GEN_ERR);
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_ERROR);
			}
		}

		/// <summary>
		/// Reports start and then completion as soon as Refresh returns, so the indicator turns
		/// orange and then light green in one step.
		/// </summary>
		private void InitiateIERefresh(BrowserPack bpak, String br_type)
		{
			WebBrowser brzr = bpak.GetBrowser();
			try
			{
				bpak.SetFeedback(SIGNAL.BUSY);
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_START);
				brzr.Refresh();
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_COMPLETE);
			}
			catch(global::System.Exception)
			{
				bpak.SetFeedback(SIGNAL.GEN_ERR);
				ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_ERROR);
			}
		}

		/// <summary>
		/// Acts only while the page is loading; in any other state the click has no effect.
		/// </summary>
		private void InitiateIECancel(BrowserPack bpak)
		{
			WebBrowser brzr = bpak.GetBrowser();
			if(brzr.ReadyState == WebBrowserReadyState.Loading)
			{
				try
				{
					brzr.Stop();
					bpak.SetFeedback(SIGNAL.INTERRUPTED);
					ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_INTERRUPT);
				}
				catch(global::System.Exception)
				{
					bpak.SetFeedback(SIGNAL.GEN_ERR);
					ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_ERROR);
				}
			}
		}

		/// <summary>
		/// Pack without an address. Like the two overloads below, it copies the typed addresses and
		/// wires the browser and button events before returning.
		/// </summary>
		private BrowserPack  GetNewBrowserPack()
		{
			BrowserPack bpk = new BrowserPack(new NodeData(), il4Browsing);
			AddOldUrls(bpk);
			Control br = bpk.GetBrowser();
			WebBrowser brzr = br as WebBrowser;
			InitializeIEBrowserEvents(brzr);
			InitializeIEBrowserPackEvents(bpk);
			return bpk;
		}

		/// <summary>
		/// Pack built with an initial address string; the rest matches the other factories.
		/// </summary>
		private BrowserPack GetNewBrowserPack(String url_str)
		{
			BrowserPack bpk = new BrowserPack(new NodeData(), url_str, il4Browsing);
			AddOldUrls(bpk);
			Control br = bpk.GetBrowser();
			WebBrowser brzr = br as WebBrowser;
			InitializeIEBrowserEvents(brzr);
			InitializeIEBrowserPackEvents(bpk);
			return bpk;
		}

		/// <summary>
		/// Pack built for a given device type; the rest matches the other factories.
		/// </summary>
		private BrowserPack GetNewBrowserPack(DEVICE_TYPE br)
		{
			BrowserPack bpk = new BrowserPack(new NodeData(), br, il4Browsing);
			AddOldUrls(bpk);
			Control brw = bpk.GetBrowser();
			WebBrowser brzr = brw as WebBrowser;
			InitializeIEBrowserEvents(brzr);
			InitializeIEBrowserPackEvents(bpk);
			return bpk;
		}

		/// <summary>
		/// Picking an address from the list navigates the pack to it, except while
		/// StatusText_Changed is writing the box.
		/// </summary>
		private void CBLUrl_IndexValueChanged(object sender, EventArgs e)
		{	
			if(!status_text_changed)
			{
				BrowserPack bpak;
				ComboBox cmbo_box = (ComboBox) sender;
				bpak = GetBrowserPack(cmbo_box);
				bpak.GetNodeData().SetLocationUrl(cmbo_box.Text);
				InitiateIENavigation(bpak, "REVISIT");
			}
		}

		/// <summary>
		/// Enter (carriage return) shares the typed address with every address box and navigates
		/// this pack to it.
		/// </summary>
		private void CBLUrl_KeyPressed(object sender, KeyPressEventArgs e)
		{	
			if(e.KeyChar == '\r')
			{
				ComboBox cmbo_box = (ComboBox) sender;
				InsertInEachAddressBox(cmbo_box.Text);
				BrowserPack bpak = GetBrowserPack(cmbo_box);
				bpak.GetNodeData().SetLocationUrl(cmbo_box.Text);
				InitiateIENavigation(bpak, "REVISIT");
			}
		}

		/// <summary>
		/// Updates the address box and feedback only once the browser reports Complete; a Loading
		/// state is reported as progress instead. A blank page is shown as an empty address.
		/// </summary>
		private void webBrowser_DocumentComplete(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);

			if(brs.ReadyState == WebBrowserReadyState.Complete)
			{
				if(brs.Url.AbsoluteUri.StartsWith("about:blank"))
					bpk.GetUrlCombo().Text = "";
				else
					bpk.GetUrlCombo().Text = brs.Url.AbsoluteUri;

				// Hooks Ctrl-click handling onto each completed document, since a new navigation
				// brings a new document object.
				brs.Document.MouseUp += new HtmlElementEventHandler(OpenInNewWindow);
				bpk.SetFeedback(SIGNAL.RESET);
				ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_COMPLETE);
			}
			else
				if(brs.ReadyState == WebBrowserReadyState.Loading)
				{
					bpk.SetFeedback(SIGNAL.BUSY);
					ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_PROGRESS);
				}
		}

		/// <summary>
		/// Inserts the address into every pack's address box at the index equal to the given pack's
		/// position.
		/// </summary>
		private void RefreshUrlComboLists(BrowserPack brpk, String url_str)
		{
			BrowserPack bpak;
			IEnumerator enm;
			
			short pk_pos = GetBrowserPosition(brpk);

			enm = browser_pack_List.GetEnumerator();
			if(enm.MoveNext())
			{
				do
				{
					bpak = enm.Current as BrowserPack;
					bpak.GetUrlCombo().Items.Insert(pk_pos, url_str);
				} while(enm.MoveNext());
			}
		}

		/// <summary>
		/// Clearing the box ends drag detection until the next mouse press.
		/// </summary>
		private void HandleMouseUp(Object sender, MouseEventArgs e)
		{
			dragBoxFromMouseDown = Rectangle.Empty;
		}

		private void HandleMouseDown(Object sender, MouseEventArgs e) 
		{
			// Remember the point where the mouse down occurred. The DragSize indicates
			// the size that the mouse can move before a drag event should be started.
			Size dragSize = SystemInformation.DragSize;
			// The system drag size is replaced by a fixed 10 by 10 box.
			dragSize.Width = 10;
			dragSize.Height = 10;
				
			int division_quotient_Height = dragSize.Height / 2;
			int division_quotient_Width = dragSize.Width / 2;
			
			// Create a rectangle using the DragSize, with the mouse position being
			// at the center of the rectangle.
			Point pnt = new Point(e.X - division_quotient_Width, e.Y - division_quotient_Height);
			// A press at (50, 8) gives the box (45, 3, 10, 10); leaving it with the left button
			// held starts a drag.
			Rectangle rctnl = new Rectangle(pnt, dragSize);
				
			dragBoxFromMouseDown = rctnl;

		}

		/// <summary>
		/// While the left button is held the cursor shows a hand. Once the pointer leaves the press
		/// box, the browser's current address is wrapped in a NodeData and dragged out.
		/// </summary>
		private void HandleMouseMoveDrag(Object sender, MouseEventArgs e)
		{
			ComboBox cmbo = sender as ComboBox;
			if((e.Button & MouseButtons.Left) == MouseButtons.Left) 
			{
				// state that there is dragging
				cmbo.Cursor = Cursors.Hand;

				if((dragBoxFromMouseDown != Rectangle.Empty) && !dragBoxFromMouseDown.Contains(e.X, e.Y))
				{                    
					BrowserPack bpak;
					NodeData nData = new NodeData();
					bpak = GetBrowserPack(cmbo);
					WebBrowser brs = bpak.GetBrowser();
					nData.SetLocationUrl(brs.Url.AbsoluteUri);
					bpak.GetUrlCombo().DoDragDrop(nData, DragDropEffects.All);
				}    
			}
		}

		/// <summary>
		/// True at 99 or more open browsers.
		/// </summary>
		private bool IsBrowsingLimitReached()
		{
			if(browser_pack_List.Count >= 99)
                return true;
			else                
                return false;
		}

        /// <summary>
        /// Text shown when the browser limit is reached.
        /// </summary>
        private string LimitReachedMessage()
        {
            String message = "Maximum linear browsers are open.\n";
            message			+= "Either close some browsers\n";
            message			+= "Or increase \"Maximum No. of Browsers\" \n";
            message			+= "from  \"Edit\\Preferences\\Browsing\" \n\n";

            return message;
        }        
       /// <summary>
       /// Shows the highlighted Home icon, image 9, while hovered.
       /// </summary>
       private void btnNewHome_MouseHover(object sender, EventArgs e)
        {
            Button bt1 = sender as Button;
            bt1.Image = il4Browsing.Images[9];
        }
        /// <summary>
        /// Shows the highlighted New icon, image 8, while hovered.
        /// </summary>
        private void btnNew_MouseHover(object sender, EventArgs e)
        {
            Button bt2 = sender as Button;
            bt2.Image = il4Browsing.Images[8];
        }
        /// <summary>
        /// Scrolls back to the leftmost browser and moves the marker to the first slot.
        /// </summary>
        private void btnNewHome_Click(object sender, EventArgs e)
        {            
            Point pnt = new Point(0, 0);
            PLinearBrowser.AutoScrollPosition = pnt;
			PlaceBrowserMarker(0);        
        }
        /// <summary>
        /// Each navigation button finds its pack by the clicked button and delegates to the
        /// matching Initiate method.
        /// </summary>
        private void BtnBackward_Click(object sender, EventArgs e)
        {
            BrowserPack bpack;

            Button btn = sender as Button;

            bpack = GetBrowserPack(btn);
            
            InitiateIEBackward(bpack, "REVISIT");
        }

		private void BtnForward_Click(object sender, EventArgs e)
		{
			BrowserPack bpack;

			Button btn = sender as Button;

			bpack = GetBrowserPack(btn);
            
			InitiateIEForward(bpack, "REVISIT");
		}

		private void BtnReload_Click(object sender, EventArgs e)
		{
			BrowserPack bpack;

			Button btn = sender as Button;

			bpack = GetBrowserPack(btn);
            
			InitiateIERefresh(bpack, "REVISIT");
		}

		private void BtnCancel_Click(object sender, EventArgs e)
		{
			BrowserPack bpack;

			Button btn = sender as Button;

			bpack = GetBrowserPack(btn);
            
			InitiateIECancel(bpack);
		}

		/// <summary>
		/// Linear search returning the list index of the pack.
		/// </summary>
		private short GetBrowserPosition(BrowserPack brPack)
		{	
			short index = 0;
			IEnumerator brpk_list = browser_pack_List.GetEnumerator();
			if(brpk_list.MoveNext())
			{
				do
				{
					if((brpk_list.Current as BrowserPack).Equals(brPack))
						return index;
					++index;
				} while(brpk_list.MoveNext());
			}

			return 0;
		}

		/// <summary>
		/// Opens a new browser at the clicked pack's position, so it appears to the left of it, and
		/// navigates it to the clicked pack's current address. Nothing happens once more than 10
		/// browsers are open: at 10 the click makes an 11th, at 11 it is ignored.
		/// </summary>
		private void BtnGoNew_Click(object sender, EventArgs e)
		{
			BrowserPack new_bpk, old_bpak;

			Button btn = sender as Button;

			old_bpak = GetBrowserPack(btn);
			short new_pos = GetBrowserPosition(old_bpak);
			if(browser_pack_List.Count <= 10)
			{
				new_bpk = GetNewBrowserPack(old_bpak.GetUrlCombo().Text);

				if(!close_buttonB)
					HideCloseButton(new_bpk);

				if(!control_buttonsB)
					HideControlPanel(new_bpk);

				InsertBrowser(new_bpk, new_pos);
				PLinearBrowser.PerformLayout();

				// The copied address goes first in the new pack's address box and into its
				// NodeData, from which InitiateIENavigation reads it.
				new_bpk.GetUrlCombo().Items.Insert(0, old_bpak.GetUrlCombo().Text);
				new_bpk.GetNodeData().SetLocationUrl(old_bpak.GetUrlCombo().Text);
				InitiateIENavigation(new_bpk, "TYPED");
			}
		}

		/// <summary>
		/// Finds the pack by its close button, removes it from the layout, tells the regulator its
		/// browser is gone and disposes the pack.
		/// </summary>
		private void BtnClose_Click(object sender, EventArgs e)
		{
			BrowserPack mpack;
			IEnumerator b_enum;
			Button btn = sender as Button;

			mpack = GetBrowserPack(btn);

			b_enum = browser_pack_List.GetEnumerator();

            while(b_enum.MoveNext())
            {
			    BrowserPack br_pk = b_enum.Current as BrowserPack;
			    if(br_pk.Equals(mpack))
                {
				    RemoveBrowser(br_pk);
				    browsingRegulator.BrowserNotAvailable(br_pk.GetBrowser());
				    break;
			    }
            }

            browser_pack_List.Remove(mpack);
            if(mpack !=null)
			    ((IDisposable) mpack).Dispose();
		}

		/// <summary>
		/// Keeps the Back button enabled only while the browser has history behind it.
		/// </summary>
		private void CanGoBack_Changed(object sender, EventArgs e)
		{
			WebBrowser brs = (WebBrowser) sender;
			BrowserPack bpak = GetBrowserPack(brs);
			bpak.GetBackwardButton().Enabled = brs.CanGoBack;
		}

		/// <summary>
		/// Keeps the Forward button enabled only while the browser has history ahead of it.
		/// </summary>
		private void CanGoForward_Changed(object sender, EventArgs e)
		{
			WebBrowser brs = (WebBrowser) sender;
			BrowserPack bpak = GetBrowserPack(brs);
			bpak.GetForwardButton().Enabled = brs.CanGoForward;
		}

		/// <summary>
		/// Marks the pack busy and reports a busy event, which changes only the indicator colour
		/// and tooltip.
		/// </summary>
		private void Download_Begin(object sender, EventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);

			bpk.SetFeedback(SIGNAL.BUSY);
			ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_BUSY);
		}

		/// <summary>
		/// Marks navigation complete but reports progress, which keeps the regulator in its
		/// in-progress state.
		/// </summary>
		private void Download_End(object sender, EventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);

			bpk.SetFeedback(SIGNAL.NAV_CMP);
			ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_PROGRESS);
		}

		/// <summary>
		/// A file download sets busy feedback while reporting completion to the regulator.
		/// </summary>
		private void FileDownload(object sender, EventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);

			bpk.SetFeedback(SIGNAL.BUSY);
			ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_COMPLETE);
		}

		/// <summary>
		/// Reports a navigation error for the sending browser.
		/// </summary>
		private void Navigate_Error(object sender, EventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);
			bpk.SetFeedback(SIGNAL.NAV_ERR);
			ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_ERROR);
		}

		/// <summary>
		/// Navigated means the response arrived; the document may still be loading and
		/// DocumentCompleted reports again later.
		/// </summary>
		private void Navigate_Completed(object sender, WebBrowserNavigatedEventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);
			bpk.SetFeedback(SIGNAL.NAV_CMP);
			ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_COMPLETE);
		}

		/// <summary>
		/// Every navigation, including ones started by links inside the page, is reported as a
		/// start.
		/// </summary>
		private void Before_Navigate(object sender, WebBrowserNavigatingEventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);
			bpk.SetFeedback(SIGNAL.BUSY);
			ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_START);
		}

		/// <summary>
		/// While the pointer is over a link, the browser status text holds its address. That text
		/// is shown greyed in the address box and kept for Ctrl-click. An empty or "Done" status
		/// restores the page address on a normal background.
		/// </summary>
		private void StatusText_Changed(object sender, EventArgs e)
		{		
			WebBrowser brs = (WebBrowser) sender;
			BrowserPack bpak = GetBrowserPack(brs);
			urlStr4NewWindow = "";
			status_text_changed = true;

			if(!brs.StatusText.Equals("") && !brs.StatusText.Equals("Done"))
			{
				bpak.GetUrlCombo().Text = brs.StatusText;
				urlStr4NewWindow = brs.StatusText;
				Color clr = System.Drawing.SystemColors.ControlLight;
				bpak.GetUrlCombo().BackColor = clr;
			}
				else
				{
					if(brs.Url.AbsoluteUri.StartsWith("about:blank"))
						bpak.GetUrlCombo().Text = "";
					else
						bpak.GetUrlCombo().Text = brs.Url.AbsoluteUri;

					Color clr = System.Drawing.SystemColors.Window;
					bpak.GetUrlCombo().BackColor = clr;
				}

			status_text_changed = false;
		}

		/// <summary>
		/// Every new-window request is cancelled and shown as a blocked popup; links open in a new
		/// browser only through Ctrl-click.
		/// </summary>
		private void NewWindow_Requested(object sender, CancelEventArgs e)
		{
			WebBrowser brs = (WebBrowser) sender;
			
			BrowserPack bpk = GetBrowserPack(brs);

			e.Cancel = true;
			bpk.SetFeedback(SIGNAL.POPUP_BLOCKED);
		}

		/// <summary>
		/// On Ctrl plus mouse up over a link whose address came from the status text, opens a new
		/// leftmost browser on that address. The address is cleared afterwards, so another
		/// Ctrl-click needs a fresh hover. The 10-browser check in BtnGoNew_Click is not applied
		/// here.
		/// </summary>
		private void OpenInNewWindow(Object sender, HtmlElementEventArgs e)
		{
			if(e.CtrlKeyPressed && !urlStr4NewWindow.Equals(""))
			{
				BrowserPack bpk;
				bpk = GetNewBrowserPack(urlStr4NewWindow);
				InsertBrowser(bpk, 0);
				PLinearBrowser.PerformLayout();

				bpk.GetUrlCombo().Items.Insert(0, urlStr4NewWindow);
				bpk.GetNodeData().SetLocationUrl(urlStr4NewWindow);
				InitiateIENavigation(bpk, "LINKED");

				urlStr4NewWindow = "";
			}
		}

		/// <summary>
		/// Puts the new encryption level into the pack's tooltip and reports a completion.
		/// </summary>
		private void SecurityLevel_Changed(object sender, EventArgs e)
		{
			BrowserPack bpk;
			WebBrowser brs = (WebBrowser) sender;

			bpk = GetBrowserPack(brs);
			bpk.SetSecurityFeedbackTooltip(brs.EncryptionLevel);
			ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_COMPLETE);
		}

		/// <summary>
		/// Resets the pack's feedback when the page title changes.
		/// </summary>
		private void Title_Changed(object sender, EventArgs e)
		{
			WebBrowser brs = (WebBrowser) sender;

			BrowserPack bpk = GetBrowserPack(brs);
			bpk.SetFeedback(SIGNAL.RESET);
		}

        /// <summary>
        /// Colours the indicator at the browser's position: orange for start or busy, light green
        /// for complete, green for progress, yellow for interrupt, red for error. pos must be below
        /// the indicator count, because only an empty strip is ruled out.
        /// </summary>
        private void VisualIndication(BROWSING_EVENT br_evnt, DEVICE_TYPE dev_type, short pos)
        {
            if(PProgress.Controls.Count > 0)
            {
                Control ct = PProgress.Controls[pos];
                switch(br_evnt)
                {
                    case BROWSING_EVENT.BE_START:
                    {
                        Color clr = Color.Orange;
                        ct.BackColor = clr;
                        break;
                    }
                    case BROWSING_EVENT.BE_BUSY:
                    {
                        Color clr = Color.Orange;
                        ct.BackColor = clr;
                        break;
                    }
                    case BROWSING_EVENT.BE_COMPLETE:
                    {
                        Color clr = Color.LightGreen;
                        ct.BackColor = clr;
                        break;
                    }
                    case BROWSING_EVENT.BE_PROGRESS:
                    {
                        Color clr = Color.Green;
                        ct.BackColor = clr;
                        break;
                    }
                    case BROWSING_EVENT.BE_INTERRUPT:
                    {
                        Color clr = Color.Yellow;
                        ct.BackColor = clr;
                        break;
                    }
                    case BROWSING_EVENT.BE_ERROR:
                    {
                        Color clr = Color.Red;
                        ct.BackColor = clr;
                        break;
                    }
                }

                // Refresh repaints at once, so the colour shows even while the UI thread stays
                // busy.
                PProgress.Refresh();
                PLinearBrowser.Refresh();
            }           
        }

        /// <summary>
        /// Writes each pack's list index into the pack. ReportBrowsingEvent uses that stored index
        /// to find the indicator, so this must run after every insert or removal.
        /// </summary>
        private void UpdateBrowserPositions()
        {
            short pos = 0;
            IEnumerator enm = browser_pack_List.GetEnumerator();

            if(enm.MoveNext())
            {
                do
                {
                    BrowserPack bpk = enm.Current as BrowserPack;
                    bpk.SetBrowserPosition(pos);
                    ++pos;
                } while(enm.MoveNext());
            }
        }
        
        /// <summary>
        /// Indicator of 7 by 10 pixels; clicking it scrolls to its browser.
        /// </summary>
        private Panel GetIndicator()
        {
            Panel pnl = new Panel();
            pnl.BorderStyle = BorderStyle.Fixed3D;
            pnl.Top         = 4;
            pnl.Width       = 7;
            pnl.Height      = 10;
            pnl.Click      += new EventHandler(Indicator_Clicked);

            return pnl;
        }

        /// <summary>
        /// Finds the clicked indicator's index in the strip and scrolls to that browser's left
        /// edge; at width 243 and gap 4, indicator 2 scrolls to 494. The marker is given the
        /// negated value to match the sign AutoScrollPosition.X reports.
        /// </summary>
        private void Indicator_Clicked(Object sender, EventArgs e)
        {
            short i;
            for(i = 0; i < PProgress.Controls.Count; ++i)
            {
                if(sender.Equals(PProgress.Controls[i])) break;
            }

            if(i < PProgress.Controls.Count)
            {
                short left;
                Point pnt;
                short width;
                Size size = PLinearBrowser.ClientSize;
                width = (short) size.Width;
                left = (short) ((BROWSER_PANEL_GAP + width) * i);
                pnt = new Point(left, 0);
                PLinearBrowser.AutoScrollPosition = pnt;
                PlaceBrowserMarker((short) -left);
            }
        }

        /// <summary>
        /// pos is a scroll offset, zero or negative. Subtracting half a width before the truncating
        /// division picks the browser filling most of the view. At width 243, pos -494 gives
        /// -615/243 = -2, so slot 2 at x 21; pos -100 stays in slot 0. Disposing the old label
        /// removes it from the strip before the new one is added.
        /// </summary>
        public void PlaceBrowserMarker(short pos)
        {
            Size size = PLinearBrowser.ClientSize;
            short width = (short) size.Width;
            
            if(width != 0)
            {
                short marker_position = (short) -((pos - width / 2) / width);

                Label lbl = lbl_br_pos_indktr;
                if(lbl != null)
                {
                    lbl.Dispose();
                    lbl_br_pos_indktr = null;
                }

                lbl_br_pos_indktr                   = new Label();
                Color clr                           = Color.Red;
                lbl_br_pos_indktr.BackColor         = clr;
                lbl_br_pos_indktr.BorderStyle       = BorderStyle.Fixed3D;
                Size size1                              = new Size(5, 14);
                lbl_br_pos_indktr.Size              = size1;
                Point pt                            = new Point((short) (marker_position * 9 + 3), 0);
                lbl_br_pos_indktr.Location          = pt;
                PProgress.Controls.Add(lbl_br_pos_indktr);
            }
        }

        /// <summary>
        /// Nonzero insert adds a new indicator at pos; zero removes the one at pos. The strip is
        /// then rebuilt from the list: three indicators give a width of 29 and left edges 2, 11 and
        /// 20. Clearing also removes the marker label until PlaceBrowserMarker runs again.
        /// </summary>
        private void ReOrganizeIndicators(short insert, short pos)
        {
            if(insert != 0)
            {
                Panel pnl = GetIndicator();
                indktrs_list.Insert(pos, pnl);
            }
            else
            {
                indktrs_list.RemoveAt(pos);
            }
            PProgress.Controls.Clear();
            short count = (short) indktrs_list.Count;
            short p_index = 0;
            PProgress.Width = count * 9 + 2;

            IEnumerator enm = indktrs_list.GetEnumerator();

            if(enm.MoveNext())
            {
                do
                {
                    Panel pnl = enm.Current as Panel;
                    pnl.Width       = 7;
                    pnl.Left        = (short) (p_index * 9 + 2);
                    PProgress.Controls.Add(pnl);
                    ++p_index;
                } while(enm.MoveNext());
            }
        }

        private void InitializeProgressIndicator()
        {
            PProgress.Visible    = true;
        }

        /// <summary>
        /// Reports the start on the calling thread, then queues the navigation on a thread-pool
        /// thread.
        /// </summary>
        private void ThreadedOperation(BrowserPack bpk)
        {
            ReportBrowsingEvent(bpk, BROWSING_EVENT.BE_START);

            ThreadPool.QueueUserWorkItem(new WaitCallback(BrowseInThread), bpk);
        }
        /// <summary>
        /// Reads the address from the pack's NodeData and navigates; any exception from Navigate is
        /// ignored.
        /// </summary>
        public static void BrowseInThread(object bpak)
        {
            BrowserPack bpk = bpak as BrowserPack;
            NodeData nData = bpk.GetNodeData();
            String url_str;

            WebBrowser brzr = bpk.GetBrowser();

            url_str = nData.GetLocationUrl();

            try
            {
                brzr.Navigate(url_str);
            }
            catch(global::System.Exception){}
        }

        /// <summary>
        /// Creates an empty pack at the given position and starts its navigation on the thread
        /// pool. The catch covers only exceptions thrown before the work item is queued, not those
        /// raised inside BrowseInThread.
        /// </summary>
        private void LinearBrowsing(short position)
        {
            BrowserPack bpak = GetNewBrowserPack();
            bpak.SetBrowserPosition(position);
            InsertBrowser(bpak, position);
            try
            {
                bpak.SetFeedback(SIGNAL.BUSY);
                ThreadedOperation(bpak);
            }
            catch(global::System.Exception)
            {
                bpak.SetFeedback(SIGNAL.GEN_ERR);
                ReportBrowsingEvent(bpak, BROWSING_EVENT.BE_ERROR);
            }
        }

		/// <summary>
		/// Page whose head carries a base address pointing at the default stylesheet in the CSSs
		/// folder under the current directory, plus a link to css_name; a relative css_name is
		/// resolved against that base.
		/// </summary>
		private String GetBaseCssDocString(String css_name)
		{
			const string css_dir = "CSSs";

			String docString = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n"
                + "<html>\n"
                + "<head>\n"
                + "<base target=\"_self\">\n"
                + "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n"
                + "<title>DalvaVel - Tailored To Suite</title>\n"
                + "<BASE href=\"" + System.IO.Directory.GetCurrentDirectory() + "\\" + css_dir + "\\obroto_default.css\" >\n"
                + "<LINK rel=\"stylesheet\" href=\"" + css_name +"\" type=\"text/css\" >\n"
                + "</head>\n"
                + "<body class=\"global\">\n"
                + "<div style=\"position:absolute; top:0px; left:0px\">\n"
                + "</body>\n"
                + "</html>\n";

			return docString;
		}

		/// <summary>
		/// Links the stylesheet through the relative path CSSs\ plus the given name. The _blank
		/// base target makes links request new windows, which NewWindow_Requested cancels.
		/// </summary>
		private String GetBaseCssTailoredDocString(String css_fname )
		{
			const string css_dir = "CSSs";
			String file_name = css_dir + @"\" + css_fname;
			String docString = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n"
				+ "<html>\n"
				+ "<head>\n"
				+ "<base target=\"_blank\">\n"
				+ "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n"
				+ "<title>DalvaVel - Tailored To Suite</title>\n"
				+ "<LINK rel=\"stylesheet\" href=\"" + file_name +"\" type=\"text/css\" >\n"
				+ "</head>\n"
				+ "<body class=\"global\">\n"
				+ "<div style=\"position:absolute; top:0px; left:0px\">\n"
				+ "</body>\n"
				+ "</html>\n";

			return docString ;
		}

		/// <summary>
		/// Repaints the pack and resumes layout on both the indicator strip and the browser area
		/// after an event report.
		/// </summary>
		private void RefreshControls(BrowserPack brpk)
		{
			brpk.GetWrapperPanel().Refresh();
			PProgress.ResumeLayout() ;
			PLinearBrowser.ResumeLayout();
		}

        /// <summary>
        /// Single path for status reports. Start, progress, completion and error go to the
        /// regulator, and completion and error also set the shared event. Every event then updates
        /// the indicator colour and tooltip at the pack's stored position and repaints. That
        /// position must be current, which UpdateBrowserPositions ensures.
        /// </summary>
        private void ReportBrowsingEvent(BrowserPack bpkl, BROWSING_EVENT eVent)
        {
			WebBrowser brs;
            short currentBrowserPosition = bpkl.GetBrowserPosition();
            brs = bpkl.GetBrowser();
            
            switch(eVent)
            {
                case BROWSING_EVENT.BE_START:
                {
                    browsingRegulator.BrowsingStart(brs);
                    break;
                }
                case BROWSING_EVENT.BE_BUSY:
                {
                    break;
                }
                case BROWSING_EVENT.BE_COMPLETE:
                {
                    browsingRegulator.BrowsingComplete(brs);
                    mr_event.Set();
                    break;
                }
                case BROWSING_EVENT.BE_PROGRESS:
                {
                    browsingRegulator.BrowsingInProgress(brs);
                    break;
                }
                case BROWSING_EVENT.BE_INTERRUPT:
                {
                    break;
                }
                case BROWSING_EVENT.BE_ERROR:
                {
                    browsingRegulator.BrowsingError(brs);
                    mr_event.Set();
                    break;
                }
            }
            VisualIndication(eVent, DEVICE_TYPE.BZR_IE, currentBrowserPosition);
            SetToolTip(bpkl, eVent, currentBrowserPosition);
			RefreshControls(bpkl) ;            
        }

        private void SetToolTip(BrowserPack bpk, BROWSING_EVENT br_evnt, short pos)
        {
            WebBrowser brs = bpk.GetBrowser();
            SetToolTip(brs, br_evnt, pos);
        }
        /// <summary>
        /// Tooltip holds the page title, the address when there is one and, for completion or
        /// error, the regulator's duration in whole seconds; 2500 becomes "2 sec" through integer
        /// division.
        /// </summary>
        private void SetToolTip(WebBrowser browser, BROWSING_EVENT br_evnt, short pos)
        {
            if(PProgress.Controls.Count > pos)
            {
                String comment_str;
                Panel ppl = (Panel) indktrs_list[pos];

                comment_str = browser.DocumentTitle + "\n";
                
                if(browser.Url != null)
                {    
                    comment_str += browser.Url.AbsoluteUri + "\n";
                }
                                
				const long x1000 = 1000L;
                if(br_evnt == BROWSING_EVENT.BE_COMPLETE)
                {
					long sec = browsingRegulator.GetCompletionDuration(browser)/x1000;
                    comment_str += sec.ToString() + " sec\n";
                }
                else
                {
                    if(br_evnt == BROWSING_EVENT.BE_ERROR)
                    {
						long sec = browsingRegulator.GetErrorDuration(browser)/x1000;
                        comment_str += sec.ToString() + " sec\n";
                    }
                }
            
                toolTip.SetToolTip(ppl, comment_str);
            }
        }

		/// <summary>
		/// Hides every open pack's control panel when they are shown and shows them when hidden,
		/// then flips the state. Packs created afterwards are not affected.
		/// </summary>
		public void SwitchLCPVisibility()
		{
		    bool t = true;                         
            IEnumerator br_enum = browser_pack_List.GetEnumerator();
            if(br_enum.MoveNext())
			{
				do
				{
					BrowserPack bpk = br_enum.Current as BrowserPack;
					Panel pnl = bpk.GetBrowserControlPanel();
					if(pnlState == t)  pnl.Hide();
					else pnl.Show();
				}while(br_enum.MoveNext());
			}
            pnlState = pnlState? false : true;
		}

		/// <summary>
		/// Takes the first pooled browser, or returns null when the pool is already empty. Taking
		/// the last one refills the pool with 10 more and shows a warning.
		/// </summary>
		private WebBrowser GetInitializedBrowser()
		{
			WebBrowser wBrowser = null;
			if(IntzdBrowserList.Count > 0)
			{
				wBrowser = (WebBrowser) IntzdBrowserList[0];
				IntzdBrowserList.RemoveAt(0);
				if(IntzdBrowserList.Count == 0)
				{
					CreateInitializedBrowsers();
					MessageBox.Show("Excessive Use of Tailored Pages",
						               "Tailored Browsing",   
									   MessageBoxButtons.OK, 
									   MessageBoxIcon.Warning); 
				}
			}

			return wBrowser;
		}

		/// <summary>
		/// The do-while with a start count of 10 creates exactly 10 browsers, each loading the
		/// blank base page.
		/// </summary>
		private void CreateInitializedBrowsers()
		{	// Create initialized browser records to save on creation time of a linear browser
			WebBrowser wBrowser;
			uint count = 10;

			do
			{
				wBrowser = new WebBrowser();
				wBrowser.Dock = DockStyle.Fill;
			    wBrowser.DocumentText = baseDocStr;
				IntzdBrowserList.Add(wBrowser);
				--count;
			} while(count > 0);
		}

		/// <summary>
		/// With disposing true, designer components and the event are released, and the base
		/// disposal runs in finally even if that throws. The finalizer path only calls the base.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}
	}
}
