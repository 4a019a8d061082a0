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
		private const string ORDER = "789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		// the pieces and the .ks file as Picture Encryption saves them: the piece file at place i
		// holds the piece key[i] - '7' of the picture cut into 6 x 6
		private static void SaveEncrypted(Bitmap picture, string key)
		{
			int pw = picture.Width / 6, ph = picture.Height / 6;
			Directory.CreateDirectory("sample");
			using (BinaryWriter bw = new BinaryWriter(File.Create("apicture.ks")))
			{
				NodeData nd = new NodeData();
				nd.SetCount(38);
				nd.SetChild(true);
				nd.SetTitle("Encrypted Picture");
				nd.WriteHeader(bw);
				nd = new NodeData();
				nd.SetChild(true);
				nd.SetViewType(VIEWTYPE.VIEW_PICTURE);
				nd.SetLocationName("Encrypted Picture");
				nd.WriteData(bw);
				nd.SetLocationName("apicture");
				nd.SetHeight((short)picture.Height);
				nd.SetWidth((short)picture.Width);
				nd.WriteData(bw);
				for (int i = 0; i < 36; i++)
				{
					int k = key[i] - '7';
					string url = "sample/apicture_" + (i + 1) + ".png";
					picture.Clone(new Rectangle((k % 6) * pw, (k / 6) * ph, pw, ph), picture.PixelFormat).Save(url, ImageFormat.Png);
					nd = new NodeData();
					nd.SetViewType(VIEWTYPE.VIEW_PICTURE);
					nd.SetLocationName("apicture_" + (i + 1));
					nd.SetLocationUrl(url);
					nd.SetSibling(i != 35);
					nd.WriteData(bw);
				}
			}
		}

		[Fact]
		public void AnImportedEncryptedPictureShownWithItsKeyGivesBackTheOriginal()
		{
			using (new TempFolder())
			{
				Bitmap picture = new Bitmap(60, 48, PixelFormat.Format32bppArgb);
				for (int x = 0; x < 60; x++)
					for (int y = 0; y < 48; y++)
						picture.SetPixel(x, y, Color.FromArgb(255, x * 4, y * 5, (x * y) % 256));
				string key = ORDER.Substring(11) + "87" + ORDER.Substring(2, 9);
				SaveEncrypted(picture, key);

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
			foreach (string wrong in new string[] { ORDER.Substring(1), "7" + ORDER.Substring(1, 34) + "7", "6" + ORDER.Substring(1), ORDER.Substring(1) + "[" })
			{
				keyword.Text = wrong;
				Assert.False(ok.Enabled);
			}
			keyword.Text = ORDER.Substring(1) + "7";
			Assert.True(ok.Enabled);
			kent.Close();
		}
	}
}
