/*
 * Drives the main window the way a user would, through RunMenuItem, raised control events and
 * handlers for modal dialogs. Each test checks what an action leaves on the shelf list, in the
 * study-place trees and in the library file. Several tests save, close and call Start again, so a
 * change counts only once a new window reads it back. OpenPopup and ClickItem find and drive the
 * window's popup menus.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DalvaVel.Tests
{
	public class MainWindowTests
	{
		/// <summary>
		/// DoEvents processes the messages queued by Show before the test goes on.
		/// </summary>
		private static MainWindow Start()
		{
			MainWindow wnd = new MainWindow();
			wnd.Show();
			Application.DoEvents();
			return wnd;
		}

		private static ListView Shelf(MainWindow wnd)
		{
			return UI.Find<ListView>(wnd, "Shelf");
		}

		[Fact]
		public void StartsOnAnEmptyFolderWithTheDefaultCollectionAndKeepsWhatIsSaved()
		{
			using (new TempFolder())
			{
				MainWindow wnd = Start();
				// On first start the shelf holds one row, and both the library file and its backup
				// copy exist in the working folder.
				Assert.Equal(new string[] { "Untitled" }, new string[] { Shelf(wnd).Items[0].Text });
				Assert.Single(Shelf(wnd).Items);
				Assert.True(File.Exists("DalvaVel.ks"));
				Assert.True(File.Exists(Path.Combine("backup", "DalvaVel.ks.bks")));

				wnd.RunMenuItem("New");
				Assert.Equal(2, Shelf(wnd).Items.Count);
				wnd.RunMenuItem("Save");
				wnd.Close();

				// A second window reads the saved file, so the collection added by New is still
				// there. The study place's top nodes are the collection's headings, not its
				// header.
				wnd = Start();
				Assert.Equal(2, Shelf(wnd).Items.Count);
				TreeView tv = UI.OpenStudyPlace(wnd, 1);
				Assert.Equal("DalvaVel", tv.Nodes[0].Text);
				Assert.Equal("Home Page", tv.Nodes[0].Nodes[0].Text);
				wnd.Close();
			}
		}

		[Fact]
		public void StudyPlaceItemsAddCopyPasteAndDeleteNodes()
		{
			using (new TempFolder())
			{
				MainWindow wnd = Start();
				TreeView tv = UI.OpenStudyPlace(wnd, 0);
				tv.SelectedNode = tv.Nodes[0];
				wnd.RunMenuItem("Heading");
				Assert.Equal(2, tv.Nodes.Count);
				// Running Heading with a top node selected adds another top-level node after it,
				// titled with the placeholder text.
				Assert.Equal("-- Rename Please --", tv.Nodes[1].Text);

				tv.SelectedNode = tv.Nodes[0].Nodes[0];		// the home page site
				wnd.RunMenuItem("Copy");
				tv.SelectedNode = tv.Nodes[1];				// the new heading
				wnd.RunMenuItem("Paste");
				Assert.Equal("Home Page", tv.Nodes[1].Nodes[0].Text);
				// Paste is expected to add its own NodeData rather than the copied one. Its home
				// flag is off, even though the source is the home page.
				Assert.NotSame(tv.Nodes[0].Nodes[0].Tag, tv.Nodes[1].Nodes[0].Tag);
				Assert.False(((NodeData)tv.Nodes[1].Nodes[0].Tag).IsHome());

				tv.SelectedNode = tv.Nodes[1].Nodes[0];
				wnd.RunMenuItem("Delete");
				Assert.Empty(tv.Nodes[1].Nodes);

				// the shelf's collection follows the study place, and Save writes it
				wnd.RunMenuItem("Save");
				wnd.Close();
				wnd = Start();
				// Two top nodes remain after the restart: DalvaVel and the new heading, whose
				// pasted child was deleted before saving.
				Assert.Equal(2, UI.OpenStudyPlace(wnd, 0).Nodes.Count);
				wnd.Close();
			}
		}

		[Fact]
		public void ASiteDroppedOnAHeadingIsKeptInTheLibraryFile()
		{
			using (new TempFolder())
			{
				MainWindow wnd = Start();
				TreeView tv = UI.OpenStudyPlace(wnd, 0);
				tv.SelectedNode = tv.Nodes[0];
				// text dragged from another program is refused as it enters; a site is taken
				DragEventArgs text = new DragEventArgs(new DataObject("some text"), 0, 5, 5, DragDropEffects.All, DragDropEffects.Copy);
				UI.Raise(tv, "OnDragEnter", text);
				// OnDragEnter sets Effect to None for plain text and to Copy for a NodeData
				// payload.
				Assert.Equal(DragDropEffects.None, text.Effect);
				DataObject data = new DataObject(UI.Site("Dropped", "http://dropped.example/"));
				DragEventArgs entering = new DragEventArgs(data, 0, 5, 5, DragDropEffects.All, DragDropEffects.None);
				UI.Raise(tv, "OnDragEnter", entering);
				Assert.Equal(DragDropEffects.Copy, entering.Effect);
				UI.Raise(tv, "OnDragDrop", new DragEventArgs(data, 0, 5, 5, DragDropEffects.All, DragDropEffects.Copy));
				// The dropped site is expected first under the selected heading, at the index Home
				// Page held before the drop.
				Assert.Equal("Dropped", tv.Nodes[0].Nodes[0].Text);

				wnd.RunMenuItem("Save");
				wnd.Close();
				wnd = Start();
				TreeNode site = UI.OpenStudyPlace(wnd, 0).Nodes[0].Nodes[0];
				Assert.Equal("Dropped http://dropped.example/", site.Text + " " + ((NodeData)site.Tag).GetLocationUrl());
				wnd.Close();
			}
		}

		[Fact]
		public void AProtectedCollectionRefusesANewHeading()
		{
			using (new TempFolder())
			{
				MainWindow wnd = Start();
				Shelf(wnd).Items[0].Selected = true;
				wnd.RunMenuItem("Protect");
				TreeView tv = UI.OpenStudyPlace(wnd, 0);
				tv.SelectedNode = tv.Nodes[0];
				string message = null;
				// The first delegate receives the modal form that opens while the second delegate
				// runs the menu item. Here it records the form's title and closes it.
				UI.WithModal(delegate (Form f) { message = f.Text; f.Close(); }, delegate { wnd.RunMenuItem("Heading"); });
				Assert.Equal("Protection", message);
				Assert.Single(tv.Nodes);
				wnd.Close();
			}
		}

		[Fact]
		public void ShelfItemsLockExportImportBrowseTheFrontCoverAndMoveOut()
		{
			using (TempFolder tmp = new TempFolder())
			{
				MainWindow wnd = Start();
				ListView shelf = Shelf(wnd);
				shelf.Items[0].Selected = true;
				wnd.RunMenuItem("Lock View");
				// Locking marks the shelf row with state image 1 and disables the collection's
				// tree. Each further Lock View flips the tree's enabled state back and forth.
				Assert.Equal(1, shelf.Items[0].StateImageIndex);
				TreeView tv = UI.OpenStudyPlace(wnd, 0);
				Assert.False(tv.Enabled);
				UI.OpenStudyPlace(wnd, 0);					// already open: no new tab, still locked
				Assert.False(tv.Enabled);
				wnd.RunMenuItem("Lock View");
				Assert.True(tv.Enabled);
				wnd.RunMenuItem("Lock View");
				Assert.False(tv.Enabled);

				UI.WithModal(delegate (Form f) { UI.AnswerFileDialog(f, Path.Combine(tmp.Path, "out.ks")); },
					delegate { wnd.RunMenuItem("Export"); });
				// The export dialog got the full path under tmp.Path, while the import passes only
				// out.ks, so this relies on tmp.Path being the current folder. The imported
				// collection comes back locked, since its tree is disabled.
				wnd.ImportCollections("out.ks");
				Assert.Equal(2, shelf.Items.Count);
				Assert.False(UI.OpenStudyPlace(wnd, 1).Enabled);

				shelf.Items[1].Selected = true;
				wnd.RunMenuItem("Front Cover");
				Panel single = UI.Find<Panel>(wnd, "SingleBrowser");
				Assert.Equal("http://www.homepage.example", UI.UrlCombo(single).Text);

				shelf.Items[0].Selected = true;
				wnd.RunMenuItem("Move Out");
				Assert.Single(shelf.Items);
				Assert.Single(UI.Find<TabControl>(wnd, "StudyPlaces").TabPages);	// the imported one's stays
				wnd.Close();
			}
		}

		[Fact]
		public void PropertiesEditTheSelectedNode()
		{
			using (new TempFolder())
			{
				MainWindow wnd = Start();
				TreeView tv = UI.OpenStudyPlace(wnd, 0);
				tv.SelectedNode = tv.Nodes[0];
				UI.WithModal(delegate (Form f)
				{
					UI.Find<TextBox>(f, "TBTitle").Text = "Renamed";
					// Once OK is clicked, index 3 of CBColumns is expected to read back as
					// VIEWCOLUMNS.FOUR, and the title edit renames the tree node.
					UI.Find<ComboBox>(f, "CBColumns").SelectedIndex = 3;
					UI.Raise(UI.Find<Button>(f, "OK"), "OnClick");
				}, delegate { wnd.RunMenuItem("Properties"); });
				Assert.Equal("Renamed", tv.Nodes[0].Text);
				Assert.Equal(VIEWCOLUMNS.FOUR, ((NodeData)tv.Nodes[0].Tag).GetViewColumns());
				wnd.Close();
			}
		}

		/// <summary>
		/// Keeps the last visible menu found among the open forms. When a submenu is open beside
		/// its parent, the tests rely on the submenu coming later in Application.OpenForms.
		/// </summary>
		private static OBROTOMenuControl OpenPopup()
		{
			OBROTOMenuControl shown = null;
			foreach (Form f in Application.OpenForms)
				if (f is OBROTOMenuControl && f.Visible)
					shown = (OBROTOMenuControl)f;
			return shown;
		}

		// a user's pointer entering a popup's item, then clicking it
		private static void ClickItem(OBROTOMenuControl mnu, string name, bool click)
		{
			// Only the first label whose trimmed text matches is used. MouseEnter is raised first,
			// and for an item with a submenu, that alone opens the submenu without a click.
			foreach (Control lbl in mnu.GetTextPanel().Controls)
				if (lbl.Text.Trim() == name)
				{
					UI.Raise(lbl, "OnMouseEnter");
					if (click)
						UI.Raise(lbl, "OnClick");
					return;
				}
		}

		[Fact]
		public void PopupsRunTheClickedItemAndOpenSubmenus()
		{
			using (new TempFolder())
			{
				MainWindow wnd = Start();
				UI.Raise(UI.Find<Label>(wnd, "LblFile"), "OnClick");
				OBROTOMenuControl file = OpenPopup();
				Assert.NotNull(file);
				ClickItem(file, "New", true);
				Assert.False(file.Visible);
				Assert.Equal(2, Shelf(wnd).Items.Count);

				TreeView tv = UI.OpenStudyPlace(wnd, 0);
				tv.SelectedNode = tv.Nodes[0];
				// A right-button press on the tree opens the study-place popup.
				UI.Raise(tv, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
				OBROTOMenuControl study_place = OpenPopup();
				ClickItem(study_place, "New", false);
				OBROTOMenuControl sub = OpenPopup();
				Assert.NotSame(study_place, sub);
				Assert.True(study_place.Visible);
				ClickItem(sub, "Heading", true);
				Assert.False(sub.Visible);
				// Clicking an item in the submenu hides both the submenu and its parent.
				Assert.False(study_place.Visible);
				Assert.Equal(2, tv.Nodes.Count);
				wnd.Close();
			}
		}

		[Fact]
		public void ATailoredPageKeepsTheWebTailorsPiecesInTheLibraryFile()
		{
			using (new TempFolder())
			{
				MainWindow wnd = Start();
				TreeView tv = UI.OpenStudyPlace(wnd, 0);
				tv.SelectedNode = tv.Nodes[0];
				wnd.RunMenuItem("Tailored Page");
				TreeNode page = tv.Nodes[0].Nodes[0];
				Assert.Equal(VIEWTYPE.TAILORED, ((NodeData)page.Tag).GetViewType());

				tv.SelectedNode = page;
				wnd.RunMenuItem("The Web Tailor");
				PoshaakMahal tailor = null;
				foreach (Form f in Application.OpenForms)
					if (f is PoshaakMahal)
						tailor = (PoshaakMahal)f;
				CutPieceInfo cpi = new CutPieceInfo();
				cpi.SetDocUrl("http://news.example/");
				cpi.SetElementID("news");
				tailor.GetTailoredCPIList().Add(cpi);
				tailor.Close();
				// After the tailor closes, the page's tailored data holds the very object that was
				// added, not a copy.
				Assert.Same(cpi, Assert.Single(((NodeData)page.Tag).GetTailoredData()));

				wnd.RunMenuItem("Save");
				wnd.Close();
				wnd = Start();
				page = UI.OpenStudyPlace(wnd, 0).Nodes[0].Nodes[0];
				NodeData nd = (NodeData)page.Tag;
				Assert.Equal("news", ((CutPieceInfo)Assert.Single(nd.GetTailoredData())).GetElementID());
				// The test never sets a style sheet, yet the reloaded page names
				// obroto_default.css.
				Assert.Equal("obroto_default.css", nd.GetStyleSheetName());
				wnd.Close();
			}
		}

		[Fact]
		public void TheWebTailorKeepsWhereAPieceIsDragged()
		{
			using (new TempFolder())
			{
				NodeData nd = UI.Site("Tailored", "Multiple URLs");
				CutPieceInfo cpi = new CutPieceInfo();
				cpi.SetDstnLocation(new System.Drawing.Point(20, 30));
				cpi.SetSize(80, 100);
				nd.GetTailoredData().Add(cpi);
				PoshaakMahal tailor = new PoshaakMahal(UI.Skin());
				tailor.InitializeCutPieces(nd);
				tailor.Show();
				Application.DoEvents();
				// With one piece, PDesignArea is expected to hold a single panel whose first child
				// is the grip button.
				Panel piece = (Panel)Assert.Single(UI.Find<Panel>(tailor, "PDesignArea").Controls);
				Button grip = (Button)piece.Controls[0];

				// gripped at 5,5, moved by 4,-2, let go where the grip now is
				UI.Raise(grip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				UI.Raise(grip, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 9, 3, 0));
				UI.Raise(grip, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				// The pointer moved from 5,5 to 9,3, a shift of 4,-2, so the piece moves from
				// 20,30 to 24,28. The mouse-up at 5,5 is the grip's own point after that move.
				Assert.Equal(new System.Drawing.Point(24, 28), piece.Location);
				// The dragged position is written back into the CutPieceInfo, not only into the
				// panel.
				Assert.Equal(piece.Location, cpi.GetDstnLocation());
				tailor.Close();
			}
		}
	}
}
