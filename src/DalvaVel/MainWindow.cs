/*
 * Builds the main window, joins the handler objects to its controls, and on Load reads the library
 * file and puts each of its collections on the shelf. Popups are made by the menu manager for a
 * menu bar label, the shelf or the study place anchor. When a clicked popup hides, the name of its
 * selected item goes to RunMenuItem, whose switch sends it to one action. A shelf item carries its
 * collection's root TreeNode in Tag, and that node's Tag is the header NodeData, so shelf actions
 * reach the collection data through them. Changes set the tree view handler's data-changed flag,
 * which saving clears and exiting checks.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace DalvaVel
{
	/// <summary>
	/// The program's window: the menu bar, the shelf of the library file's collections, the study
	/// place tabs and the browsing area. It creates the handlers, joins them and runs the menu
	/// items that its popups report as clicked.
	/// </summary>
	public class MainWindow : System.Windows.Forms.Form
	{
		/// <summary>
		/// Passed to the display handler as the number of browsers it prepares.
		/// </summary>
		private const short MAX_BROWSERS = 9;

		private Panel PMenuBar;
		private Label LblFile;
		private Label LblEdit;
		private Label LblView;
		private Label LblTools;
		private Label LblHelp;
		private Panel PLeft;
		private ListView LVShelf;
		private Splitter SplitShelf;
		private TabControl TCStudyPlaces;
		private Splitter SplitLeft;
		private Panel PBrowsing;
		private Panel PBrowsingBar;
		private Label LblSingleBrowser;
		private Label LblMultiBrowsers;
		private Label LblBackward;
		private Label LblForward;
		private Panel PBrowsers;
		private Panel PSingleBrowser;
		private Panel PMultipleBrowser;
		private Label LblShelfMenu;
		private Label LblStudyPlaceMenu;
		private ToolTip toolTip;
		// blank placeholders for the images the classes index
		private ImageList ILMenu;
		private ImageList ILTree;
		private ImageList ILShelf;
		private ImageList ILShelfState;
		private ImageList ILSkin;
		private ImageList ILBrowserPack;

		private Configurations		preferences;
		private MenuManager			menu_manager;
		private LibHandler			lib_handler;
		private HistoryKeeper		history_keeper;
		private DisplayHandler		display_handler;
		private MovementHandler		movement_handler;
		private BrowsingManager		browsing_manager;
		private TvwHandler			tvw_handler;
		/// <summary>
		/// The popup anchored on LblStudyPlaceMenu, made once and given to the tree view handler;
		/// it is hooked like the others so its clicks reach RunMenuItem.
		/// </summary>
		private OBROTOMenuControl	study_place_menu;
		/// <summary>
		/// The History study place's item, kept only so the next History request can close the
		/// previous tab; it is never added to the shelf.
		/// </summary>
		private ListViewItem		history_item;

		public MainWindow()
		{
			// Controls must exist before any handler below, since the handlers are given its
			// panels, labels and image lists.
			InitializeComponent();

			preferences			= new Configurations();
			menu_manager		= new MenuManager(ILMenu);
			menu_manager.BuildMenuStructure();
			history_keeper		= new HistoryKeeper();
			history_keeper.InitializeData();
			display_handler		= new DisplayHandler(PSingleBrowser, PMultipleBrowser, LblSingleBrowser, LblMultiBrowsers, preferences);
			display_handler.InitializeData(MAX_BROWSERS);
			display_handler.BringToFront(VIEWTYPE.VW_SINGLE);
			movement_handler	= new MovementHandler(LblForward, LblBackward, toolTip);
			movement_handler.UpdateNavigationButtons();
			// The browsing manager takes the display, movement and history handlers, so it comes
			// after them, and the tree view handler takes the browsing manager and the study place
			// menu, so it comes after both.
			browsing_manager	= new BrowsingManager(display_handler, movement_handler, history_keeper,
													PSingleBrowser, PMultipleBrowser, ILBrowserPack);
			study_place_menu	= menu_manager.CreateMenu(LblStudyPlaceMenu, false);
			HookMenu(study_place_menu);
			tvw_handler			= new TvwHandler(menu_manager, study_place_menu, TCStudyPlaces, toolTip,
													ILTree, history_keeper, browsing_manager, preferences);
			// The library handler gets the shelf and preferences only at Load, where the file is
			// read.
			lib_handler			= new LibHandler();
		}

		/// <summary>
		/// Each image is a blank 16×16 bitmap, so indexes 0 to count−1 are valid: ILShelf has 14,
		/// one for each COLLECTIONTYPE value used as a shelf ImageIndex, and ILShelfState has 2,
		/// for the state indexes 0 and 1 set by ToggleShelfFlag.
		/// </summary>
		private static ImageList BlankImageList(int count)
		{
			ImageList il = new ImageList();
			for(int i = 0; i < count; i++)
				il.Images.Add(new Bitmap(16, 16));
			return il;
		}

		private Label NewLabel(string text, string name, DockStyle dock)
		{
			Label lbl = new Label();
			lbl.Text = text;
			lbl.Name = name;
			lbl.AutoSize = true;
			lbl.Dock = dock;
			lbl.Padding = new Padding(6, 4, 6, 4);
			return lbl;
		}

		/// <summary>
		/// WinForms docks a container's controls from the last in its collection to the first, so
		/// each AddRange lists its Fill control first and that control takes the space left over.
		/// The labels listed Help to File therefore end with File leftmost. Mouse presses on the
		/// bars, the browser panel and the form close any open popup through Elsewhere_MouseDown.
		/// </summary>
		private void InitializeComponent()
		{
			this.toolTip			= new ToolTip();
			this.ILMenu				= BlankImageList(71);
			this.ILTree				= BlankImageList(5);
			this.ILShelf			= BlankImageList(14);
			this.ILShelfState		= BlankImageList(2);
			this.ILSkin				= BlankImageList(5);
			this.ILBrowserPack		= BlankImageList(8);
			// 
			// PMenuBar
			// 
			this.PMenuBar = new Panel();
			this.PMenuBar.Dock = DockStyle.Top;
			this.PMenuBar.Height = 24;
			this.PMenuBar.Name = "PMenuBar";
			this.LblHelp = NewLabel("&Help", "LblHelp", DockStyle.Left);
			this.LblTools = NewLabel("&Tools", "LblTools", DockStyle.Left);
			this.LblView = NewLabel("&View", "LblView", DockStyle.Left);
			this.LblEdit = NewLabel("&Edit", "LblEdit", DockStyle.Left);
			this.LblFile = NewLabel("&File", "LblFile", DockStyle.Left);
			this.PMenuBar.Controls.AddRange(new Control[] { LblHelp, LblTools, LblView, LblEdit, LblFile });
			foreach(Control lbl in this.PMenuBar.Controls)
				lbl.Click += new EventHandler(this.MenuBarLabel_Click);
			this.PMenuBar.MouseDown += new MouseEventHandler(this.Elsewhere_MouseDown);
			// 
			// LVShelf
			// 
			this.LVShelf = new ListView();
			this.LVShelf.Dock = DockStyle.Top;
			this.LVShelf.Height = 180;
			this.LVShelf.Name = "Shelf";
			this.LVShelf.MultiSelect = false;
			this.LVShelf.HideSelection = false;
			this.LVShelf.View = View.SmallIcon;
			this.LVShelf.LargeImageList = this.ILShelf;
			this.LVShelf.SmallImageList = this.ILShelf;
			this.LVShelf.StateImageList = this.ILShelfState;
			this.toolTip.SetToolTip(this.LVShelf, "Shelf: press Right Mouse Button");
			this.LVShelf.DoubleClick += new EventHandler(this.LVShelf_DoubleClick);
			this.LVShelf.MouseUp += new MouseEventHandler(this.LVShelf_MouseUp);
			this.SplitShelf = new Splitter();
			this.SplitShelf.Dock = DockStyle.Top;
			// 
			// TCStudyPlaces
			// 
			this.TCStudyPlaces = new TabControl();
			this.TCStudyPlaces.Dock = DockStyle.Fill;
			this.TCStudyPlaces.Name = "StudyPlaces";
			this.PLeft = new Panel();
			this.PLeft.Dock = DockStyle.Left;
			this.PLeft.Width = 240;
			this.PLeft.Controls.AddRange(new Control[] { TCStudyPlaces, SplitShelf, LVShelf });
			this.SplitLeft = new Splitter();
			this.SplitLeft.Dock = DockStyle.Left;
			// 
			// PBrowsingBar
			// 
			this.PBrowsingBar = new Panel();
			this.PBrowsingBar.Dock = DockStyle.Top;
			this.PBrowsingBar.Height = 24;
			this.LblForward = NewLabel(">>", "LblForward", DockStyle.Right);
			this.LblBackward = NewLabel("<<", "LblBackward", DockStyle.Right);
			this.LblMultiBrowsers = NewLabel("Multiple", "LblMultiBrowsers", DockStyle.Left);
			this.LblSingleBrowser = NewLabel("Single", "LblSingleBrowser", DockStyle.Left);
			this.PBrowsingBar.Controls.AddRange(new Control[] { LblBackward, LblForward, LblMultiBrowsers, LblSingleBrowser });
			this.LblSingleBrowser.Click += new EventHandler(this.LblSingleBrowser_Click);
			this.LblMultiBrowsers.Click += new EventHandler(this.LblMultiBrowsers_Click);
			this.LblForward.Click += new EventHandler(this.LblForward_Click);
			this.LblBackward.Click += new EventHandler(this.LblBackward_Click);
			this.PBrowsingBar.MouseDown += new MouseEventHandler(this.Elsewhere_MouseDown);
			// 
			// PBrowsers
			// 
			this.PSingleBrowser = new Panel();
			this.PSingleBrowser.Dock = DockStyle.Fill;
			this.PSingleBrowser.Name = "SingleBrowser";
			this.PMultipleBrowser = new Panel();
			this.PMultipleBrowser.Dock = DockStyle.Fill;
			this.PMultipleBrowser.AutoScroll = true;
			this.PMultipleBrowser.Name = "MultipleBrowser";
			this.PBrowsers = new Panel();
			this.PBrowsers.Dock = DockStyle.Fill;
			this.PBrowsers.Controls.AddRange(new Control[] { PMultipleBrowser, PSingleBrowser });
			this.PBrowsers.MouseDown += new MouseEventHandler(this.Elsewhere_MouseDown);
			this.PBrowsing = new Panel();
			this.PBrowsing.Dock = DockStyle.Fill;
			this.PBrowsing.Controls.AddRange(new Control[] { PBrowsers, PBrowsingBar });
			// 
			// popup anchors: CreateMenu reads the list name from the control's text
			// 
			this.LblShelfMenu = new Label();
			this.LblShelfMenu.Text = "Shelf";
			this.LblStudyPlaceMenu = new Label();
			this.LblStudyPlaceMenu.Text = "Study Place";
			// 
			// MainWindow
			// 
			this.ClientSize = new Size(1000, 680);
			this.Controls.AddRange(new Control[] { PBrowsing, SplitLeft, PLeft, PMenuBar });
			this.Name = "MainWindow";
			this.Text = "DalvaVel";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Load += new EventHandler(this.MainWindow_Load);
			this.MouseDown += new MouseEventHandler(this.Elsewhere_MouseDown);
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment for its COM-based parts, such as the
		/// file dialogs used here.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainWindow());
		}

		// first start creates the library file with its default collection
		private void MainWindow_Load(object sender, EventArgs e)
		{
			lib_handler.InitializeData(LVShelf, preferences);
			// The reader stays open across the backup and LoadData and is closed only after the
			// collections are on the shelf.
			BinaryReader reader = lib_handler.DoKSFileInitialization();
			lib_handler.StartUpKSFileBackup();
			ShowCollections(lib_handler.LoadData(reader));
			reader.Close();
		}

		private void ShowCollections(ArrayList ks_items)
		{
			// Each entry of the loaded list is the ArrayList of one collection; it becomes a tree
			// and then one shelf item.
			foreach(ArrayList nd_arr in ks_items)
				lib_handler.DisplayInLibView(lib_handler.ConvertIntoTree(nd_arr));
		}

		#region Popup menus

		/// <summary>
		/// VisibleChanged and TabIndexChanged are the two events through which a popup reports a
		/// clicked item and an entered submenu item.
		/// </summary>
		private void HookMenu(OBROTOMenuControl mnu)
		{
			mnu.Owner = this;
			mnu.VisibleChanged += new EventHandler(this.Menu_VisibleChanged);
			mnu.TabIndexChanged += new EventHandler(this.Menu_TabIndexChanged);
		}

		private void ShowMenu(OBROTOMenuControl mnu)
		{
			HookMenu(mnu);
			// Registering the popup lets RemoveOpenOBROTOMenuControls close it later.
			menu_manager.AddOpenOBROTOMenuControl(mnu);
			mnu.Show();
		}

		private void MenuBarLabel_Click(object sender, EventArgs e)
		{
			Label lbl = (Label)sender;
			// Any popup already open is closed before the new one, and the label is given a sunken
			// border.
			menu_manager.RemoveOpenOBROTOMenuControls();
			OBROTOMenuControl mnu = menu_manager.CreateMenu(lbl, false);
			((MenuInfo)mnu.Tag).SetInvokedByLabel(lbl);
			lbl.BorderStyle = BorderStyle.Fixed3D;
			ShowMenu(mnu);
		}

		private void Elsewhere_MouseDown(object sender, MouseEventArgs e)
		{
			menu_manager.RemoveOpenOBROTOMenuControls();
		}

		// a popup hidden by a click on one of its items runs that item
		private void Menu_VisibleChanged(object sender, EventArgs e)
		{
			OBROTOMenuControl mnu = (OBROTOMenuControl)sender;
			MenuInfo info = (MenuInfo)mnu.Tag;
			if(!mnu.Visible && info.GetLastAction() == LASTACTION.CLICKED)
			{
				// The action is reset before the item runs, so a later visibility change of this
				// popup does not run it again. All popups are closed first, so none stays open
				// while the item's dialog or action runs.
				info.SetLastAction(LASTACTION.NOT_ENTERED);
				string name = info.GetSelectedMenuItemName();
				menu_manager.RemoveOpenOBROTOMenuControls();
				if(name != null)
					RunMenuItem(name);
			}
		}

		// entering an item that has a submenu flips the popup's TabIndex: open it beside the item
		private void Menu_TabIndexChanged(object sender, EventArgs e)
		{
			OBROTOMenuControl mnu = (OBROTOMenuControl)sender;
			MenuInfo info = (MenuInfo)mnu.Tag;
			Label lbl = info.GetSelectedMenuLabel();
			// Without a selected label there is no item to open a submenu for.
			if(lbl == null)
				return;
			// A popup keeps one submenu: the previous one is hidden before the new one is created,
			// linked to its parent and recorded.
			OBROTOMenuControl old_sub = info.GetSubMenuControl();
			if(old_sub != null)
				old_sub.Hide();
			OBROTOMenuControl sub = menu_manager.CreateMenu(lbl, true);
			((MenuInfo)sub.Tag).SetParentMenuControl(mnu);
			info.SetSubMenuControl(sub);
			ShowMenu(sub);
		}

		private void LVShelf_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				menu_manager.RemoveOpenOBROTOMenuControls();
				OBROTOMenuControl mnu = menu_manager.CreateMenu(LblShelfMenu, false);
				// e.Location is relative to the shelf, so it is turned into screen coordinates for
				// the popup.
				mnu.Location = LVShelf.PointToScreen(e.Location);
				ShowMenu(mnu);
			}
		}

		#endregion

		#region Menu items

		// runs the menu item of the given name
		public void RunMenuItem(string name)
		{
			// Names not listed fall to default and do nothing. Heading, Sub Heading, Tailored
			// Page, Bookmark, Copy, Paste and Delete run only when the selected study place has a
			// selected node; Rename, Properties, Go and Encrypted Picture make that check inside
			// their methods.
			switch(name)
			{
				// File
				case "New":				NewCollection(); break;
				case "Open":			OpenLibrary(); break;
				case "Save":			SaveLibrary(); break;
				case "Save As":			SaveLibraryAs(); break;
				case "Exit":			ExitProgram(); break;
				// View
				case "History":			ShowHistory(); break;
				// Tools
				case "Picture Encryption":	OpenPictureEncryption(); break;
				case "The Web Tailor":	OpenWebTailor(); break;
				// Shelf
				case "Details":			ShowCollectionDetails(); break;
				case "Favourite":		ToggleShelfFlag(name); break;
				case "Protect":			ToggleShelfFlag(name); break;
				case "Lock View":		ToggleShelfFlag(name); break;
				case "Move Out":		MoveOutCollection(); break;
				case "Import":			ImportCollections(); break;
				case "Export":			ExportCollection(); break;
				case "Front Cover":		ShowFrontCover(); break;
				// Study Place
				case "Heading":			if(GetSelectedNode() != null) tvw_handler.AddNewHeading(); break;
				case "Sub Heading":		if(GetSelectedNode() != null) tvw_handler.AddNewSubHeading(); break;
				case "Tailored Page":	if(GetSelectedNode() != null) tvw_handler.AddNewTailoredPage(); break;
				case "Rename":			RenameNode(); break;
				case "Bookmark":		if(GetSelectedNode() != null) tvw_handler.MarkSelectedNodeAsHome(); break;
				case "Properties":		ShowNodeProperties(); break;
				case "Copy":			if(GetSelectedNode() != null) tvw_handler.CopyRequested(); break;
				case "Paste":			if(GetSelectedNode() != null) tvw_handler.PasteRequested(); break;
				case "Delete":			if(GetSelectedNode() != null) tvw_handler.DeleteRequested(); break;
				case "Go":				GoBrowsing(false); break;
				case "Go-Filmstrip":	GoBrowsing(true); break;
				case "Encrypted Picture":	ShowEncryptedPicture(); break;
				case "Close":			CloseSelectedStudyPlace(); break;
				default:				break;
			}
		}

		/// <summary>
		/// Null when no study place is selected or its tree view has no selected node.
		/// </summary>
		private TreeNode GetSelectedNode()
		{
			TreeView tv = tvw_handler.GetSelectedTreeView();
			if(tv == null)
				return null;
			return tv.SelectedNode;
		}

		private ListViewItem GetSelectedShelfItem()
		{
			// MultiSelect is off, so at most one item is selected.
			if(LVShelf.SelectedItems.Count == 0)
				return null;
			return LVShelf.SelectedItems[0];
		}

		/// <summary>
		/// A shelf item's Tag is its collection's root TreeNode, and that node's Tag is the header
		/// NodeData.
		/// </summary>
		private static NodeData GetHeader(ListViewItem lvi)
		{
			return (NodeData)((TreeNode)lvi.Tag).Tag;
		}

		private void MarkShelfItemChanged(ListViewItem lvi)
		{
			// ExitProgram asks about this flag; the tint stays until WriteShelf resets the item's
			// colour on save.
			tvw_handler.SetDataChanged(true);
			lvi.BackColor = preferences.GetShelfItemDataChangeBGColour();
		}

		private void CloseStudyPlace(ListViewItem lvi)
		{
			// CloseTabPage gives null when the item has no open tab, and then nothing is removed.
			TabPage tp = tvw_handler.CloseTabPage(lvi);
			if(tp != null)
				TCStudyPlaces.TabPages.Remove(tp);
		}

		private void UseLibraryFile(string file_name)
		{
			// The name is set first, so the library handler is reinitialized with preferences that
			// already carry it.
			preferences.SetKSFileName(file_name);
			lib_handler.InitializeData(LVShelf, preferences);
		}

		private void NewCollection()
		{
			lib_handler.DisplayInLibView(tvw_handler.GetDefaultRootTreeNode());
			// The new collection's item is taken as the shelf's last item and marked changed until
			// the next save.
			MarkShelfItemChanged(LVShelf.Items[LVShelf.Items.Count - 1]);
		}

		// a library file chosen in the dialog, or null
		private string AskFileName(FileDialog dlg)
		{
			// Only .ks files are offered, the dialog starts in the current working directory, and
			// cancelling gives null.
			dlg.Filter = "Library files (*.ks)|*.ks";
			dlg.InitialDirectory = Directory.GetCurrentDirectory();
			if(dlg.ShowDialog(this) == DialogResult.OK)
				return dlg.FileName;
			return null;
		}

		// the collections of a library file, or null when it can't be read
		private ArrayList ReadLibraryFile(string file_name, string caption)
		{
			// Null has two causes: no reader for the file, with no message here, or data
			// LoadDataFailSafe can't read, reported as corrupted. The reader is closed in either
			// case before the check.
			BinaryReader reader = lib_handler.GetFileReader(file_name);
			if(reader == null)
				return null;
			ArrayList ks_items = lib_handler.LoadDataFailSafe(reader);
			reader.Close();
			if(ks_items == null)
				MessageBox.Show("The file is corrupted", caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return ks_items;
		}

		private void OpenLibrary()
		{
			string file_name = AskFileName(new OpenFileDialog());
			if(file_name != null)
				OpenLibrary(file_name);
		}

		// the collections of another library file take the shelf
		public void OpenLibrary(string file_name)
		{
			// The file is read before anything is cleared, so a file that fails leaves the shelf
			// and study places as they were. The flag is then cleared because the shelf now
			// matches the new file.
			ArrayList ks_items = ReadLibraryFile(file_name, "Open");
			if(ks_items == null)
				return;
			tvw_handler.RemoveAllTreeViews();
			LVShelf.Items.Clear();
			UseLibraryFile(file_name);
			ShowCollections(ks_items);
			tvw_handler.SetDataChanged(false);
		}

		private void WriteShelf(BinaryWriter writer)
		{
			// Writes each collection in shelf order and resets each item's tint to the shelf's
			// back colour. It then closes the writer, which it owns, and clears the data-changed
			// flag.
			foreach(ListViewItem lvi in LVShelf.Items)
			{
				lib_handler.WriteLibItem(writer, (TreeNode)lvi.Tag, false);
				lvi.BackColor = LVShelf.BackColor;
			}
			writer.Close();
			tvw_handler.SetDataChanged(false);
		}

		private void SaveLibrary()
		{
			// A backup comes before writing; when the current file can't be opened for writing, a
			// new file writer is used instead.
			lib_handler.MakeKSFileBackup();
			BinaryWriter writer = lib_handler.OpenFileWriter();
			if(writer == null)
				writer = lib_handler.NewFileWriter();
			WriteShelf(writer);
		}

		private void SaveLibraryAs()
		{
			string file_name = AskFileName(new SaveFileDialog());
			if(file_name != null)
				SaveLibraryAs(file_name);
		}

		public void SaveLibraryAs(string file_name)
		{
			// The current file changes only after a writer is had and the shelf written; a null
			// writer leaves the old file in use.
			BinaryWriter writer = lib_handler.OpenFileWriter(file_name);
			if(writer != null)
			{
				WriteShelf(writer);
				UseLibraryFile(file_name);
			}
		}

		private void ExitProgram()
		{
			// Nothing is asked when nothing changed. Cancel keeps the window open, Yes saves and
			// then closes, and No closes without saving.
			if(tvw_handler.IsDataChanged())
			{
				DialogResult res = MessageBox.Show("Save the changes to the library?", "Exit",
									MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if(res == DialogResult.Cancel)
					return;
				if(res == DialogResult.Yes)
					SaveLibrary();
			}
			Close();
		}

		// both browsing histories as a study place of two headings
		private void ShowHistory()
		{
			// Only one History study place exists at a time: the previous one is closed before a
			// new tree is built from the current histories.
			if(history_item != null)
				CloseStudyPlace(history_item);
			TreeNode root = new TreeNode();
			NodeData nd = new NodeData();
			nd.SetTitle("History");
			root.Tag = nd;
			root.Nodes.Add(GetHistoryHeading("Typed", history_keeper.GetTypedBrowsingHistory()));
			root.Nodes.Add(GetHistoryHeading("Linked", history_keeper.GetLinkedBrowsingHistory()));
			history_item = new ListViewItem("History");
			history_item.Tag = root;
			tvw_handler.AddNewTabPage(history_item);
		}

		/// <summary>
		/// Builds a WEBSITE heading named after the list, with one PAGE-image child per visited
		/// site; each child's Tag is the site's NodeData object from the list itself.
		/// </summary>
		private TreeNode GetHistoryHeading(string name, ArrayList sites)
		{
			TreeNode tnd = new TreeNode(name);
			NodeData nd = new NodeData();
			nd.SetLocationName(name);
			nd.SetViewType(VIEWTYPE.WEBSITE);
			tnd.Tag = nd;
			foreach(NodeData site in sites)
			{
				TreeNode site_tnd = new TreeNode(site.GetLocationName());
				site_tnd.Tag = site;
				site_tnd.ImageIndex = (int)TV_IMAGE.PAGE;
				tnd.Nodes.Add(site_tnd);
			}
			return tnd;
		}

		private void OpenPictureEncryption()
		{
			PictureEncryption pe = new PictureEncryption(ILSkin);
			pe.SetSkin(0);
			pe.Show();
		}

		private void OpenWebTailor()
		{
			PoshaakMahal pm = new PoshaakMahal(ILSkin);
			pm.SetSkin(0);
			TreeNode tnd = GetSelectedNode();
			// The Web Tailor is tied to the selected node only when that node is a tailored page:
			// its NodeData goes into Tag and the close handler stores the result. Otherwise it
			// opens empty and its result is not kept.
			if(tnd != null && ((NodeData)tnd.Tag).GetViewType() == VIEWTYPE.TAILORED)
			{
				pm.Tag = tnd.Tag;
				pm.InitializeCutPieces((NodeData)tnd.Tag);
				pm.FormClosed += new FormClosedEventHandler(this.WebTailor_Closed);
			}
			pm.Show();
		}

		// the tailored page keeps what the Web Tailor made of it
		private void WebTailor_Closed(object sender, FormClosedEventArgs e)
		{
			PoshaakMahal pm = (PoshaakMahal)sender;
			NodeData nd = (NodeData)pm.Tag;
			// Whenever the window closes, its pieces and style sheet replace the node's own and
			// the change flag is set.
			nd.SetTailoredData(pm.GetTailoredCPIList());
			nd.SetStyleSheetName(pm.GetCssFileName());
			tvw_handler.SetDataChanged(true);
		}

		private void ShowCollectionDetails()
		{
			ListViewItem lvi = GetSelectedShelfItem();
			if(lvi == null)
				return;
			NodeData nd = GetHeader(lvi);
			CollectionProperties cp = new CollectionProperties(ILSkin);
			cp.SetSkin(0);
			cp.InitializeData(nd);
			// Only OK updates the shelf item, taking its text from the title and its icon from the
			// collection type's index; for example, OBROTO_Book gives image 2.
			if(cp.ShowDialog(this) == DialogResult.OK)
			{
				lvi.Text = nd.GetTitle();
				lvi.ImageIndex = (int)nd.GetCollectionType();
				MarkShelfItemChanged(lvi);
			}
		}

		// Favourite, Protect and Lock View switch their mark on the selected collection
		private void ToggleShelfFlag(string name)
		{
			ListViewItem lvi = GetSelectedShelfItem();
			if(lvi == null)
				return;
			NodeData nd = GetHeader(lvi);
			// Each call flips one mark, and only a Lock View change also updates the study space
			// through StudySpaceProtection.
			if(name.Equals("Favourite"))
				nd.SetDefault(!nd.IsDefault());
			else if(name.Equals("Protect"))
				nd.SetCollectionProtected(!nd.IsCollectionProtected());
			else
			{
				nd.SetCollectionViewLocked(!nd.IsCollectionViewLocked());
				tvw_handler.StudySpaceProtection(lvi);
			}
			// The lock outranks protection. Locked gives state image 1 whatever the protection,
			// protected and unlocked gives 0, and neither gives −1, no state image. Favourite has
			// no icon.
			lvi.StateImageIndex = nd.IsCollectionViewLocked() ? 1 : (nd.IsCollectionProtected() ? 0 : -1);
			MarkShelfItemChanged(lvi);
		}

		private void MoveOutCollection()
		{
			ListViewItem lvi = GetSelectedShelfItem();
			if(lvi == null)
				return;
			// The study place is closed before the item is removed, and the removed collection is
			// left out of the next save.
			CloseStudyPlace(lvi);
			LVShelf.Items.Remove(lvi);
			tvw_handler.SetDataChanged(true);
		}

		private void ImportCollections()
		{
			string file_name = AskFileName(new OpenFileDialog());
			if(file_name != null)
				ImportCollections(file_name);
		}

		// puts the collections of a .ks file onto the shelf
		public void ImportCollections(string file_name)
		{
			ArrayList ks_items = ReadLibraryFile(file_name, "Import");
			if(ks_items == null)
				return;
			// The file's collections are added after the current ones without clearing the shelf,
			// and the library is flagged as changed.
			ShowCollections(ks_items);
			tvw_handler.SetDataChanged(true);
		}

		private void ExportCollection()
		{
			ListViewItem lvi = GetSelectedShelfItem();
			if(lvi == null)
				return;
			string file_name = AskFileName(new SaveFileDialog());
			if(file_name != null)
			{
				BinaryWriter writer = lib_handler.OpenFileWriter(file_name);
				if(writer != null)
				{
					// Only the selected collection is written; the current library file stays the
					// same and no change marks are cleared.
					lib_handler.WriteLibItem(writer, (TreeNode)lvi.Tag, false);
					writer.Close();
				}
			}
		}

		private void ShowFrontCover()
		{
			ListViewItem lvi = GetSelectedShelfItem();
			if(lvi == null)
				return;
			TreeNode home = tvw_handler.GetHomeTreeNode((TreeNode)lvi.Tag);
			// Browses only when the collection has a home node with a non-empty URL.
			if(home != null && !((NodeData)home.Tag).GetLocationUrl().Equals(""))
				browsing_manager.GoBrowsingSingle((NodeData)home.Tag);
		}

		private void RenameNode()
		{
			TreeNode tnd = GetSelectedNode();
			if(tnd == null)
				return;
			// Label editing is switched on for the whole tree view before the edit starts on this
			// node.
			tnd.TreeView.LabelEdit = true;
			tnd.BeginEdit();
		}

		private void ShowNodeProperties()
		{
			TreeNode tnd = GetSelectedNode();
			if(tnd == null)
				return;
			NodeData nd = (NodeData)tnd.Tag;
			// Picture nodes get the encrypted picture properties dialog and return without marking
			// a change.
			if(nd.GetViewType() == VIEWTYPE.PICTURE)
			{
				EncryptedPictureProperties epp = new EncryptedPictureProperties(ILSkin);
				epp.SetSkin(0);
				epp.DisplayProperties(tnd);
				epp.ShowDialog(this);
				return;
			}
			ViewStyleChooser vsc = new ViewStyleChooser(ILSkin);
			vsc.SetSkin(0);
			vsc.InitializeData(nd);
			// The node's text and the change mark follow whatever the chooser left in the
			// NodeData, whatever its result; the tree view's Tag is its collection's shelf item.
			vsc.ShowDialog(this);
			tnd.Text = nd.GetLocationName();
			MarkShelfItemChanged((ListViewItem)tnd.TreeView.Tag);
		}

		// Go browses a heading's sites in the multiple view or, with filmstrip, side by side
		private void GoBrowsing(bool filmstrip)
		{
			TreeNode tnd = GetSelectedNode();
			if(tnd == null)
				return;
			if(filmstrip)
				browsing_manager.GoFilmstrip(tnd);
			else
				browsing_manager.GoBrowsingMultiple(tnd);
		}

		private void ShowEncryptedPicture()
		{
			TreeNode tnd = GetSelectedNode();
			// Returns unless the selected node has exactly 36 child nodes; the keyword is used
			// only when the dialog ends with OK.
			if(tnd == null || tnd.Nodes.Count != 36)
				return;
			EPKeyEntry key_entry = new EPKeyEntry(ILSkin);
			key_entry.SetSkin(0);
			if(key_entry.ShowDialog(this) == DialogResult.OK)
				browsing_manager.ShowEncryptedPicture(tnd, key_entry.GetKeyword());
		}

		private void CloseSelectedStudyPlace()
		{
			TreeView tv = tvw_handler.GetSelectedTreeView();
			// The selected tree view's Tag is the shelf item that CloseStudyPlace needs.
			if(tv != null)
				CloseStudyPlace((ListViewItem)tv.Tag);
		}

		#endregion

		#region Browsing area

		private void LVShelf_DoubleClick(object sender, EventArgs e)
		{
			ListViewItem lvi = GetSelectedShelfItem();
			// Double-clicking a shelf item opens its collection as a study place tab.
			if(lvi != null)
				tvw_handler.AddNewTabPage(lvi);
		}

		private void LblSingleBrowser_Click(object sender, EventArgs e)
		{
			display_handler.BringToFront(VIEWTYPE.VW_SINGLE);
		}

		// a click on the label of the multiple view at the front switches its control panels
		private void LblMultiBrowsers_Click(object sender, EventArgs e)
		{
			if(display_handler.WhichPanelIsAtFront() == VIEWTYPE.VW_MULTIPLE)
				browsing_manager.SwitchControlPanels();
			else
				display_handler.BringToFront(VIEWTYPE.VW_MULTIPLE);
		}

		private void LblForward_Click(object sender, EventArgs e)
		{
			browsing_manager.MoveForward();
		}

		private void LblBackward_Click(object sender, EventArgs e)
		{
			browsing_manager.MoveBackward();
		}

		#endregion
	}
}
