/*
 * Checks that the library file keeps what is written to it. A LibHandler creates the default
 * collection, trees are written with WriteLibItem and read back with LoadDataFailSafe, and
 * Describe flattens each tree into one string so a read-back tree can be compared with the one
 * written. Truncated files must load as null, and NodeData's WriteData/ReadData and
 * WriteHeader/ReadHeader pairs must round-trip every field the test sets.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DalvaVel.Tests
{
	public class LibraryFileTests
	{
		private static LibHandler NewLibHandler(ListView lv)
		{
			LibHandler lib = new LibHandler();
			lib.InitializeData(lv, new Configurations());
			return lib;
		}

		/// <summary>
		/// Nests each child's text inside its parent's parentheses, giving name, URL, home flag and
		/// view type. Any view type other than WEBSITE prints as DEFAULT, so a TAILORED node and a
		/// DEFAULT node look the same here.
		/// </summary>
		private static string Describe(TreeNode tnd)
		{
			NodeData nd = (NodeData)tnd.Tag;
			string s = "(" + nd.GetLocationName() + "|" + nd.GetLocationUrl() + "|" + nd.IsHome() + "|" + (nd.GetViewType() == VIEWTYPE.WEBSITE ? "WEBSITE" : "DEFAULT");
			foreach (TreeNode child in tnd.Nodes)
				s += Describe(child);
			return s + ")";
		}

		[Fact]
		public void FirstStartCreatesTheDefaultCollectionAndItsTreeReadsBackTheSame()
		{
			using (new TempFolder())
			{
				ListView lv = new ListView();
				LibHandler lib = NewLibHandler(lv);
				BinaryReader reader = lib.DoKSFileInitialization();
				ArrayList items = lib.LoadData(reader);
				reader.Close();
				Assert.Single(items);
				TreeNode head = lib.ConvertIntoTree((ArrayList)items[0]);
				// The root prints with an empty name and URL. Beneath it, the DalvaVel heading, a
				// WEBSITE node, holds the Home Page site, which is the only node with the home
				// flag set.
				Assert.Equal("(||False|DEFAULT(DalvaVel||False|WEBSITE(Home Page|http://www.homepage.example|True|DEFAULT)))",
					Describe(head));

				// a deeper tree: siblings, a sub heading and a heading after it
				head.Nodes[0].Nodes.Add(UI.Heading("Sub", UI.Node(UI.Site("S1", "http://s1.example"))));
				head.Nodes[0].Nodes.Add(UI.Node(UI.Site("S2", "http://s2.example")));
				head.Nodes.Add(UI.Heading("Second", UI.Node(UI.Site("S3", "http://s3.example")), UI.Node(UI.Site("S4", "http://s4.example"))));
				BinaryWriter writer = lib.OpenFileWriter("copy.ks");
				lib.WriteLibItem(writer, head, false);
				writer.Close();

				reader = lib.GetFileReader("copy.ks");
				// The truncation test shows that LoadDataFailSafe returns null for a cut-short
				// file rather than a partial list.
				items = lib.LoadDataFailSafe(reader);
				reader.Close();
				Assert.Single(items);
				Assert.Equal(Describe(head), Describe(lib.ConvertIntoTree((ArrayList)items[0])));
				// Eight is the number of nodes below the header after the additions: DalvaVel,
				// Home Page, Sub, S1, S2, Second, S3 and S4. The root itself is not counted.
				Assert.Equal(8, ((NodeData)((ArrayList)items[0])[0]).GetCount());

				// a collection whose headings are all gone is its header alone
				writer = lib.OpenFileWriter("empty.ks");
				lib.WriteLibItem(writer, UI.Node(new NodeData()), false);
				writer.Close();
				reader = lib.GetFileReader("empty.ks");
				items = lib.LoadDataFailSafe(reader);
				reader.Close();
				Assert.Empty(lib.ConvertIntoTree((ArrayList)Assert.Single(items)).Nodes);

				// DisplayInLibView fills the ListView passed to NewLibHandler, so its first row
				// can be checked here.
				lib.DisplayInLibView(head);
				Assert.Equal("Untitled", lv.Items[0].Text);
				Assert.True(lib.StartUpKSFileBackup());
				Assert.True(File.Exists(Path.Combine("backup", "DalvaVel.ks.bks")));
			}
		}

		[Fact]
		public void AFileCutShortIsRefused()
		{
			using (new TempFolder())
			{
				UI.WriteLibrary("whole.ks", UI.Node(new NodeData(), UI.Heading("H", UI.Node(UI.Site("S", "http://s.example")))));
				byte[] bytes = File.ReadAllBytes("whole.ks");
				LibHandler lib = NewLibHandler(new ListView());
				// A length of 10 cuts the file near its start, and bytes.Length - 3 drops only the
				// last three bytes. Both must be refused.
				foreach (int length in new int[] { 10, bytes.Length - 3 })
				{
					// WriteAllBytes first sets the file to exactly length bytes. OpenWrite then
					// overwrites from the start without truncating, which leaves just the first
					// length bytes of the whole file.
					File.WriteAllBytes("short.ks", new byte[length]);
					using (FileStream fs = File.OpenWrite("short.ks"))
						fs.Write(bytes, 0, length);
					BinaryReader reader = lib.GetFileReader("short.ks");
					Assert.Null(lib.LoadDataFailSafe(reader));
					reader.Close();
				}
			}
		}

		[Fact]
		public void NodeDataWithTailoredPiecesAndViewSettingsReadsBackEqual()
		{
			NodeData nd = UI.Site("Tailored", "Multiple URLs");
			nd.SetViewType(VIEWTYPE.TAILORED);
			nd.SetViewColumns(VIEWCOLUMNS.THREE);
			nd.SetViewOrientation(VIEWORIENTATION.VERTICLE);
			nd.SetViewCharacter(VIEWCHARACTER.NONE);
			nd.SetWidth(250);
			nd.SetHeight(180);
			nd.SetNotes("notes");
			nd.SetComments("comments");
			nd.SetHome(true);
			nd.SetSibling(true);
			nd.SetStyleSheetName("blue.css");
			CutPieceInfo cpi = new CutPieceInfo();
			cpi.SetDocUrl("http://news.example/index.htm");
			cpi.SetElementID("news");
			cpi.SetType("DIV");
			cpi.SetDstnLocation(new Point(277, 10));
			cpi.SetSize(170, 163);
			nd.GetTailoredData().Add(cpi);

			MemoryStream ms = new MemoryStream();
			nd.WriteData(new BinaryWriter(ms));
			ms.Position = 0;
			NodeData back = new NodeData();
			Assert.True(back.ReadData(new BinaryReader(ms)));

			Assert.Equal("Tailored|Multiple URLs|notes|comments|True|True|250|180|blue.css",
				string.Join("|", back.GetLocationName(), back.GetLocationUrl(), back.GetNotes(), back.GetComments(), back.IsHome(),
					back.HasSibling(), back.GetWidth(), back.GetHeight(), back.GetStyleSheetName()));
			Assert.Equal(VIEWTYPE.TAILORED, back.GetViewType());
			Assert.Equal(VIEWCOLUMNS.THREE, back.GetViewColumns());
			Assert.Equal(VIEWORIENTATION.VERTICLE, back.GetViewOrientation());
			Assert.Equal(VIEWCHARACTER.NONE, back.GetViewCharacter());
			CutPieceInfo piece = (CutPieceInfo)Assert.Single(back.GetTailoredData());
			// Width comes before height in the joined string, so SetSize(170, 163) is expected to
			// read back as width 163 and height 170.
			Assert.Equal("http://news.example/index.htm|news|DIV|{X=277,Y=10}|163|170",
				string.Join("|", piece.GetDocUrl(), piece.GetElementID(), piece.GetType(), piece.GetDstnLocation(), piece.GetWidth(), piece.GetHeight()));

			// the header: the collection's own record
			NodeData header = new NodeData();
			header.SetTitle("Shelf item");
			header.SetCollectionType(COLLECTIONTYPE.OBROTO_Thesis);
			header.SetCollectionProtected(true);
			header.SetCollectionProtectionKey("key");
			header.SetCollectionViewLocked(true);
			header.SetCount(5);
			ms = new MemoryStream();
			header.WriteHeader(new BinaryWriter(ms));
			ms.Position = 0;
			back = new NodeData();
			Assert.True(back.ReadHeader(new BinaryReader(ms)));
			// The test never sets the date. It is compared with GetDate on the original header, so
			// whatever value is stored must read back unchanged.
			Assert.Equal("Shelf item|OBROTO_Thesis|True|key|True|5|" + header.GetDate(),
				string.Join("|", back.GetTitle(), back.GetCollectionType(), back.IsCollectionProtected(),
					back.GetCollectionProtectionKey(), back.IsCollectionViewLocked(), back.GetCount(), back.GetDate()));
		}
	}
}
