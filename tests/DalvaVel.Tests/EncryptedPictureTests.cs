/*
 * Runs a picture through the Picture Encryption form with a 36-character key, saves the pieces and
 * a .ks collection, then imports that collection into the main window and checks that Encrypted
 * Picture with the same key shows every pixel as it was. A second test checks which key strings
 * let the key entry's OK button turn on.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace DalvaVel.Tests
{
	public class EncryptedPictureTests
	{
		/// <summary>
		/// Thirty-six characters in ascending character order from '7' to 'Z', the range and count
		/// a valid key is built from.
		/// </summary>
		private const string ORDER = "789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		[Fact]
		public void APictureEncryptedByPictureEncryptionIsShownWithItsKeyAsTheOriginal()
		{
			using (TempFolder tmp = new TempFolder())
			{
				Bitmap picture = new Bitmap(60, 48, PixelFormat.Format32bppArgb);
				for (int x = 0; x < 60; x++)
					for (int y = 0; y < 48; y++)
						picture.SetPixel(x, y, Color.FromArgb(255, x * 4, y * 5, (x * y) % 256));
				picture.Save("photo.png", ImageFormat.Png);
				new Bitmap(10, 10).Save("small.png", ImageFormat.Png);
				// Reorders all 36 characters once each: "BCD…Z" (25), then "87", then the nine
				// from '9' to 'A'.
				string key = ORDER.Substring(11) + "87" + ORDER.Substring(2, 9);

				// Tools > Picture Encryption: open the picture, key it in, accept and save
				PictureEncryption pe = new PictureEncryption(UI.Skin());
				pe.SetSkin(0);
				pe.Show();
				Button open = UI.Find<Button>(pe, "BtnOpen");
				TextBox code = UI.Find<TextBox>(pe, "TBxCode");
				PictureBox box = UI.Find<PictureBox>(pe, "PictureBox");
				foreach (string name in new string[] { "photo.png", "small.png", "photo.png" })
				{
					UI.WithModal(delegate (Form f) { UI.AnswerFileDialog(f, Path.Combine(tmp.Path, name)); },
						delegate { UI.Raise(open, "OnClick"); });
					// a picture too small to cut takes no key, and the box still paints
					Assert.Equal(name == "photo.png", code.Enabled);
					box.DrawToBitmap(new Bitmap(box.Width, box.Height), new Rectangle(0, 0, box.Width, box.Height));
				}
				code.Text = key;
				UI.Raise(code, "OnKeyPress", new KeyPressEventArgs('\r'));
				UI.Raise(UI.Find<Button>(pe, "BtnAccept"), "OnClick");

				// a placement named as a file holds no pieces: the save says so, and can be made again
				Button save = UI.Find<Button>(pe, "BtnSave");
				UI.Find<TextBox>(pe, "TBxLocation").Text = "photo.png";
				UI.Raise(UI.Find<Button>(pe, "BtnCreate"), "OnClick");
				string error = null;
				// The message box is the modal with no Save button, so its title is recorded, and
				// AnswerFileDialog closes it because it finds no Open or Save button.
				UI.WithModal(delegate (Form f)
				{
					if (UI.ButtonOf(f, "Save") == null)
						error = f.Text;
					UI.AnswerFileDialog(f, Path.Combine(tmp.Path, "failed.ks"));
				}, delegate { UI.Raise(save, "OnClick"); });
				Assert.Equal("Picture Encryption", error);
				Assert.True(save.Enabled);
				Assert.NotEqual(0, new FileInfo("failed.ks").Length);		// closed, so written out

				UI.Find<TextBox>(pe, "TBxLocation").Text = "sample";
				UI.Raise(UI.Find<Button>(pe, "BtnCreate"), "OnClick");
				UI.WithModal(delegate (Form f) { UI.AnswerFileDialog(f, Path.Combine(tmp.Path, "apicture.ks")); },
					delegate { UI.Raise(save, "OnClick"); });
				pe.Close();
				Assert.Equal(36, Directory.GetFiles("sample", "apicture_*.png").Length);
				Assert.Contains("Key Word \t:\t" + key, File.ReadAllText("apicture.txt"));

				// the .ks imported to the shelf, and Encrypted Picture on the picture's node
				MainWindow wnd = new MainWindow();
				wnd.Show();
				wnd.ImportCollections("apicture.ks");
				TreeView tv = UI.OpenStudyPlace(wnd, 1);
				tv.SelectedNode = tv.Nodes[0].Nodes[0];
				UI.WithModal(delegate (Form f)
				{
					UI.Find<TextBox>(f, "TBxKeyword").Text = key;
					Button ok = UI.Find<Button>(f, "BtnOK");
					Assert.True(ok.Enabled);
					UI.Raise(ok, "OnClick");
				}, delegate { wnd.RunMenuItem("Encrypted Picture"); });

				Control shown = (Control)Assert.Single(UI.Find<Panel>(wnd, "SingleBrowser").Controls);
				Bitmap back = (Bitmap)((PictureBox)shown.Controls[0]).Image;
				Assert.Equal(picture.Size, back.Size);
				// PNG is lossless, so an exact ARGB match is expected at every one of the 60 by 48
				// pixels.
				for (int x = 0; x < 60; x++)
					for (int y = 0; y < 48; y++)
						Assert.Equal(picture.GetPixel(x, y).ToArgb(), back.GetPixel(x, y).ToArgb());
				wnd.Close();
			}
		}

		[Fact]
		public void TheKeyEntryTakesOnly36DistinctCharactersFrom7ToZ()
		{
			EPKeyEntry kent = new EPKeyEntry(UI.Skin());
			kent.Show();
			TextBox keyword = UI.Find<TextBox>(kent, "TBxKeyword");
			Button ok = UI.Find<Button>(kent, "BtnOK");
			// Rejected in turn: 35 characters, '7' twice with 'Z' missing, '6' below the range,
			// and '[' above it.
			foreach (string wrong in new string[] { ORDER.Substring(1), "7" + ORDER.Substring(1, 34) + "7", "6" + ORDER.Substring(1), ORDER.Substring(1) + "[" })
			{
				keyword.Text = wrong;
				Assert.False(ok.Enabled);
			}
			// The same 36 characters in a different order are accepted, so order does not matter.
			keyword.Text = ORDER.Substring(1) + "7";
			Assert.True(ok.Enabled);
			kent.Close();
		}
	}
}
