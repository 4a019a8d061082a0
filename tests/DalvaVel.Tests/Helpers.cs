using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DalvaVel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalvaVel.Tests
{
	// An empty working folder with the program's data files, as the program is started in.
	public class TempFolder : IDisposable
	{
		public readonly string Path;
		private readonly string old_dir;

		public TempFolder()
		{
			old_dir = Directory.GetCurrentDirectory();
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dalvavel-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(System.IO.Path.Combine(Path, "backup"));
			Directory.CreateDirectory(System.IO.Path.Combine(Path, "CSSs"));
			string css = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CSSs", "obroto_default.css");
			File.Copy(css, System.IO.Path.Combine(Path, "CSSs", "obroto_default.css"));
			Directory.SetCurrentDirectory(Path);
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(old_dir);
			// the folder itself stays: Mono's file dialogs open in the last folder they used
			foreach (string dir in Directory.GetDirectories(Path))
				Directory.Delete(dir, true);
			foreach (string file in Directory.GetFiles(Path))
				File.Delete(file);
		}
	}

	public static class UI
	{
		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		// raises a control's event as a user's click, double click or key press does
		public static void Raise(Control cntrl, string on_event, EventArgs e = null)
		{
			e = e ?? EventArgs.Empty;
			cntrl.GetType().GetMethod(on_event, BindingFlags.Instance | BindingFlags.NonPublic, null,
				new Type[] { e.GetType() }, null).Invoke(cntrl, new object[] { e });
			Application.DoEvents();
		}

		// the button of a form, found by its text
		public static Button ButtonOf(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				Button btn = c as Button;
				if (btn != null && btn.Text == text)
					return btn;
			}
			return null;
		}

		public static ImageList Skin()
		{
			ImageList il = new ImageList();
			for (int i = 0; i < 5; i++)
				il.Images.Add(new System.Drawing.Bitmap(16, 16));
			return il;
		}

		// runs act while a timer answers each modal form that opens; the timer ticks on until act
		// ends, so that a modal loop wakes to see its form closed
		public static void WithModal(Action<Form> answer, Action act)
		{
			Timer timer = new Timer();
			System.Collections.ArrayList answered = new System.Collections.ArrayList();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
					if (f.Modal && !answered.Contains(f))
					{
						answered.Add(f);
												// posted, so that a modal form the answer opens is answered in turn
						f.BeginInvoke(answer, f);
						return;
					}
			};
			timer.Start();
			act();
			timer.Stop();
		}

		// the url combo of a browser pack
		public static ComboBox UrlCombo(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				ComboBox combo = c as ComboBox ?? UrlCombo(c);
				if (combo != null)
					return combo;
			}
			return null;
		}

		// answers a file dialog with a file name, and closes a message box
		public static void AnswerFileDialog(Form f, string file_name)
		{
			Button open_save = ButtonOf(f, "Open") ?? ButtonOf(f, "Save");
			if (open_save == null)
			{
				f.Close();
				return;
			}
			foreach (Control c in f.Controls)
				if (c.GetType() == typeof(ComboBox) && c.TabIndex == 1)
					c.Text = file_name;
			Raise(open_save, "OnClick");
		}

		// the shelf's collection opened as a study place, and its tree
		public static TreeView OpenStudyPlace(MainWindow wnd, int index)
		{
			ListView shelf = Find<ListView>(wnd, "Shelf");
			shelf.Items[index].Selected = true;
			Raise(shelf, "OnDoubleClick");
			return (TreeView)Find<TabControl>(wnd, "StudyPlaces").SelectedTab.Controls[0];
		}

		public static NodeData Site(string name, string url)
		{
			NodeData nd = new NodeData();
			nd.SetLocationName(name);
			nd.SetLocationUrl(url);
			return nd;
		}

		public static TreeNode Node(NodeData nd, params TreeNode[] children)
		{
			TreeNode tnd = new TreeNode(nd.GetLocationName());
			tnd.Tag = nd;
			tnd.Nodes.AddRange(children);
			return tnd;
		}

		public static TreeNode Heading(string name, params TreeNode[] children)
		{
			NodeData nd = new NodeData();
			nd.SetLocationName(name);
			nd.SetViewType(VIEWTYPE.WEBSITE);
			return Node(nd, children);
		}

		// writes a library file of one collection, as File > Save writes the shelf
		public static void WriteLibrary(string file_name, TreeNode collection)
		{
			using (BinaryWriter bw = new BinaryWriter(File.Create(file_name)))
				new LibHandler().WriteLibItem(bw, collection, false);
		}
	}
}
