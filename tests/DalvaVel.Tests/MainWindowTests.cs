using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DalvaVel.Tests
{
	public class MainWindowTests
	{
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
				Assert.Equal(new string[] { "Untitled" }, new string[] { Shelf(wnd).Items[0].Text });
				Assert.Single(Shelf(wnd).Items);
				Assert.True(File.Exists("DalvaVel.ks"));
				Assert.True(File.Exists(Path.Combine("backup", "DalvaVel.ks.bks")));

				wnd.RunMenuItem("New");
				Assert.Equal(2, Shelf(wnd).Items.Count);
				wnd.RunMenuItem("Save");
				wnd.Close();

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
				Assert.Equal("-- Rename Please --", tv.Nodes[1].Text);

				tv.SelectedNode = tv.Nodes[0].Nodes[0];		// the home page site
				wnd.RunMenuItem("Copy");
				tv.SelectedNode = tv.Nodes[1];				// the new heading
				wnd.RunMenuItem("Paste");
				Assert.Equal("Home Page", tv.Nodes[1].Nodes[0].Text);
				Assert.NotSame(tv.Nodes[0].Nodes[0].Tag, tv.Nodes[1].Nodes[0].Tag);
				Assert.False(((NodeData)tv.Nodes[1].Nodes[0].Tag).IsHome());

				tv.SelectedNode = tv.Nodes[1].Nodes[0];
				wnd.RunMenuItem("Delete");
				Assert.Empty(tv.Nodes[1].Nodes);

				// the shelf's collection follows the study place, and Save writes it
				wnd.RunMenuItem("Save");
				wnd.Close();
				wnd = Start();
				Assert.Equal(2, UI.OpenStudyPlace(wnd, 0).Nodes.Count);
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
				UI.WithModal(delegate (Form f) { message = f.Text; f.Close(); }, delegate { wnd.RunMenuItem("Heading"); });
				Assert.Equal("Protection", message);
				Assert.Single(tv.Nodes);
				wnd.Close();
			}
		}
	}
}
