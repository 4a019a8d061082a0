/*
 * Drives the main window through browsing a small collection written into a temporary folder: Go
 * on a heading lays its sites out in the multiple view, a double-clicked site opens alone in the
 * single view, Go-Filmstrip opens a linear browser, and the back and forward labels replay earlier
 * sessions. The last two tests run a BB against a local HttpListener on a random port, checking
 * the piece cut from a served page and that a 404 or an unanswered page still leaves the bee fed.
 * Events are raised and modal forms answered through the UI helpers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DalvaVel.Tests
{
	public class BrowsingTests
	{
		// a collection of three headings, A with three sites in boxes of 200 by 150, B with two,
		// and C with ten, one more than the multiple view holds
		private static MainWindow StartWithHeadings(out TreeView tv)
		{
			// A's tag gets an explicit box size of 200 by 150, while B and C keep the default, so
			// the expected positions below show both cases.
			TreeNode a = UI.Heading("A", UI.Node(UI.Site("a1", "http://a1.example/")),
				UI.Node(UI.Site("a2", "http://a2.example/")), UI.Node(UI.Site("a3", "http://a3.example/")));
			NodeData layout = (NodeData)a.Tag;
			layout.SetWidth(200);
			layout.SetHeight(150);
			TreeNode b = UI.Heading("B", UI.Node(UI.Site("b1", "http://b1.example/")), UI.Node(UI.Site("b2", "http://b2.example/")));
			TreeNode c = UI.Heading("C");
			for (int i = 0; i < 10; i++)
				c.Nodes.Add(UI.Node(UI.Site("c" + i, "http://c" + i + ".example/")));
			// A fresh NodeData serves as the collection's root, with the three headings as its
			// only children, so tree nodes 0, 1 and 2 are A, B and C.
			UI.WriteLibrary("sites.ks", UI.Node(new NodeData(), a, b, c));

			MainWindow wnd = new MainWindow();
			wnd.Show();
			wnd.OpenLibrary("sites.ks");
			tv = UI.OpenStudyPlace(wnd, 0);
			return wnd;
		}

		private static string Shown(Panel panel)
		{
			string s = "";
			foreach (Control c in panel.Controls)
				if (c.Visible)
					s += UI.UrlCombo(c).Text + "@" + c.Location.X + "," + c.Location.Y + " ";
			return s.Trim();
		}

		[Fact]
		public void GoOnAHeadingLaysItsSitesOutAndBackAndForwardShowEachSession()
		{
			using (new TempFolder())
			{
				TreeView tv;
				MainWindow wnd = StartWithHeadings(out tv);
				Panel multiple = UI.Find<Panel>(wnd, "MultipleBrowser");

				// Properties > Layout: Verticle, Rows 2 previews a column of two, and so the view lays A out
				tv.SelectedNode = tv.Nodes[0];
				bool default_horizontal = false;
				UI.WithModal(delegate (Form f)
				{
					default_horizontal = UI.Find<RadioButton>(f, "RBHorizontal").Checked;
					UI.Find<RadioButton>(f, "RBVerticle").Checked = true;
					UI.Find<ComboBox>(f, "CBColumns").SelectedIndex = 1;
					UI.Raise(UI.Find<Button>(f, "OK"), "OnClick");
				}, delegate { wnd.RunMenuItem("Properties"); });
				// Horizontal must be the preset choice before the dialog changes it, since B
				// relies on that default.
				Assert.True(default_horizontal);
				wnd.RunMenuItem("Go");
				// Vertical with two rows fills a column first: a1 at (5,5), a2 at 5 + 150 + 5 =
				// 160 below it, then a3 starts a new column at 5 + 200 + 5 = 210.
				Assert.Equal("http://a1.example/@5,5 http://a2.example/@5,160 http://a3.example/@210,5", Shown(multiple));
				// Child index 0 is the front of the z-order, so the multiple view has been brought
				// over the other views.
				Assert.Equal(0, multiple.Parent.Controls.GetChildIndex(multiple));

				// B keeps the default, Horizontal, Columns 2: a row of two
				tv.SelectedNode = tv.Nodes[1];
				wnd.RunMenuItem("Go");
				// Horizontal fills a row, and b2 at 410 = 5 + 400 + 5 means B's default boxes are
				// expected to be 400 wide.
				Assert.Equal("http://b1.example/@5,5 http://b2.example/@410,5", Shown(multiple));

				Label back = UI.Find<Label>(wnd, "LblBackward"), forward = UI.Find<Label>(wnd, "LblForward");
				// After two sessions only going back is possible; going back to A reaches the
				// first session, so back turns off.
				Assert.True(back.Enabled);
				Assert.False(forward.Enabled);
				UI.Raise(back, "OnClick");
				Assert.Equal("http://a1.example/@5,5 http://a2.example/@5,160 http://a3.example/@210,5", Shown(multiple));
				Assert.False(back.Enabled);
				UI.Raise(forward, "OnClick");
				Assert.Equal("http://b1.example/@5,5 http://b2.example/@410,5", Shown(multiple));

				// the multiple view's label, clicked again, hides the packs' control panels, then shows them
				Label multiple_label = UI.Find<Label>(wnd, "LblMultiBrowsers");
				ComboBox combo = null;
				// The first visible pack is b1's, so its combo's parent is that pack's control
				// panel.
				foreach (Control c in multiple.Controls)
					if (c.Visible && combo == null)
						combo = UI.UrlCombo(c);
				UI.Raise(multiple_label, "OnClick");
				Assert.False(combo.Parent.Visible);
				UI.Raise(multiple_label, "OnClick");
				Assert.True(combo.Parent.Visible);

				// a pack's close button, its rightmost, takes it away
				Button close = null;
				foreach (Control c in combo.Parent.Controls)
					if (c is Button && (close == null || c.Left > close.Left))
						close = (Button)c;
				UI.Raise(close, "OnClick");
				// Only b1 goes; b2 keeps its place at 410,5 rather than being laid out again.
				Assert.Equal("http://b2.example/@410,5", Shown(multiple));

				// C's ten sites: the view holds the first nine
				tv.SelectedNode = tv.Nodes[2];
				wnd.RunMenuItem("Go");
				string[] shown = Shown(multiple).Split(' ');
				Assert.Equal(9, shown.Length);
				// Nine entries, c0 to c8, so c9 is the one left out.
				Assert.StartsWith("http://c8.example/@", shown[8]);
				wnd.Close();
			}
		}

		[Fact]
		public void ASiteDoubleClickedIsBrowsedAloneAndGoFilmstripShowsTheHeadingsSites()
		{
			using (new TempFolder())
			{
				TreeView tv;
				MainWindow wnd = StartWithHeadings(out tv);
				Panel single = UI.Find<Panel>(wnd, "SingleBrowser");

				tv.SelectedNode = tv.Nodes[0].Nodes[1];
				UI.Raise(tv, "OnDoubleClick");
				// A site browsed alone fills the single view from its corner, and that view comes
				// to the front.
				Assert.Equal("http://a2.example/@0,0", Shown(single));
				Assert.Equal(0, single.Parent.Controls.GetChildIndex(single));

				tv.SelectedNode = tv.Nodes[1];
				wnd.RunMenuItem("Go-Filmstrip");
				LinearBrowser lbr = (LinearBrowser)Assert.Single(single.Controls);
				Assert.NotNull(lbr.GetBrowserPack(1));
				// B has two sites, so packs 0 and 1 exist and index 2 throws until go-new adds a
				// third.
				Assert.Throws<ArgumentOutOfRangeException>(delegate { lbr.GetBrowserPack(2); });
				// a pack's go-new button opens one more pack
				UI.Raise(lbr.GetBrowserPack(0).GetGoNewButton(), "OnClick");
				Assert.NotNull(lbr.GetBrowserPack(2));
				Assert.Throws<ArgumentOutOfRangeException>(delegate { lbr.GetBrowserPack(3); });

				wnd.RunMenuItem("History");
				TabControl places = UI.Find<TabControl>(wnd, "StudyPlaces");
				Assert.Equal("History", places.SelectedTab.Text);
				TreeView history = (TreeView)places.SelectedTab.Controls[0];
				// The history tree's first two nodes are expected to be Typed and Linked, in that
				// order.
				Assert.Equal("Typed Linked", history.Nodes[0].Text + " " + history.Nodes[1].Text);
				wnd.Close();
			}
		}

		[Fact]
		public void ABeeFetchesAPageAndCutsTheElementWithThePiecesId()
		{
			HttpListener listener = new HttpListener();
			int port = 18000 + new Random().Next(1000);
			string url = "http://127.0.0.1:" + port + "/page.htm";
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			ThreadPool.QueueUserWorkItem(delegate
			{
				// Answers exactly one request, which is enough for the single fetch the bee makes.
				HttpListenerContext ctx = listener.GetContext();
				byte[] page = Encoding.ASCII.GetBytes("<html><body><div id=\"top\">x</div>" +
					"<div class=\"c\" id=\"news\"><div>inner</div><p>hi</p></div><div>after</div></body></html>");
				ctx.Response.OutputStream.Write(page, 0, page.Length);
				ctx.Response.Close();
			});
			try
			{
				CutPieceInfo cpi = new CutPieceInfo();
				cpi.SetDocUrl(url);
				cpi.SetElementID("news");
				ManualResetEvent fed = new ManualResetEvent(false);
				BB bee = new BB(cpi, fed, null, null);
				// as TPEngine sends its bees out
				ThreadPool.QueueUserWorkItem(delegate { bee.IsFeelingHungry(); });
				// Polls for up to 100 times 100 ms, i.e. 10 s, before the assertion decides.
				for (int i = 0; i < 100 && !bee.IsFed(); i++)
					Thread.Sleep(100);
				Assert.True(bee.IsFed());
				// The cut runs from the element with id news to its own closing tag, past the
				// nested div's close, and leaves out the following "after" div.
				Assert.Equal("<div class=\"c\" id=\"news\"><div>inner</div><p>hi</p></div>", bee.UnloadHoney());
			}
			finally
			{
				listener.Stop();
			}
		}

		[Fact]
		public void ABeeWhosePageFailsOrIsLateIsFedWithNothing()
		{
			HttpListener listener = new HttpListener();
			int port = 19000 + new Random().Next(1000);
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			ThreadPool.QueueUserWorkItem(delegate
			{
				try
				{
					// GetContext throws once listener.Stop runs in the finally block, which ends
					// this loop through the empty catch.
					for (;;)
					{
						HttpListenerContext ctx = listener.GetContext();
						if (ctx.Request.Url.AbsolutePath == "/missing.htm")
						{
							ctx.Response.StatusCode = 404;
							ctx.Response.Close();
						}	// the late page is never answered
					}
				}
				catch (Exception)
				{
				}
			});
			// as .NET checks under a debugger: a control is touched only on its own thread
			bool check = Control.CheckForIllegalCrossThreadCalls;
			// With the check on, the bee touching the indicator from a pool thread instead of the
			// form's thread throws InvalidOperationException.
			Control.CheckForIllegalCrossThreadCalls = true;
			Form form = new Form();
			try
			{
				Panel indicator = new Panel();
				form.Controls.Add(indicator);
				form.Show();
				// The missing page gets a 404 at once; the late page is never answered, so only
				// the bee's deadline can feed it.
				foreach (string page in new string[] { "missing.htm", "late.htm" })
				{
					CutPieceInfo cpi = new CutPieceInfo();
					cpi.SetDocUrl("http://127.0.0.1:" + port + "/" + page);
					cpi.SetElementID("news");
					BB bee = new BB(cpi, new ManualResetEvent(false), indicator, null);
					indicator.BackColor = Color.White;
					ThreadPool.QueueUserWorkItem(delegate { bee.IsFeelingHungry(); });
					// a failed page feeds the bee at once; a late one at its deadline of 5 s
					for (int i = 0; i < 80 && !(bee.IsFed() && indicator.BackColor != Color.Orange); i++)
					{
						Thread.Sleep(100);
						// Pumps the form's messages so that updates the bee posts to the
						// indicator's thread actually run within the 8 s loop.
						Application.DoEvents();
					}
					Assert.True(bee.IsFed(), page);
					Assert.Equal("", bee.UnloadHoney());
					if (page == "late.htm")
						Assert.Equal(Color.LightGreen, indicator.BackColor);
				}
			}
			finally
			{
				Control.CheckForIllegalCrossThreadCalls = check;
				form.Close();
				listener.Stop();
			}
		}
	}
}
