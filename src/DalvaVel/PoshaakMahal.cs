/*
 * Hosts a design window in which the user browses pages, picks single elements from them and lays
 * the picks out as movable panels, then previews, restyles and exports that layout. Hovering an
 * IMG, DIV, TABLE or OBJECT in the browse pane copies it into the element view; Accept turns it
 * into a CutPieceInfo in cutpieces and a draggable panel on the design area. The preview tab hands
 * cutpieces to TPEngine, and Export writes one VSS tag per piece into an HTML file that links the
 * chosen style sheet. The shared state is cutpieceinfo (the current pick), cutpieces (the live
 * layout), temp_cutpieces and tmpCssName (the Reset snapshot), and the pDOC and pElmntDoc
 * documents set by DocumentCompleted handlers before other methods use them. InitializeCutPieces
 * and SetSkin must run before the form is shown, because the Load handler applies the skin and
 * builds the panels from cutpieces.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Xml.Serialization;

namespace DalvaVel
{
	/// <summary>
	/// Form with a browse pane on the right and, on the left, a tab control holding the work place,
	/// preview and style-sheet editor tabs.
	/// </summary>
	public class PoshaakMahal : Form
	{
		private System.ComponentModel.IContainer components;

		private Panel PBase;
		private Panel PWorkBase;
		private Panel PBrowseBase;
		private Panel PAddressBar;
		private Panel PBrowserBase;
		private Splitter splitter;
		private WebBrowser webBrowser;
		private TabControl TCWorkArea;
		private TabPage TPTailorDesktop;
		private Panel PBtnBase;
		private Panel PBtnsCushion;
		private Panel PBtns;
		private Button BtnExport;
		private Button BtnSave;
		private Button BtnCancel;
		private Splitter SPViewDesign;
		private Panel PDesignArea;
		private Panel PElementView;
		private Label TBxName;
		private Label TBxType;
		private WebBrowser WBrsr;
		private WebBrowser WBrsrPreview;
		private Button BtnAccept;
		private ToolTip toolTip1;
		private ImageList imgList;
		private Panel PFBBase;
		private Panel PFBProgress;
		private PictureBox PBxVSS;
		private SaveFileDialog exportFileDialog;
		private ComboBox CBxUrl;
		private TabPage TPProperties;
		private Panel PCss;
		private TextBox TBxCss;
		private Button BtnLoadCss;
		private Button BtnSaveCss;
		private OpenFileDialog openFileDialog;
		private Panel panel1;
		private Panel panel2;
		private Panel panel3;
		private Label TBxCssFilename;
		private Panel PPrvwCssSel;
		private ComboBox CBxCSSselector;
		private Label label1;
		private Panel PPrvwBtmBase;
		private TabPage TPPreview;

		// To handle communication between documents loading events
		// and conventional programming style
		private HtmlDocument pDOC = null;

		private HtmlDocument pDoc = null;			// Current page tailored
		private HtmlDocument pElmntDoc = null;		// Element view document
		private HtmlDocument pPreviewDoc = null;	// Tailored page preview document

		/// <summary>
		/// The live layout: every accepted or loaded CutPieceInfo, in the order preview, sorting
		/// and export see them.
		/// </summary>
		private ArrayList cutpieces = null;
		/// <summary>
		/// Snapshot of the list taken by InitializeCutPieces and restored by the Reset button.
		/// </summary>
		private ArrayList temp_cutpieces = null;

		/// <summary>
		/// The element the pointer last selected in the browse pane; BtnAccept_Click copies it, and
		/// LoadCutPiece overwrites it through CopyCpiInfo.
		/// </summary>
		private CutPieceInfo cutpieceinfo;

		/// <summary>
		/// Bare file name, with no directory, that the preview and export LINK tags use; tmpCssName
		/// keeps the value from load time for Reset.
		/// </summary>
		private string cssName = "obroto_default.css";
		private string tmpCssName;
		/// <summary>
		/// Tells ElmntHolder_Initialized which path to take: true rebuilds a saved piece from the
		/// browser's Tag, false copies the current pick. It is one field for all panels, so its
		/// value when each DocumentCompleted fires decides the path.
		/// </summary>
		private bool reloading = false;
		/// <summary>
		/// BtnSave is enabled after edits only when this is true.
		/// </summary>
		private bool initialized = false;		// Indicates wether work page is loaded from saved
												// tailored page

		private string baseDocStr = null;
		/// <summary>
		/// baseDocStr is the bare page skeleton; baseCssDocStr adds a BASE and a LINK for cssName
		/// and must be rebuilt whenever cssName changes.
		/// </summary>
		private string baseCssDocStr= null;
		/// <summary>
		/// Pointer position inside a headline button at mouse-down; drag deltas are measured from
		/// it.
		/// </summary>
		private Point holding_point = new Point(0,0);

		/// <summary>
		/// Relative path, so it resolves against the process's current directory.
		/// </summary>
		private static string CSS_DIRECTORY = "CSSs"; 

		/// <summary>
		/// Skin images are read at offsets 0, 1, 2 and 4 from skin_indx, so the list needs at least
		/// skin_indx + 5 images.
		/// </summary>
		private ImageList ILSkin;
		private short skin_indx = 0;

		/// <summary>
		/// Takes the skin image list that ImplementSkin reads when the form loads.
		/// </summary>
		public PoshaakMahal(ImageList img_lst) 
		{
			InitializeComponent();

			pDOC = null;
			pDoc = null;
			pElmntDoc = null;
			pPreviewDoc = null;
			cutpieceinfo = new CutPieceInfo();

			ILSkin = img_lst;

			temp_cutpieces = new ArrayList(); 
			cutpieces = new ArrayList();

			baseCssDocStr = "";
			  
			baseDocStr = "";
		}

		/// <summary>
		/// Designer constructor; it does not assign ILSkin.
		/// </summary>
		public PoshaakMahal() 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			pDOC = null;
			pDoc = null;
			pElmntDoc = null;
			pPreviewDoc = null;
			cutpieceinfo = new CutPieceInfo();

			temp_cutpieces = new ArrayList(); 
			cutpieces = new ArrayList();

			baseCssDocStr = "";
			  
			baseDocStr = "";

		}

		/// <summary>
		/// Owned components are disposed only on an explicit dispose; the base class is disposed on
		/// both paths, even if component disposal throws.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose( disposing );
				}
			}
			else
			{
				base.Dispose( disposing );
			}
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (PoshaakMahal));
			this.PBase = new System.Windows.Forms.Panel ();
			this.splitter = new System.Windows.Forms.Splitter ();
			this.PBrowseBase = new System.Windows.Forms.Panel ();
			this.PBrowserBase = new System.Windows.Forms.Panel ();
			this.webBrowser = new System.Windows.Forms.WebBrowser ();
			this.PAddressBar = new System.Windows.Forms.Panel ();
			this.CBxUrl = new System.Windows.Forms.ComboBox ();
			this.PFBBase = new System.Windows.Forms.Panel ();
			this.PFBProgress = new System.Windows.Forms.Panel ();
			this.PWorkBase = new System.Windows.Forms.Panel ();
			this.TCWorkArea = new System.Windows.Forms.TabControl ();
			this.TPTailorDesktop = new System.Windows.Forms.TabPage ();
			this.SPViewDesign = new System.Windows.Forms.Splitter ();
			this.PDesignArea = new System.Windows.Forms.Panel ();
			this.PElementView = new System.Windows.Forms.Panel ();
			this.PBxVSS = new System.Windows.Forms.PictureBox ();
			this.BtnAccept = new System.Windows.Forms.Button ();
			this.TBxType = new System.Windows.Forms.Label ();
			this.WBrsr = new System.Windows.Forms.WebBrowser ();
			this.PBtnBase = new System.Windows.Forms.Panel ();
			this.PBtnsCushion = new System.Windows.Forms.Panel ();
			this.TBxName = new System.Windows.Forms.Label ();
			this.PBtns = new System.Windows.Forms.Panel ();
			this.BtnExport = new System.Windows.Forms.Button ();
			this.BtnSave = new System.Windows.Forms.Button ();
			this.BtnCancel = new System.Windows.Forms.Button ();
			this.TPPreview = new System.Windows.Forms.TabPage ();
			this.WBrsrPreview = new System.Windows.Forms.WebBrowser ();
			this.PPrvwBtmBase = new System.Windows.Forms.Panel ();
			this.PPrvwCssSel = new System.Windows.Forms.Panel ();
			this.label1 = new System.Windows.Forms.Label ();
			this.CBxCSSselector = new System.Windows.Forms.ComboBox ();
			this.TPProperties = new System.Windows.Forms.TabPage ();
			this.PCss = new System.Windows.Forms.Panel ();
			this.TBxCss = new System.Windows.Forms.TextBox ();
			this.panel1 = new System.Windows.Forms.Panel ();
			this.TBxCssFilename = new System.Windows.Forms.Label ();
			this.panel2 = new System.Windows.Forms.Panel ();
			this.BtnSaveCss = new System.Windows.Forms.Button ();
			this.BtnLoadCss = new System.Windows.Forms.Button ();
			this.panel3 = new System.Windows.Forms.Panel ();
			this.toolTip1 = new System.Windows.Forms.ToolTip (this.components);
			this.imgList = new System.Windows.Forms.ImageList (this.components);
			this.exportFileDialog = new System.Windows.Forms.SaveFileDialog ();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog ();
			this.PBase.SuspendLayout ();
			this.PBrowseBase.SuspendLayout ();
			this.PBrowserBase.SuspendLayout ();
			this.PAddressBar.SuspendLayout ();
			this.PFBBase.SuspendLayout ();
			this.PWorkBase.SuspendLayout ();
			this.TCWorkArea.SuspendLayout ();
			this.TPTailorDesktop.SuspendLayout ();
			this.PElementView.SuspendLayout ();
			((System.ComponentModel.ISupportInitialize) (this.PBxVSS)).BeginInit ();
			this.PBtnBase.SuspendLayout ();
			this.PBtnsCushion.SuspendLayout ();
			this.PBtns.SuspendLayout ();
			this.TPPreview.SuspendLayout ();
			this.PPrvwBtmBase.SuspendLayout ();
			this.PPrvwCssSel.SuspendLayout ();
			this.TPProperties.SuspendLayout ();
			this.PCss.SuspendLayout ();
			this.panel1.SuspendLayout ();
			this.panel2.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// PBase
			// 
			this.PBase.AutoScroll = true;
			this.PBase.BackColor = System.Drawing.Color.Transparent;
			this.PBase.Controls.Add (this.splitter);
			this.PBase.Controls.Add (this.PBrowseBase);
			this.PBase.Controls.Add (this.PWorkBase);
			this.PBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PBase.Location = new System.Drawing.Point (0, 0);
			this.PBase.Name = "PBase";
			this.PBase.Size = new System.Drawing.Size (901, 526);
			this.PBase.TabIndex = 0;
			// 
			// splitter
			// 
			this.splitter.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.splitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitter.Location = new System.Drawing.Point (423, 0);
			this.splitter.MinSize = 208;
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size (3, 526);
			this.splitter.TabIndex = 2;
			this.splitter.TabStop = false;
			// 
			// PBrowseBase
			// 
			this.PBrowseBase.Controls.Add (this.PBrowserBase);
			this.PBrowseBase.Controls.Add (this.PAddressBar);
			this.PBrowseBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PBrowseBase.Location = new System.Drawing.Point (423, 0);
			this.PBrowseBase.Name = "PBrowseBase";
			this.PBrowseBase.Size = new System.Drawing.Size (478, 526);
			this.PBrowseBase.TabIndex = 1;
			// 
			// PBrowserBase
			// 
			this.PBrowserBase.Controls.Add (this.webBrowser);
			this.PBrowserBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PBrowserBase.Location = new System.Drawing.Point (0, 30);
			this.PBrowserBase.Name = "PBrowserBase";
			this.PBrowserBase.Size = new System.Drawing.Size (478, 496);
			this.PBrowserBase.TabIndex = 1;
			// 
			// webBrowser
			// 
			this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser.IsWebBrowserContextMenuEnabled = false;
			this.webBrowser.Location = new System.Drawing.Point (0, 0);
			this.webBrowser.MinimumSize = new System.Drawing.Size (20, 20);
			this.webBrowser.Name = "webBrowser";
			this.webBrowser.ScriptErrorsSuppressed = true;
			this.webBrowser.Size = new System.Drawing.Size (478, 496);
			this.webBrowser.TabIndex = 0;
			this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler (this.webBrowser_DocumentCompleted);
			// 
			// PAddressBar
			// 
			this.PAddressBar.BackColor = System.Drawing.SystemColors.Control;
			this.PAddressBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.PAddressBar.Controls.Add (this.CBxUrl);
			this.PAddressBar.Controls.Add (this.PFBBase);
			this.PAddressBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.PAddressBar.Location = new System.Drawing.Point (0, 0);
			this.PAddressBar.Name = "PAddressBar";
			this.PAddressBar.Padding = new System.Windows.Forms.Padding (6, 4, 4, 3);
			this.PAddressBar.Size = new System.Drawing.Size (478, 30);
			this.PAddressBar.TabIndex = 0;
			// 
			// CBxUrl
			// 
			this.CBxUrl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CBxUrl.FormattingEnabled = true;
			this.CBxUrl.Items.AddRange (new object[] {
				"http://www.sample-host.example/browsing/index.htm",
				"http://www.tailor-site.example/poshaak_mahal/index.htm",
				"http://www.tailor-site.example",
				"http://www.w3.org/Style/CSS/",
				"http://www.w3.org/TR/REC-CSS2/"});
			this.CBxUrl.Location = new System.Drawing.Point (6, 4);
			this.CBxUrl.Margin = new System.Windows.Forms.Padding (4);
			this.CBxUrl.Name = "CBxUrl";
			this.CBxUrl.Size = new System.Drawing.Size (455, 21);
			this.CBxUrl.TabIndex = 2;
			this.CBxUrl.SelectedIndexChanged += new System.EventHandler (this.CBxUrl_SelectedIndexChanged);
			this.CBxUrl.KeyPress += new System.Windows.Forms.KeyPressEventHandler (this.CBxUrl_KeyPressed);
			// 
			// PFBBase
			// 
			this.PFBBase.Controls.Add (this.PFBProgress);
			this.PFBBase.Dock = System.Windows.Forms.DockStyle.Right;
			this.PFBBase.Location = new System.Drawing.Point (461, 4);
			this.PFBBase.Margin = new System.Windows.Forms.Padding (4);
			this.PFBBase.Name = "PFBBase";
			this.PFBBase.Padding = new System.Windows.Forms.Padding (2, 0, 0, 0);
			this.PFBBase.Size = new System.Drawing.Size (11, 21);
			this.PFBBase.TabIndex = 1;
			// 
			// PFBProgress
			// 
			this.PFBProgress.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PFBProgress.Dock = System.Windows.Forms.DockStyle.Right;
			this.PFBProgress.Location = new System.Drawing.Point (3, 0);
			this.PFBProgress.Margin = new System.Windows.Forms.Padding (4);
			this.PFBProgress.Name = "PFBProgress";
			this.PFBProgress.Size = new System.Drawing.Size (8, 21);
			this.PFBProgress.TabIndex = 0;
			// 
			// PWorkBase
			// 
			this.PWorkBase.Controls.Add (this.TCWorkArea);
			this.PWorkBase.Dock = System.Windows.Forms.DockStyle.Left;
			this.PWorkBase.Location = new System.Drawing.Point (0, 0);
			this.PWorkBase.Name = "PWorkBase";
			this.PWorkBase.Size = new System.Drawing.Size (423, 526);
			this.PWorkBase.TabIndex = 0;
			// 
			// TCWorkArea
			// 
			this.TCWorkArea.Controls.Add (this.TPTailorDesktop);
			this.TCWorkArea.Controls.Add (this.TPPreview);
			this.TCWorkArea.Controls.Add (this.TPProperties);
			this.TCWorkArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TCWorkArea.Location = new System.Drawing.Point (0, 0);
			this.TCWorkArea.Margin = new System.Windows.Forms.Padding (0);
			this.TCWorkArea.Name = "TCWorkArea";
			this.TCWorkArea.SelectedIndex = 0;
			this.TCWorkArea.Size = new System.Drawing.Size (423, 526);
			this.TCWorkArea.TabIndex = 2;
			// 
			// TPTailorDesktop
			// 
			this.TPTailorDesktop.BackColor = System.Drawing.SystemColors.Control;
			this.TPTailorDesktop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.TPTailorDesktop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TPTailorDesktop.Controls.Add (this.SPViewDesign);
			this.TPTailorDesktop.Controls.Add (this.PDesignArea);
			this.TPTailorDesktop.Controls.Add (this.PElementView);
			this.TPTailorDesktop.Controls.Add (this.PBtnBase);
			this.TPTailorDesktop.ForeColor = System.Drawing.SystemColors.ControlText;
			this.TPTailorDesktop.Location = new System.Drawing.Point (4, 22);
			this.TPTailorDesktop.Margin = new System.Windows.Forms.Padding (0);
			this.TPTailorDesktop.Name = "TPTailorDesktop";
			this.TPTailorDesktop.Size = new System.Drawing.Size (415, 500);
			this.TPTailorDesktop.TabIndex = 0;
			this.TPTailorDesktop.Text = "Work Place";
			// 
			// SPViewDesign
			// 
			this.SPViewDesign.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.SPViewDesign.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.SPViewDesign.Dock = System.Windows.Forms.DockStyle.Top;
			this.SPViewDesign.Location = new System.Drawing.Point (0, 220);
			this.SPViewDesign.MinSize = 0;
			this.SPViewDesign.Name = "SPViewDesign";
			this.SPViewDesign.Size = new System.Drawing.Size (411, 3);
			this.SPViewDesign.TabIndex = 5;
			this.SPViewDesign.TabStop = false;
			// 
			// PDesignArea
			// 
			this.PDesignArea.AutoScroll = true;
			this.PDesignArea.BackColor = System.Drawing.SystemColors.Control;
			this.PDesignArea.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PDesignArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PDesignArea.Location = new System.Drawing.Point (0, 220);
			this.PDesignArea.Margin = new System.Windows.Forms.Padding (0);
			this.PDesignArea.Name = "PDesignArea";
			this.PDesignArea.Size = new System.Drawing.Size (411, 243);
			this.PDesignArea.TabIndex = 4;
			this.toolTip1.SetToolTip (this.PDesignArea, "Design Area: Place for VSS objects.");
			// 
			// PElementView
			// 
			this.PElementView.AutoScroll = true;
			this.PElementView.BackColor = System.Drawing.Color.Transparent;
			this.PElementView.Controls.Add (this.PBxVSS);
			this.PElementView.Controls.Add (this.BtnAccept);
			this.PElementView.Controls.Add (this.TBxType);
			this.PElementView.Controls.Add (this.WBrsr);
			this.PElementView.Dock = System.Windows.Forms.DockStyle.Top;
			this.PElementView.Location = new System.Drawing.Point (0, 0);
			this.PElementView.Name = "PElementView";
			this.PElementView.Size = new System.Drawing.Size (411, 220);
			this.PElementView.TabIndex = 3;
			// 
			// PBxVSS
			// 
			this.PBxVSS.BackgroundImage = ((System.Drawing.Image) (resources.GetObject ("PBxVSS.BackgroundImage")));
			this.PBxVSS.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.PBxVSS.InitialImage = ((System.Drawing.Image) (resources.GetObject ("PBxVSS.InitialImage")));
			this.PBxVSS.Location = new System.Drawing.Point (2, 2);
			this.PBxVSS.Name = "PBxVSS";
			this.PBxVSS.Size = new System.Drawing.Size (36, 18);
			this.PBxVSS.TabIndex = 6;
			this.PBxVSS.TabStop = false;
			this.toolTip1.SetToolTip (this.PBxVSS, "Compatible for Very Simple Syndication");
			this.PBxVSS.Visible = false;
			// 
			// BtnAccept
			// 
			this.BtnAccept.Image = ((System.Drawing.Image) (resources.GetObject ("BtnAccept.Image")));
			this.BtnAccept.Location = new System.Drawing.Point (30, 20);
			this.BtnAccept.Margin = new System.Windows.Forms.Padding (0);
			this.BtnAccept.Name = "BtnAccept";
			this.BtnAccept.Size = new System.Drawing.Size (19, 19);
			this.BtnAccept.TabIndex = 5;
			this.toolTip1.SetToolTip (this.BtnAccept, "Accept this choice.");
			this.BtnAccept.UseVisualStyleBackColor = true;
			this.BtnAccept.Click += new System.EventHandler (this.BtnAccept_Click);
			// 
			// TBxType
			// 
			this.TBxType.Location = new System.Drawing.Point (48, 3);
			this.TBxType.Name = "TBxType";
			this.TBxType.Size = new System.Drawing.Size (208, 19);
			this.TBxType.TabIndex = 1;
			// 
			// WBrsr
			// 
			this.WBrsr.AllowNavigation = false;
			this.WBrsr.AllowWebBrowserDrop = false;
			this.WBrsr.IsWebBrowserContextMenuEnabled = false;
			this.WBrsr.Location = new System.Drawing.Point (30, 30);
			this.WBrsr.MinimumSize = new System.Drawing.Size (20, 20);
			this.WBrsr.Name = "WBrsr";
			this.WBrsr.ScriptErrorsSuppressed = true;
			this.WBrsr.ScrollBarsEnabled = false;
			this.WBrsr.Size = new System.Drawing.Size (338, 167);
			this.WBrsr.TabIndex = 4;
			this.WBrsr.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler (this.WBrsr_DocumentCompleted);
			// 
			// PBtnBase
			// 
			this.PBtnBase.BackColor = System.Drawing.SystemColors.Control;
			this.PBtnBase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PBtnBase.Controls.Add (this.PBtnsCushion);
			this.PBtnBase.Controls.Add (this.PBtns);
			this.PBtnBase.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PBtnBase.Location = new System.Drawing.Point (0, 463);
			this.PBtnBase.Margin = new System.Windows.Forms.Padding (0);
			this.PBtnBase.Name = "PBtnBase";
			this.PBtnBase.Size = new System.Drawing.Size (411, 33);
			this.PBtnBase.TabIndex = 2;
			// 
			// PBtnsCushion
			// 
			this.PBtnsCushion.BackColor = System.Drawing.SystemColors.Control;
			this.PBtnsCushion.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PBtnsCushion.Controls.Add (this.TBxName);
			this.PBtnsCushion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PBtnsCushion.Location = new System.Drawing.Point (0, 0);
			this.PBtnsCushion.Name = "PBtnsCushion";
			this.PBtnsCushion.Padding = new System.Windows.Forms.Padding (4);
			this.PBtnsCushion.Size = new System.Drawing.Size (215, 29);
			this.PBtnsCushion.TabIndex = 1;
			// 
			// TBxName
			// 
			this.TBxName.BackColor = System.Drawing.Color.Transparent;
			this.TBxName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TBxName.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.TBxName.ForeColor = System.Drawing.SystemColors.ControlText;
			this.TBxName.Location = new System.Drawing.Point (4, 5);
			this.TBxName.Margin = new System.Windows.Forms.Padding (4);
			this.TBxName.Name = "TBxName";
			this.TBxName.Size = new System.Drawing.Size (207, 20);
			this.TBxName.TabIndex = 0;
			this.TBxName.Text = "Title of Tailored Page";
			this.TBxName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip1.SetToolTip (this.TBxName, "Tailored Page Title.");
			this.TBxName.Visible = false;
			// 
			// PBtns
			// 
			this.PBtns.BackColor = System.Drawing.SystemColors.Control;
			this.PBtns.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PBtns.Controls.Add (this.BtnExport);
			this.PBtns.Controls.Add (this.BtnSave);
			this.PBtns.Controls.Add (this.BtnCancel);
			this.PBtns.Dock = System.Windows.Forms.DockStyle.Right;
			this.PBtns.Location = new System.Drawing.Point (215, 0);
			this.PBtns.Margin = new System.Windows.Forms.Padding (0);
			this.PBtns.Name = "PBtns";
			this.PBtns.Size = new System.Drawing.Size (192, 29);
			this.PBtns.TabIndex = 0;
			// 
			// BtnExport
			// 
			this.BtnExport.BackColor = System.Drawing.Color.Transparent;
			this.BtnExport.Location = new System.Drawing.Point (6, 4);
			this.BtnExport.Margin = new System.Windows.Forms.Padding (0);
			this.BtnExport.Name = "BtnExport";
			this.BtnExport.Size = new System.Drawing.Size (56, 22);
			this.BtnExport.TabIndex = 4;
			this.BtnExport.Text = "Export";
			this.toolTip1.SetToolTip (this.BtnExport, "Information will be written in an HTML document, to be interpreted by NotJustBrow" +
					"sing.");
			this.BtnExport.UseVisualStyleBackColor = false;
			this.BtnExport.Click += new System.EventHandler (this.BtnExport_Click);
			// 
			// BtnSave
			// 
			this.BtnSave.BackColor = System.Drawing.Color.Transparent;
			this.BtnSave.Location = new System.Drawing.Point (130, 4);
			this.BtnSave.Name = "BtnSave";
			this.BtnSave.Size = new System.Drawing.Size (56, 22);
			this.BtnSave.TabIndex = 2;
			this.BtnSave.Text = "Save";
			this.toolTip1.SetToolTip (this.BtnSave, "Save the changes to the document.");
			this.BtnSave.UseVisualStyleBackColor = false;
			this.BtnSave.Click += new System.EventHandler (this.BtnSave_Click);
			// 
			// BtnCancel
			// 
			this.BtnCancel.BackColor = System.Drawing.Color.Transparent;
			this.BtnCancel.Location = new System.Drawing.Point (68, 4);
			this.BtnCancel.Name = "BtnCancel";
			this.BtnCancel.Size = new System.Drawing.Size (56, 22);
			this.BtnCancel.TabIndex = 1;
			this.BtnCancel.Text = "Reset";
			this.toolTip1.SetToolTip (this.BtnCancel, "Exit without saving any change.");
			this.BtnCancel.UseVisualStyleBackColor = false;
			this.BtnCancel.Click += new System.EventHandler (this.BtnCancel_Click);
			// 
			// TPPreview
			// 
			this.TPPreview.BackColor = System.Drawing.SystemColors.Control;
			this.TPPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TPPreview.Controls.Add (this.WBrsrPreview);
			this.TPPreview.Controls.Add (this.PPrvwBtmBase);
			this.TPPreview.Location = new System.Drawing.Point (4, 22);
			this.TPPreview.Name = "TPPreview";
			this.TPPreview.Padding = new System.Windows.Forms.Padding (3);
			this.TPPreview.Size = new System.Drawing.Size (415, 500);
			this.TPPreview.TabIndex = 1;
			this.TPPreview.Text = "Preview";
			// 
			// WBrsrPreview
			// 
			this.WBrsrPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.WBrsrPreview.IsWebBrowserContextMenuEnabled = false;
			this.WBrsrPreview.Location = new System.Drawing.Point (3, 3);
			this.WBrsrPreview.MinimumSize = new System.Drawing.Size (20, 20);
			this.WBrsrPreview.Name = "WBrsrPreview";
			this.WBrsrPreview.ScriptErrorsSuppressed = true;
			this.WBrsrPreview.Size = new System.Drawing.Size (405, 457);
			this.WBrsrPreview.TabIndex = 0;
			this.WBrsrPreview.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler (this.WBrsrPreview_DocumentCompleted);
			// 
			// PPrvwBtmBase
			// 
			this.PPrvwBtmBase.Controls.Add (this.PPrvwCssSel);
			this.PPrvwBtmBase.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PPrvwBtmBase.Location = new System.Drawing.Point (3, 460);
			this.PPrvwBtmBase.Margin = new System.Windows.Forms.Padding (0);
			this.PPrvwBtmBase.Name = "PPrvwBtmBase";
			this.PPrvwBtmBase.Size = new System.Drawing.Size (405, 33);
			this.PPrvwBtmBase.TabIndex = 2;
			// 
			// PPrvwCssSel
			// 
			this.PPrvwCssSel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PPrvwCssSel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PPrvwCssSel.Controls.Add (this.label1);
			this.PPrvwCssSel.Controls.Add (this.CBxCSSselector);
			this.PPrvwCssSel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PPrvwCssSel.Location = new System.Drawing.Point (0, 0);
			this.PPrvwCssSel.Name = "PPrvwCssSel";
			this.PPrvwCssSel.Size = new System.Drawing.Size (405, 33);
			this.PPrvwCssSel.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point (12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (61, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Style Sheet";
			this.toolTip1.SetToolTip (this.label1, "select a style sheet for your Tailored Page.");
			// 
			// CBxCSSselector
			// 
			this.CBxCSSselector.FormattingEnabled = true;
			this.CBxCSSselector.Location = new System.Drawing.Point (84, 5);
			this.CBxCSSselector.Name = "CBxCSSselector";
			this.CBxCSSselector.Size = new System.Drawing.Size (175, 21);
			this.CBxCSSselector.TabIndex = 0;
			this.CBxCSSselector.Text = "obroto_default.css";
			this.CBxCSSselector.SelectedIndexChanged += new System.EventHandler (this.CBxCSSselector_SelectedIndexChanged);
			// 
			// TPProperties
			// 
			this.TPProperties.BackColor = System.Drawing.SystemColors.Control;
			this.TPProperties.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.TPProperties.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TPProperties.Controls.Add (this.PCss);
			this.TPProperties.Font = new System.Drawing.Font ("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (unchecked((byte) (0))));
			this.TPProperties.Location = new System.Drawing.Point (4, 22);
			this.TPProperties.Name = "TPProperties";
			this.TPProperties.Size = new System.Drawing.Size (415, 500);
			this.TPProperties.TabIndex = 2;
			this.TPProperties.Text = "Style";
			this.TPProperties.SizeChanged += new System.EventHandler (this.TabPageSizeChanged);
			// 
			// PCss
			// 
			this.PCss.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PCss.Controls.Add (this.TBxCss);
			this.PCss.Controls.Add (this.panel1);
			this.PCss.Controls.Add (this.panel2);
			this.PCss.Controls.Add (this.panel3);
			this.PCss.Location = new System.Drawing.Point (20, 20);
			this.PCss.Name = "PCss";
			this.PCss.Size = new System.Drawing.Size (375, 457);
			this.PCss.TabIndex = 16;
			// 
			// TBxCss
			// 
			this.TBxCss.AcceptsReturn = true;
			this.TBxCss.AcceptsTab = true;
			this.TBxCss.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TBxCss.Font = new System.Drawing.Font ("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (unchecked((byte) (0))));
			this.TBxCss.Location = new System.Drawing.Point (0, 27);
			this.TBxCss.Multiline = true;
			this.TBxCss.Name = "TBxCss";
			this.TBxCss.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.TBxCss.Size = new System.Drawing.Size (371, 392);
			this.TBxCss.TabIndex = 18;
			this.TBxCss.WordWrap = false;
			this.TBxCss.TextChanged += new System.EventHandler (this.TBxCss_TextChanged);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panel1.Controls.Add (this.TBxCssFilename);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point (0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size (371, 27);
			this.panel1.TabIndex = 19;
			// 
			// TBxCssFilename
			// 
			this.TBxCssFilename.AutoSize = true;
			this.TBxCssFilename.BackColor = System.Drawing.Color.Transparent;
			this.TBxCssFilename.Location = new System.Drawing.Point (8, 6);
			this.TBxCssFilename.Name = "TBxCssFilename";
			this.TBxCssFilename.Size = new System.Drawing.Size (81, 14);
			this.TBxCssFilename.TabIndex = 17;
			this.TBxCssFilename.Text = "obroto_default.css";
			this.TBxCssFilename.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.Control;
			this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panel2.Controls.Add (this.BtnSaveCss);
			this.panel2.Controls.Add (this.BtnLoadCss);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point (0, 419);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size (371, 34);
			this.panel2.TabIndex = 20;
			// 
			// BtnSaveCss
			// 
			this.BtnSaveCss.BackColor = System.Drawing.Color.Transparent;
			this.BtnSaveCss.Enabled = false;
			this.BtnSaveCss.Location = new System.Drawing.Point (309, 6);
			this.BtnSaveCss.Name = "BtnSaveCss";
			this.BtnSaveCss.Size = new System.Drawing.Size (55, 22);
			this.BtnSaveCss.TabIndex = 14;
			this.BtnSaveCss.Text = "Save";
			this.toolTip1.SetToolTip (this.BtnSaveCss, "Save");
			this.BtnSaveCss.UseVisualStyleBackColor = false;
			this.BtnSaveCss.Click += new System.EventHandler (this.BtnSaveCss_Click);
			// 
			// BtnLoadCss
			// 
			this.BtnLoadCss.BackColor = System.Drawing.Color.Transparent;
			this.BtnLoadCss.Location = new System.Drawing.Point (248, 6);
			this.BtnLoadCss.Name = "BtnLoadCss";
			this.BtnLoadCss.Size = new System.Drawing.Size (55, 23);
			this.BtnLoadCss.TabIndex = 15;
			this.BtnLoadCss.Text = "Open";
			this.toolTip1.SetToolTip (this.BtnLoadCss, "Load a CSS file");
			this.BtnLoadCss.UseVisualStyleBackColor = false;
			this.BtnLoadCss.Click += new System.EventHandler (this.BtnLoadCss_Click);
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.SystemColors.Info;
			this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel3.Location = new System.Drawing.Point (0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size (371, 453);
			this.panel3.TabIndex = 21;
			// 
			// imgList
			// 
			this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject ("imgList.ImageStream")));
			this.imgList.TransparentColor = System.Drawing.Color.Transparent;
			this.imgList.Images.SetKeyName (0, "move_anchor.ico");
			// 
			// exportFileDialog
			// 
			this.exportFileDialog.DefaultExt = "htm";
			this.exportFileDialog.InitialDirectory = "PoshaakMahal";
			this.exportFileDialog.RestoreDirectory = true;
			this.exportFileDialog.Title = "Export";
			// 
			// openFileDialog
			// 
			this.openFileDialog.AddExtension = false;
			this.openFileDialog.DefaultExt = "css";
			this.openFileDialog.FileName = "obroto_default.css";
			this.openFileDialog.Filter = "Cascade Style Sheets|*.css";
			this.openFileDialog.InitialDirectory = "CSSs";
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.Title = "Load CSS File";
			// 
			// PoshaakMahal
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 13);
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size (901, 526);
			this.Controls.Add (this.PBase);
			this.Icon = ((System.Drawing.Icon) (resources.GetObject ("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "PoshaakMahal";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "The Web Tailor";
			this.Load += new System.EventHandler (this.PoshaakMahal_Load);
			this.PBase.ResumeLayout (false);
			this.PBrowseBase.ResumeLayout (false);
			this.PBrowserBase.ResumeLayout (false);
			this.PAddressBar.ResumeLayout (false);
			this.PFBBase.ResumeLayout (false);
			this.PWorkBase.ResumeLayout (false);
			this.TCWorkArea.ResumeLayout (false);
			this.TPTailorDesktop.ResumeLayout (false);
			this.PElementView.ResumeLayout (false);
			((System.ComponentModel.ISupportInitialize) (this.PBxVSS)).EndInit ();
			this.PBtnBase.ResumeLayout (false);
			this.PBtnsCushion.ResumeLayout (false);
			this.PBtns.ResumeLayout (false);
			this.TPPreview.ResumeLayout (false);
			this.PPrvwBtmBase.ResumeLayout (false);
			this.PPrvwCssSel.ResumeLayout (false);
			this.PPrvwCssSel.PerformLayout ();
			this.TPProperties.ResumeLayout (false);
			this.PCss.ResumeLayout (false);
			this.PCss.PerformLayout ();
			this.panel1.ResumeLayout (false);
			this.panel1.PerformLayout ();
			this.panel2.ResumeLayout (false);
			this.ResumeLayout (false);
		}
		#endregion

		#region Designer unmodifiable code

		/// <summary>
		/// Applies skin images to the form, tabs and panels; MouseUpEvent later restores the
		/// design-area image after guide lines are drawn over it.
		/// </summary>
		private void ImplementSkin()
		{ 
			if(ILSkin == null)		// the parameterless constructor gives no skin
				return;
			BackgroundImage = ILSkin.Images[skin_indx];
			TCWorkArea.BackgroundImageLayout = ImageLayout.Stretch;
			TCWorkArea.BackgroundImage = ILSkin.Images[skin_indx + 1];
			TPTailorDesktop.BackgroundImage = ILSkin.Images[skin_indx];
			TPProperties.BackgroundImage = ILSkin.Images[skin_indx + 1];
			PDesignArea.BackgroundImage = ILSkin.Images[skin_indx + 1];

			PAddressBar.BackgroundImage = ILSkin.Images[skin_indx + 1];
			panel1.BackgroundImage = ILSkin.Images[skin_indx + 4];
			panel2.BackgroundImage = ILSkin.Images[skin_indx + 4];
			PBtnsCushion.BackgroundImage = ILSkin.Images[skin_indx + 2];
			PBtns.BackgroundImage = ILSkin.Images[skin_indx + 4];
			PPrvwCssSel.BackgroundImage = ILSkin.Images[skin_indx];
			TPPreview.BackgroundImage = ILSkin.Images[skin_indx + 1];
		}

		/// <summary>
		/// Rebuilds the design area from cutpieces: it removes every panel, then creates one panel
		/// per piece at its stored destination.
		/// </summary>
		private void DisplayExistingCutPieces()
		{
			PDesignArea.Controls.Clear();
			if(cutpieces.Count>0)
			{
				foreach(CutPieceInfo cpi in cutpieces)
				{
					LoadCutPiece(cpi); 
				}
			}
		}
		

		/// <summary>
		/// GetFileSystemEntries returns paths such as "CSSs\blue.css", and Substring(5) strips the
		/// five-character "CSSs\" prefix to leave "blue.css". A missing directory is ignored, so
		/// the selector keeps only its designer text.
		/// </summary>
		private void LoadCSSFileNames4Selection()
		{
			try
			{
				foreach(string str in Directory.GetFileSystemEntries(CSS_DIRECTORY))
				{
					if(str.EndsWith(".css") && ! str.Equals("obroto_default.css"))
					CBxCSSselector.Items.Add(str.Substring(5));
				}
			}catch(DirectoryNotFoundException)
			{

			}
		}

		/// <summary>
		/// The order matters: the skeleton strings must exist before InitializeBrowsers loads them,
		/// and tmpCssName is copied only after cssName is final, so Reset returns to this state.
		/// Hooking Selected makes a switch to the preview tab rebuild the preview.
		/// </summary>
		private void PoshaakMahal_Load(object sender, System.EventArgs e)
		{
			ImplementSkin();

			LoadCSSFileNames4Selection();

			TCWorkArea.Selected += new TabControlEventHandler(PreviewRequested); 

			BtnSave.Enabled = false;
			BtnExport.Enabled = false;
			InitializeBaseDocString();
			LoadNamedCSS(cssName);
			InitializeBaseCssDocString();
			InitializeBrowsers();
			tmpCssName = cssName; 
			DisplayExistingCutPieces();
		}

		/// <summary>
		/// Both loads finish asynchronously; their DocumentCompleted handlers set pPreviewDoc and
		/// trigger a preview, and set pDOC for the element view.
		/// </summary>
		private void InitializeBrowsers()
		{
			WBrsrPreview.DocumentText = baseCssDocStr;
			WBrsr.DocumentText = baseDocStr; 
		}

		/// <summary>
		/// The two lists are shallow copies that share the same CutPieceInfo objects, so the Reset
		/// snapshot keeps which pieces exist, while changes made through SetDstnLocation show in
		/// both.
		/// </summary>
		public void InitializeCutPieces(NodeData nd_data)
		{
			ArrayList list_of_cuts = nd_data.GetTailoredData();

			cssName = nd_data.GetStyleSheetName(); 

			temp_cutpieces = new ArrayList(list_of_cuts); 
			cutpieces = new ArrayList(list_of_cuts); 

			if(cutpieces.Count>0)
				BtnExport.Enabled = true;

			TBxName.Visible = true;
			TBxName.Text = nd_data.GetLocationName(); 
			PBtns.Width = 192;
			initialized = true;
		}

		/// <summary>
		/// Same as the overload above without a title or style sheet; Reset calls it with the
		/// snapshot, which copies the snapshot again so it survives.
		/// </summary>
		public void InitializeCutPieces(ArrayList cut_pieces)
		{
			temp_cutpieces = new ArrayList(cut_pieces); 
			cutpieces = new ArrayList(cut_pieces);

			if(cutpieces.Count>0)
				BtnExport.Enabled = true;

			PBtns.Width = 192;
			initialized = true;
		}

		/// <summary>
		/// The label changes only when the read succeeds; on failure OpenFileReader has already
		/// shown an error.
		/// </summary>
		private void LoadDefaultCSS() 
		{
			
			if(ReadCssFile(CSS_DIRECTORY + @"\" + "obroto_default.css") == true) 
				TBxCssFilename.Text = "obroto_default.css";
		}

		/// <summary>
		/// Reads CSSs\cssname into the editor; on failure the label keeps its old text.
		/// </summary>
		private void LoadNamedCSS(string cssname) 
		{
			if(ReadCssFile(CSS_DIRECTORY + @"\" + cssname)==true)
				TBxCssFilename.Text = cssname; 
		}

		/// <summary>
		/// Resizes the window of the document the element belongs to, not the element-view browser.
		/// </summary>
		private void PrepareBrowser4ElementView(Rectangle rect, HtmlElement elmnt)
		{
			HtmlWindow wndw = elmnt.Document.Window;
			wndw.Size = rect.Size; 
		}

		/// <summary>
		/// Sizes the element view to the element's offset rectangle and centres it. For example, a
		/// 411-wide view and a 200-wide element give Left = (411 - 200) / 2 = 105; an element wider
		/// than the view sits at 0. Accept follows the browser's left edge.
		/// </summary>
		private void PrepareBrowser4ElementView(Rectangle rect) 
		{

			WBrsr.Size = rect.Size;
						

			short width = (short) PElementView.Width;

			if(width > WBrsr.Width)	{ WBrsr.Left = (width-WBrsr.Width)/2; }

			else { WBrsr.Left = 0; }

			BtnAccept.Left = WBrsr.Left; 
		}

		/// <summary>
		/// Requires pDOC, which WBrsr_DocumentCompleted sets. Every element except the body's first
		/// child (the absolutely positioned div) is blanked, which also empties that div. A
		/// placeholder with the same tag is then appended to the div and replaced by the stored
		/// outer HTML.
		/// </summary>
		private void InsertHtmlElement()
		{
			HtmlElement basel;
			
			HtmlElement pBaseElmnt = cutpieceinfo.GetHtmlElement();

			Rectangle rect = pBaseElmnt.OffsetRectangle;

			PrepareBrowser4ElementView(rect); 
			foreach(HtmlElement et in pDOC.Body.All)
			{
				if(! et.Equals(pDOC.Body.FirstChild))
					et.OuterHtml = "";
			}

			// Insert element domain all clean.
			basel = pDOC.CreateElement(pBaseElmnt.TagName);
			pDOC.Body.FirstChild.AppendChild(basel);

			basel.OuterHtml = cutpieceinfo.GetOuterHtml();

		}

		/// <summary>
		/// Shows "TAG, id" and enables Accept only when the element has a non-empty id, because
		/// that id is written into the exported VSS tag; null and empty ids both disable it.
		/// </summary>
		private void VSSCompatibility(HtmlElement pElmnt)
		{
			TBxType.Text = pElmnt.TagName + ", " + pElmnt.Id; 

			if(pElmnt.Id == null)
			{
				PBxVSS.Visible = false;
				BtnAccept.Enabled = false;
				return;
			}

			if(pElmnt.Id.Equals(""))
			{
				PBxVSS.Visible = false;
				BtnAccept.Enabled = false;
			} else
			{
				PBxVSS.Visible = true;
				BtnAccept.Enabled = true;
			}

		}

		/// <summary>
		/// While Ctrl is held the address bar turns dark and the current pick is left unchanged, so
		/// the pointer can leave the element without replacing it. Only the four container tags are
		/// picked. Access violations from the browser are caught and dropped.
		/// </summary>
		private void MouseOverEventHandler(Object sender, HtmlElementEventArgs e)
		{
			try
			{
				HtmlElement pBaseElmnt = e.ToElement;

				if(e.CtrlKeyPressed==true)
				{
					PAddressBar.BackColor = SystemColors.ControlDarkDark;
					
				}else
				{ 
					PAddressBar.BackColor = SystemColors.Control;
				}

				if(pBaseElmnt == null) return;

				if(!(pBaseElmnt.TagName.Equals("IMG") ||
					pBaseElmnt.TagName.Equals("DIV") ||
					pBaseElmnt.TagName.Equals("TABLE") ||
					pBaseElmnt.TagName.Equals("OBJECT"))) return;

				if(!e.CtrlKeyPressed)
				{	
					VSSCompatibility(pBaseElmnt); 
					cutpieceinfo.SetHtmlElement(pBaseElmnt);
					InsertHtmlElement(); 
				}

			}catch(AccessViolationException ex)
			{
				ex.ToString();
			}
		}

		/// <summary>
		/// Runs after each completed load in the browse pane: it hooks MouseOver on the new
		/// document and turns the status box green.
		/// </summary>
		private void webBrowser_DocumentCompleted(object sender, 
			WebBrowserDocumentCompletedEventArgs e)
		{
			try
			{
				WebBrowser pBrowser = (WebBrowser) sender;

				pDoc = pBrowser.Document;

				pDoc.MouseOver += new HtmlElementEventHandler(MouseOverEventHandler); 

				SetFeedback(true);

			}catch(AccessViolationException ex)
			{
				ex.ToString();
			}
		}

		/// <summary>
		/// Orange means navigating and green means loaded; Refresh repaints at once instead of
		/// waiting for the message loop.
		/// </summary>
		private void SetFeedback(bool completed) 
		{
			if(completed) {PFBProgress.BackColor =  Color.LightGreen;}
			else { PFBProgress.BackColor =  Color.Orange; }
			
			PFBProgress.Refresh(); 
		}

		/// <summary>
		/// BASE points at the default sheet inside CSSs, so the relative LINK resolves beside it.
		/// For example, with current directory C:\app and cssName "blue.css", the link resolves to
		/// C:\app\CSSs\blue.css.
		/// </summary>
		private void InitializeBaseCssDocString()
		{
			baseCssDocStr = 
				"<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n" + 
				"<html>\n" + 
				"<head>\n" +
				"<base target=\"_blank\">\n" +
				"<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n" +
				"<title>DalvaVel - Tailored To Suite</title>\n" + 
				"<BASE href=\"" + Directory.GetCurrentDirectory() + 
				@"\" + CSS_DIRECTORY + @"\" + @"obroto_default.css" + "\" >\n" + 
				"<LINK rel=\"stylesheet\" href=\"" + cssName + "\" type=\"text/css\" >\n" + 
				"</head>\n" + 
				"<body class=\"global\">\n" + 
				@"<div style=""position:absolute; top:0px; left:0px"">" + "\n" +
				"</body>\n" + 
				"</html>\n";
			

		}

		/// <summary>
		/// No style sheet is linked here. The body's first child, an absolute div at 0,0, is where
		/// the insert, transfer and empty-page methods append content.
		/// </summary>
		private void InitializeBaseDocString()
		{
			baseDocStr = 
				"<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n" + 
				"<html>\n" + 
				"<head>\n" +
				"<base target=\"_blank\">\n" +
				"<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n" +
				"<title>DalvaVel - Tailored To Suite</title>\n" + 
				"</head>\n" + 
				"<body class=\"global\">\n" + 
				@"<div style=""position:absolute; top:0px; left:0px"">" + "\n" +
				"</body>\n" + 
				"</html>\n";

		}

		/// <summary>
		/// Controls[0] is the headline button, because GetElementDisplayPanel adds it first. The
		/// tooltip lists source, id, destination, size and access time; a piece at 277,10 that is
		/// 163 by 170 shows "Left, Top 277,10" and "Wide, High 163,170".
		/// </summary>
		private void SetElementInfo(Panel pnl, CutPieceInfo cpi)
		{
			string str=null;
			
			Button btn = (Button) pnl.Controls[0];

			int time = cpi.GetAccessDuration();
			
			int height = cpi.GetHeight();
			int width = cpi.GetWidth(); 

			int top = cpi.GetDstnLocation().Y;
			int left = cpi.GetDstnLocation().X;

			str = "Source"		+ "\t\t "	+ cpi.GetDocUrl();
			str = str	+ "\nID"			+ "\t\t "	+ cpi.GetElementID();
			str = str	+ "\nLeft, Top"	+ "\t "	+ left	+ "," + top;
			str = str	+ "\nWide, High"	+ "\t "	+ width	+ "," + height;
			str = str	+ "\nTime"		+ "\t\t "	+ time + " ms"; 
			
			toolTip1.SetToolTip(btn, str);
		}

		/// <summary>
		/// Controls[1] is the panel's browser. The load completes asynchronously and
		/// ElmntHolder_Initialized then reads reloading, so the flag is set first.
		/// </summary>
		private void LoadBasicDoc(Panel pnl, bool yesOrno)
		{
			reloading = yesOrno; 
			
			WebBrowser wbrs = (WebBrowser) pnl.Controls[1];

			wbrs.DocumentText = baseDocStr; 
		}

		/// <summary>
		/// Copies the current pick into a panel's freshly loaded document. It reads cutpieceinfo as
		/// it is when the load completes, not when Accept was pressed.
		/// </summary>
		private void TransferElement(HtmlDocument html_doc)
		{
			HtmlElement pBaseElmnt = cutpieceinfo.GetHtmlElement();
			HtmlElement pCloneElement;

			Rectangle rect = pBaseElmnt.OffsetRectangle;

			PrepareBrowser4ElementView(rect, pBaseElmnt); 

			// Insert element domain all clean.
			pCloneElement = html_doc.CreateElement(pBaseElmnt.TagName);
			html_doc.Body.FirstChild.AppendChild(pCloneElement);

			pCloneElement.OuterHtml = cutpieceinfo.GetOuterHtml();
		}

		/// <summary>
		/// Rebuilds a saved piece from its stored outer HTML in pElmntDoc, which
		/// ElmntHolder_Initialized sets just before calling here; no live source element is needed.
		/// </summary>
		private void FetchedElement(CutPieceInfo cpi)
		{
			HtmlElement notCloneElmnt = pElmntDoc.CreateElement(cpi.GetType());
			pElmntDoc.Body.FirstChild.AppendChild(notCloneElmnt);
			notCloneElmnt.OuterHtml = cpi.GetOuterHtml();
		}

		/// <summary>
		/// Only the HtmlElement is copied across; the copy's other fields are whatever the
		/// constructor and SetHtmlElement give it.
		/// </summary>
		private CutPieceInfo GetCutPieceCopy(CutPieceInfo cpi)
		{
			CutPieceInfo cutpiece = new CutPieceInfo();

			cutpiece.SetHtmlElement(cpi.GetHtmlElement());

			return cutpiece;
		}

		/// <summary>
		/// Places the new panel 2 px right of the rightmost edge and level with the highest top of
		/// the existing panels. With panels at Left 10, Top 10, Width 163 and at Left 175, Top 40,
		/// Width 100, right = 275 and top = 10, so the new panel lands at 277,10; an empty area
		/// gives 2,10.
		/// </summary>
		private void BtnAccept_Click(object sender, EventArgs e)
		{
			Panel pnl;

			short right = 0;
			short top = 10000;
			if(PDesignArea.Controls.Count == 0) { top = 10; }
			foreach(Control pnlF in PDesignArea.Controls) 
			{ 
				if(right < pnlF.Left + pnlF.Width) 
				{ right = (short)(pnlF.Left + pnlF.Width); }

				if(top > pnlF.Top) { top = (short) pnlF.Top; }
			}

			CutPieceInfo cutpiece = GetCutPieceCopy(cutpieceinfo);

			Rectangle recF = cutpiece.GetHtmlElement().OffsetRectangle; 

			pnl = GetElementDisplayPanel();

			pnl.Left = right + Convert.ToInt16(2);
			pnl.Top = top;

			Point dstn = pnl.Location; 
			cutpiece.SetDstnLocation(dstn);
			pnl.Height = recF.Height;
			pnl.Width = recF.Width;

			// Tag and parent are set before LoadBasicDoc(false), so the completed load takes the
			// TransferElement path.
			pnl.Tag = cutpiece;

			PDesignArea.Controls.Add(pnl);

			LoadBasicDoc(pnl, false);
				
			SetElementInfo(pnl, cutpiece);

			cutpieces.Add(cutpiece);
			
			// Accept stays disabled until the next hover over an element with an id enables it
			// again.
			BtnAccept.Enabled = false; 

			BtnSave.Enabled = initialized;
		}

		/// <summary>
		/// Panel and size come from the saved piece. The browser is the control whose width equals
		/// the panel's client width (it fills the panel; the 17-px button does not). It is tagged
		/// with the piece and loaded with reloading = true, so FetchedElement rebuilds it.
		/// </summary>
		private void LoadCutPiece(CutPieceInfo cpi) 
		{
			Panel pnl = GetElementDisplayPanel(); 

			Point LocToPlacePnl = cpi.GetDstnLocation();

			pnl.Left = LocToPlacePnl.X + 0;
			pnl.Top = LocToPlacePnl.Y + 0; 
			pnl.Height = cpi.GetHeight(); 
			pnl.Width = cpi.GetWidth(); 

			pnl.Tag = cpi; 

			SetElementInfo(pnl, cpi);

			PDesignArea.Controls.Add(pnl);

			foreach(Control pnlCntrl in pnl.Controls)
			{
				Size sz1 = pnlCntrl.Size;
				Size sz2 = pnl.ClientSize;
				if(sz1.Width == sz2.Width)
				{
					cutpieceinfo.CopyCpiInfo(cpi);
					((WebBrowser)pnlCntrl).Tag = cpi;
					LoadBasicDoc(pnl, true);
					break;
				}
			}
		}

		/// <summary>
		/// Clears pDoc and shows orange until webBrowser_DocumentCompleted sets it again;
		/// navigation errors only go to the console.
		/// </summary>
		private void CBxUrl_SelectedIndexChanged(object sender, EventArgs e)
		{
			pDoc = null;
			try
			{
				SetFeedback(false);
				webBrowser.Navigate(CBxUrl.Text);
				
			}catch(Exception)
			{
				Console.WriteLine("Error in Navigation");
			}
		}

		/// <summary>
		/// Same navigation as choosing from the list, triggered only by Enter.
		/// </summary>
		private void CBxUrl_KeyPressed(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar=='\r')
			{
				pDoc = null;
				try
				{
					SetFeedback(false);
					webBrowser.Navigate(CBxUrl.Text);
					
				}catch(Exception)
				{
					Console.WriteLine("Error in Navigation");
				}
			}
		}

		/// <summary>
		/// Supplies pDOC, which InsertHtmlElement needs before any hover can update the element
		/// view.
		/// </summary>
		private void WBrsr_DocumentCompleted(object sender, 
			WebBrowserDocumentCompletedEventArgs e)
		{
			WebBrowser pBrowser = (WebBrowser) sender; 

			pDOC = pBrowser.Document; 
		}

		/// <summary>
		/// Repaints the design area plain and draws blue lines between matching corners of the
		/// dragged panel and every other panel that shares an exact edge coordinate and lies on
		/// that side. For example, a source top-left at 100,50 and another panel with Top 50 and
		/// Right 80 get a line from 100,50 to 80,50. The lines last only until the next repaint.
		/// </summary>
		private void FindAdjacentAlignedElements(Panel srcPnl)
		{
			Graphics gr = PDesignArea.CreateGraphics();

			Color clr = SystemColors.Control;
			gr.Clear(clr);

			Pen pn = new Pen(Color.Blue); 

			Point srcTL, srcTR, srcBL, srcBR, 
				dstTL, dstTR, dstBL, dstBR;

			Rectangle srcRect = srcPnl.Bounds;
			Rectangle dstRect;

			srcTL = new Point(srcRect.Left, srcRect.Top);
			srcTR = new Point(srcRect.Right, srcRect.Top);
			srcBL = new Point(srcRect.Left, srcRect.Bottom);
			srcBR = new Point(srcRect.Right, srcRect.Bottom);

			foreach(Control destC in PDesignArea.Controls)
			{
				if(destC.Equals(srcPnl)) continue;

				dstRect = destC.Bounds;
				dstTL = new Point(dstRect.Left, dstRect.Top);
				dstTR = new Point(dstRect.Right, dstRect.Top);
				dstBL = new Point(dstRect.Left, dstRect.Bottom);
				dstBR = new Point(dstRect.Right, dstRect.Bottom);

				if(srcRect.Top == dstRect.Top && dstRect.Right < srcRect.Left) { gr.DrawLine(pn, srcTL, dstTR); }
				if(srcRect.Top == dstRect.Bottom && dstRect.Right < srcRect.Left) { gr.DrawLine(pn, srcTL, dstBR); }
				if(srcRect.Left == dstRect.Right && dstRect.Bottom < srcRect.Top) { gr.DrawLine(pn, srcTL, dstBR); }
				if(srcRect.Left == dstRect.Left && dstRect.Bottom < srcRect.Top) { gr.DrawLine(pn, srcTL, dstBL); }
               
				if(srcRect.Bottom == dstRect.Top && dstRect.Right < srcRect.Left) { gr.DrawLine(pn, srcBL, dstTR); }
				if(srcRect.Bottom == dstRect.Bottom && dstRect.Right < srcRect.Left) { gr.DrawLine(pn, srcBL, dstBR); }
				if(srcRect.Left == dstRect.Right && srcRect.Bottom < dstRect.Top) { gr.DrawLine(pn, srcBL, dstTR); }
				if(srcRect.Left == dstRect.Left && srcRect.Bottom < dstRect.Top) { gr.DrawLine(pn, srcBL, dstTL); }

				if(srcRect.Top == dstRect.Top && srcRect.Right < dstRect.Left) { gr.DrawLine(pn, srcTR, dstTL); }
				if(srcRect.Top == dstRect.Bottom && srcRect.Right < dstRect.Left) { gr.DrawLine(pn, srcTR, dstBL); }
				if(srcRect.Right == dstRect.Right && dstRect.Bottom < srcRect.Top) { gr.DrawLine(pn, srcTR, dstBR); }
				if(srcRect.Right == dstRect.Left && dstRect.Bottom < srcRect.Top) { gr.DrawLine(pn, srcTR, dstBL); }

				if(srcRect.Bottom == dstRect.Top && srcRect.Right < dstRect.Left) { gr.DrawLine(pn, srcBR, dstTL); }
				if(srcRect.Bottom == dstRect.Bottom && srcRect.Right < dstRect.Left) { gr.DrawLine(pn, srcBR, dstBL); }
				if(srcRect.Right == dstRect.Right && srcRect.Bottom < dstRect.Top) { gr.DrawLine(pn, srcBR, dstTR); }
				if(srcRect.Right == dstRect.Left && srcRect.Bottom < dstRect.Top) { gr.DrawLine(pn, srcBR, dstTL); }

			}
			pn.Dispose();
			gr.Dispose();
		}

		/// <summary>
		/// e.Location is relative to the button, which moves with its panel, so each move shifts
		/// the panel by the offset from the grip point. A grip at 5,5 and a move at 9,3 shift the
		/// panel by +4, -2.
		/// </summary>
		private void MouseMoveEvent(object sender, MouseEventArgs e) 
		{
			
			if (e.Button == MouseButtons.Left) 
			{ 
				Button srcBtn = (Button) sender; 
				Panel srcPnl = (Panel) srcBtn.Tag; 
			
				int difX, difY;
				difX = e.Location.X - holding_point.X; 
				difY = e.Location.Y - holding_point.Y; 
				
				srcPnl.Left = srcPnl.Left + difX;
				srcPnl.Top = srcPnl.Top + difY;

				FindAdjacentAlignedElements(srcPnl);
				
			}
		}

		/// <summary>
		/// Converts the release point to design-area client coordinates. A negative X or Y means
		/// the piece was dropped left of or above the area, so it is removed from cutpieces and
		/// disposed.
		/// </summary>
		private void MouseUpEvent(object sender, MouseEventArgs e) 
		{
			if (e.Button == MouseButtons.Left) 
			{  
				Button btn = (Button) sender; 
				Panel pnl = (Panel) (btn.Tag);
				btn.Cursor = Cursors.Default; 

				Point pntBtn = e.Location; 
				Point pntScrn = btn.PointToScreen(pntBtn);
				Point pntPnl = PDesignArea.PointToClient(pntScrn);

				Point pntScrl = PDesignArea.AutoScrollPosition; 
				// AutoScrollPosition is zero or negative, so subtracting it gives content
				// coordinates. For example, a panel at client 30,40 scrolled down 100 gives 30,140;
				// the panel's place, not the pointer's, becomes the stored destination.
				Point pntDstn = new Point(pnl.Left - pntScrl.X, pnl.Top - pntScrl.Y); 

				if(pntPnl.X >= 0 && pntPnl.Y >= 0)
				{
					Point headL = new Point(2,2);
					btn.Location = headL;
					btn.BringToFront();

					CutPieceInfo cpi = (CutPieceInfo) pnl.Tag;
					cpi.SetDstnLocation(pntDstn); 
					SetElementInfo(pnl, cpi);
				}else 
				{
					 
					CutPieceInfo cpi = (CutPieceInfo) pnl.Tag;
					cutpieces.Remove(cpi); 
					if(pnl!=null) pnl.Dispose(); 
					if(btn!=null) btn.Dispose(); 
				}

				// Restoring the background image erases the guide lines drawn during the drag.
				PDesignArea.BackgroundImage = ILSkin.Images[skin_indx + 1]; 
				BtnSave.Enabled = initialized;

			}
		}

		/// <summary>
		/// Records the grip point that MouseMoveEvent measures from, and shows the move cursor.
		/// </summary>
		private void MouseDownEvent(object sender, MouseEventArgs e) 
		{ 
		
			if (e.Button == MouseButtons.Left) 
			{
				Button btn = (Button) sender;
				btn.Cursor = Cursors.SizeAll;
				holding_point = e.Location; 
			}
		}

		/// <summary>
		/// DocumentCompleted handler for every panel browser: it publishes the panel's document as
		/// pElmntDoc and fills it either from the saved piece or from the current pick.
		/// </summary>
		private void ElmntHolder_Initialized(object sender, 
			WebBrowserDocumentCompletedEventArgs e)
		{
			WebBrowser pbrsr = (WebBrowser) sender;

			pElmntDoc = pbrsr.Document; 

			if(reloading == true) 
			{
				CutPieceInfo cpi = (CutPieceInfo) pbrsr.Tag; 
				FetchedElement(cpi); 
			} else
			{
				TransferElement(pbrsr.Document);
			}

		}

		/// <summary>
		/// The add order is relied on elsewhere: the button is Controls[0] and the browser is
		/// Controls[1]. The button's Tag is the panel, which the drag handlers move. The 163 by 170
		/// size is a default that callers overwrite.
		/// </summary>
		private Panel GetElementDisplayPanel()
		{
			Panel PElementHolder = new Panel();

			WebBrowser WBrsrElement = new WebBrowser();

			Button HeadLine = new Button(); 

			ComponentResourceManager resources = new ComponentResourceManager(typeof(PoshaakMahal)); 

			PElementHolder.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			PElementHolder.BorderStyle = BorderStyle.Fixed3D;
			PElementHolder.Controls.Add(HeadLine);
			PElementHolder.Controls.Add(WBrsrElement);
			PElementHolder.Cursor = Cursors.Hand;
			PElementHolder.Name = "Element Holding Panel";
			PElementHolder.Size = new System.Drawing.Size(163, 170);

			WBrsrElement.Dock = DockStyle.Fill;
			WBrsrElement.MinimumSize = new System.Drawing.Size(20, 20);
			WBrsrElement.Name = "Element Display Browser";
			WBrsrElement.ScrollBarsEnabled = false;
			WBrsrElement.ScriptErrorsSuppressed = true;
			WBrsrElement.IsWebBrowserContextMenuEnabled = false;
			WBrsrElement.AllowWebBrowserDrop = false;
			WBrsrElement.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(ElmntHolder_Initialized);

			HeadLine.FlatAppearance.BorderColor = Color.SteelBlue; 
			HeadLine.FlatStyle = FlatStyle.Flat; 

			HeadLine.Image = imgList.Images[0];
			HeadLine.Location = new Point(2, 2);
			HeadLine.Name = "Movement Initiator Button";
			HeadLine.Size = new System.Drawing.Size(17, 17);
			HeadLine.UseVisualStyleBackColor = true; 
			HeadLine.Visible = true; 
			HeadLine.Tag = PElementHolder; 

			HeadLine.MouseMove += new MouseEventHandler(MouseMoveEvent); 
			HeadLine.MouseUp += new MouseEventHandler(MouseUpEvent); 
			HeadLine.MouseDown += new MouseEventHandler(MouseDownEvent); 

			return PElementHolder; 
		}

		/// <summary>
		/// Every reload of the preview skeleton, at startup or after a style-sheet change, acts as
		/// if the preview tab were selected, so the preview is rebuilt against the new document.
		/// </summary>
		private void WBrsrPreview_DocumentCompleted(object sender, 
			WebBrowserDocumentCompletedEventArgs e)
		{
			WebBrowser pBrowser = (WebBrowser) sender;

			pPreviewDoc = pBrowser.Document;

			TabControlEventArgs Te = new TabControlEventArgs(TPPreview, 1, 
				TabControlAction.Selected);

			PreviewRequested(this, Te);
		}

		/// <summary>
		/// Handles real and synthesized tab selections but acts only for the preview tab. Sorting
		/// happens after rendering, and the sorted order is what export later writes.
		/// </summary>
		private void PreviewRequested(object sender, TabControlEventArgs e)
		{
			if(e.TabPage.Equals(TPPreview)) 
			{ 
				if(cutpieces.Count > 0) BtnExport.Enabled = true;
				else DisplayEmptyPageMessage();

				PreviewTailoredPage();
				cutpieces.Sort(); 
			}
		}

		/// <summary>
		/// Appends an "is empty" notice into the preview's absolute div.
		/// </summary>
		private void DisplayEmptyPageMessage()
		{
			HtmlDocument doc = WBrsrPreview.Document;

			HtmlElement msgBox = doc.CreateElement("DIV");
			doc.Body.FirstChild.AppendChild(msgBox);
			msgBox.OuterHtml =	"<div>" + 
				"<div>&nbsp</div>" + 
				"<p align=\"center\"><Strong>Tailored Page</Strong> </p>" + 
				"<div></div>" + 
				"<p align=\"center\">&nbsp&nbsp&nbsp&nbsp is empty.</p>" +  
				"</div>";
		}

		/// <summary>
		/// The preview browser and the live list are passed to TPEngine; the last two arguments are
		/// null.
		/// </summary>
		private void PreviewTailoredPage() 
		{
			TPEngine engine = new TPEngine(); 
			engine.FetchTailoredPage(WBrsrPreview, cutpieces, null, null); 
		}

		/// <summary>
		/// Writes nothing to disk; it only sorts the layout and swaps which of Save and Export is
		/// enabled. Export calls it first.
		/// </summary>
		private void BtnSave_Click(object sender, EventArgs e)
		{
			cutpieces.Sort(); 
			BtnSave.Enabled = false;
			BtnExport.Enabled = true;
		}

		/// <summary>
		/// The LINK href is the bare sheet name, so it resolves relative to wherever the exported
		/// file is saved.
		/// </summary>
		private void WriteFirstPartOfDocString(StreamWriter swtr)
		{
			string str;

			string pagecss = "<LINK rel=\"stylesheet\" href=\"" + cssName + "\" type=\"text/css\" >";

			str = 
				"<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\n" + 
				"<html>\n" + 
				"\t<head>\n" +
				"\t\t<base target=\"_blank\">\n" +
				"\t\t<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">\n" + 
				"\t\t<title>DalvaVel - Tailored To Suite</title>\n" + 
				"\t\t" + pagecss + "\n" + 
				"\t</head>\n" + 
				"\t<body class=\"global\">\n" + 
				"\t\t<div style=\"position:absolute; top:0px; left:0px\">\n";
			swtr.Write(str);
		}

		private void WriteLastPartOfDocString(StreamWriter swtr)
		{
			string str = "\t</body>\n" + "</html>\n";
			swtr.Write(str);
		}

		/// <summary>
		/// Writes one VSS tag per piece with unquoted pixel values, for example: &lt;VSS  src="u"
		/// id="news"  top=10px left=277px width=163px height=170px &gt;.
		/// </summary>
		private void WriteMiddlePartOfDocString(StreamWriter swtr, CutPieceInfo cpi)
		{
			string vss_begin		=	"\t\t" + "<VSS " ;
			string str;
			string vss_id			=	" id=\"" + cpi.GetElementID() + "\" " ;
			string vss_top;
			string vss_left;
			string vss_width;
			string vss_height;
			string vss_src			=	" src=\"" + cpi.GetDocUrl() + "\" " ;

			string vss_end			=	" >" + "\n" ;

			vss_top					=	" top=" + Convert.ToString(cpi.GetDstnLocation().Y) + "px" ;
			vss_left				=	" left=" + Convert.ToString(cpi.GetDstnLocation().X) + "px" ;
			vss_width				=	" width=" + Convert.ToString(cpi.GetWidth()) + "px" ;
			vss_height				=	" height=" + Convert.ToString(cpi.GetHeight()) + "px";

			str = vss_begin + vss_src + vss_id + vss_top + vss_left + vss_width + vss_height + vss_end;
			swtr.Write(str);
		}

		/// <summary>
		/// CreateText overwrites an existing file. Any failure is shown in a message box and
		/// returns null, which callers test.
		/// </summary>
		private  StreamWriter OpenFileWriter(string fname)
		{
			StreamWriter message = null; 
			try
			{
				message = File.CreateText(fname);
			}catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "File Create/Write Failure", MessageBoxButtons.OK
					, MessageBoxIcon.Hand);
			}

			return message;
		}

		/// <summary>
		/// A failure midway leaves a partial file; the caller still flushes and closes the writer.
		/// </summary>
		private void WriteVSSDocument(StreamWriter swtr) 
		{
			try
			{
				WriteFirstPartOfDocString(swtr);

				foreach (CutPieceInfo cpi in cutpieces)
				{
					WriteMiddlePartOfDocString(swtr, cpi);
				}

				WriteLastPartOfDocString(swtr);

			}catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Export Failure", MessageBoxButtons.OK
					, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// The layout is sorted before writing, so the file lists pieces in the same order the
		/// preview used. An empty file name or a failed open writes nothing.
		/// </summary>
		private void BtnExport_Click(object sender, EventArgs e)
		{
			if(exportFileDialog.ShowDialog() == DialogResult.OK)
			{
				String fileName = exportFileDialog.FileName;
				if(! fileName.Equals(""))
				{
					StreamWriter swtr = OpenFileWriter(fileName);
					if(swtr != null)
					{
						BtnSave_Click(sender, e);
						WriteVSSDocument(swtr);
						swtr.Flush();
						swtr.Close();
					}
				}
			}
		}

		/// <summary>
		/// Reset restores the snapshot's pieces and the load-time sheet name, then rebuilds the
		/// panels; the preview skeleton is not rebuilt here.
		/// </summary>
		private void BtnCancel_Click(object sender, EventArgs e)
		{
			InitializeCutPieces(temp_cutpieces);

			cssName = tmpCssName; 

			DisplayExistingCutPieces();
		}

		public string GetCssFileName()
		{
			return cssName;
		}

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public ArrayList GetTailoredCPIList()
		{
			return cutpieces;
		}

		public void SortCutPieces()
		{
			cutpieces.Sort(); 
		}

		#endregion

		#region CSS Editing

		/// <summary>
		/// Same pattern as OpenFileWriter: on failure an error box is shown and null is returned.
		/// </summary>
		private StreamReader OpenFileReader(string fname)
		{
			StreamReader message = null; 
			try
			{
				message = File.OpenText(fname);
			}catch (Exception ex)
			{
				MessageBox.Show(ex.ToString(), "File Open Failure", MessageBoxButtons.OK
					, MessageBoxIcon.Hand);
			}
			
			return message;
		}

		/// <summary>
		/// Only a successful read replaces the editor text. Since that change is not typed,
		/// TBxCss_TextChanged leaves the sheet Save button unchanged.
		/// </summary>
		private bool ReadCssFile(string fname) 
		{
			System.IO.StreamReader srd;
			bool status = false; 
			srd = OpenFileReader(fname);

			if(srd != null)
			{
				try
				{
					String strRd = srd.ReadToEnd();
					
					srd.Close();
					TBxCss.Text = strRd;
					status = true;
				}catch(Exception ex)
				{
					MessageBox.Show(ex.ToString(), "Try some other file",
						MessageBoxButtons.OK, MessageBoxIcon.Hand);

				}
			}

			return status; 
		}

		/// <summary>
		/// The current text is kept so a failed read can put it back. On success only the part
		/// after the last backslash becomes the sheet name, for example "D:\x\blue.css" becomes
		/// "blue.css".
		/// </summary>
		private void BtnLoadCss_Click(object sender, EventArgs e)
		{
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				string tstr;
				int lastindx;
				string cssname; 
				string strg = TBxCss.Text; 

				cssname = openFileDialog.FileName;   

				if(ReadCssFile(cssname))
				{
					lastindx = cssname.LastIndexOf(@"\");
					tstr = cssname.Substring(lastindx + 1); 
					CssFileChanged(tstr); 
					cssName = tstr;  
					MessageBox.Show(tstr, "File Loaded", MessageBoxButtons.OK
						, MessageBoxIcon.Asterisk);

					BtnSaveCss.Enabled = false; 
				}else
				{
					TBxCss.Text = strg; 
				}
			}
		}

		/// <summary>
		/// An empty name writes nothing and returns false; otherwise the text goes to CSSs\fname,
		/// replacing any existing file.
		/// </summary>
		private bool WriteCssFile(string fname, string txt_str) 
		{
			System.IO.StreamWriter swtr;
			bool status = false; 

			if(!fname.Equals(""))
			{
				string css_loc = CSS_DIRECTORY + @"\" + fname; 
				swtr = OpenFileWriter(css_loc);

				if(swtr != null)
				{
					try
					{
						swtr.Write(txt_str); 
						swtr.Flush();
						swtr.Close();
						status = true;
					}catch(Exception ex)
					{
						MessageBox.Show(ex.ToString(), "File Write Failure", MessageBoxButtons.OK
							, MessageBoxIcon.Hand);
					}
				}
			}

			return status;
		}

		/// <summary>
		/// Enables the sheet Save button only for edits made while the editor has focus, so reads
		/// done in code do not mark the sheet as changed.
		/// </summary>
		private void TBxCss_TextChanged(object sender, EventArgs e) 
		{
			bool t = true; 

			if(TBxCss.Focused == t) BtnSaveCss.Enabled = t;
		}

		/// <summary>
		/// Saves under the name in the label. If the save fails, the editor falls back to the
		/// default sheet and switches the preview to it.
		/// </summary>
		private void BtnSaveCss_Click(object sender, EventArgs e) 
		{
			string tbxCssName = TBxCssFilename.Text; 

			if(WriteCssFile(tbxCssName, TBxCss.Text))
			{
				MessageBox.Show(tbxCssName + " saved in CSSs sub-directory. ", "CSS File Saved", 
					MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				BtnSaveCss.Enabled = false;
			} else
			{
				MessageBox.Show("CSS file save error", "CSS File Save",
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
				if(ReadCssFile(CSS_DIRECTORY + @"\" + "obroto_default.css")) { CssFileChanged("obroto_default.css"); }
			}
		}

		/// <summary>
		/// Rebuilding and reloading the preview skeleton fires WBrsrPreview_DocumentCompleted,
		/// which redraws the preview with the new sheet.
		/// </summary>
		private void CssFileChanged(string new_file_name)
		{
			cssName = new_file_name;
			TBxCssFilename.Text = new_file_name; 

			InitializeBaseCssDocString();
			WBrsrPreview.DocumentText = baseCssDocStr;
		}

		/// <summary>
		/// Keeps the 20-px margin around the editor panel that its 20,20 location sets up.
		/// </summary>
		private void TabPageSizeChanged(object sender, EventArgs e)
		{
			PCss.Width = TPProperties.Width - 40;
			PCss.Height = TPProperties.Height - 40;
		}

		/// <summary>
		/// Only a readable sheet is applied; it also enables layout Save, because the chosen sheet
		/// is part of what gets saved.
		/// </summary>
		private void CBxCSSselector_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(ReadCssFile(CSS_DIRECTORY + @"\" + CBxCSSselector.Text))
			{
				string new_css_name = CBxCSSselector.Text; 
				cssName = new_css_name;  
				CssFileChanged(new_css_name);
				BtnSave.Enabled = true; 
			}
		}

		#endregion

		#region methods for Poshaak server
	
		/// <summary>
		/// Must be called before the form loads, because ImplementSkin reads skin_indx only once,
		/// during Load.
		/// </summary>
		public void SetSkin(short indx) { skin_indx = indx; }

		#endregion 
	}
}
