/*
 * Dialog that shows the pixel size of a picture's tree node and lists the name and location of
 * each of its child nodes, all read from the NodeData objects held in the nodes' Tag. The caller
 * fills it through DisplayProperties, may choose a skin with SetSkin, and then shows it. On Load
 * the skin images are applied to the panels. Its single button closes the dialog with a Cancel
 * result and acts as both the accept and the cancel key.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace DalvaVel
{
	/// <summary>
	/// Summary description for EncryptedPictureProperties.
	/// </summary>
	public class EncryptedPictureProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel PnlBtn;
		private System.Windows.Forms.Button BtnOK;
		private System.Windows.Forms.Panel PnlInfoBase;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label LblWide;
		private System.Windows.Forms.Label LblHigh;
		private System.Windows.Forms.Panel PnlInfo;
		private System.Windows.Forms.ListBox LstBx;
		private System.Windows.Forms.Panel PInfoText;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ImageList ILSkin;
		/// <summary>
		/// Base index into ILSkin. ImplementSkin uses this index and also the index plus 2 and plus
		/// 4.
		/// </summary>
		private short skin_indx;

		public EncryptedPictureProperties(System.Windows.Forms.ImageList img_lst)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			skin_indx=0;
			ILSkin=img_lst;
		}
		public EncryptedPictureProperties()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			skin_indx=0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (EncryptedPictureProperties));
			this.PnlBtn = new System.Windows.Forms.Panel();
			this.BtnOK = new System.Windows.Forms.Button();
			this.PnlInfoBase = new System.Windows.Forms.Panel();
			this.LstBx = new System.Windows.Forms.ListBox();
			this.PnlInfo = new System.Windows.Forms.Panel();
			this.PInfoText = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.LblHigh = new System.Windows.Forms.Label();
			this.LblWide = new System.Windows.Forms.Label();
			this.PnlBtn.SuspendLayout();
			this.PnlInfoBase.SuspendLayout();
			this.PnlInfo.SuspendLayout();
			this.PInfoText.SuspendLayout();
			this.SuspendLayout();
			// 
			// PnlBtn
			// 
			this.PnlBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PnlBtn.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PnlBtn.Controls.Add(this.BtnOK);
			this.PnlBtn.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PnlBtn.Location = new System.Drawing.Point(0, 306);
			this.PnlBtn.Name = "PnlBtn";
			this.PnlBtn.Size = new System.Drawing.Size(508, 36);
			this.PnlBtn.TabIndex = 0;
			// 
			// BtnOK
			// 
			this.BtnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnOK.Location = new System.Drawing.Point(208, 6);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(72, 22);
			this.BtnOK.TabIndex = 0;
			this.BtnOK.Text = "OK";
			// 
			// PnlInfoBase
			// 
			this.PnlInfoBase.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PnlInfoBase.Controls.Add(this.LstBx);
			this.PnlInfoBase.Controls.Add(this.PnlInfo);
			this.PnlInfoBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PnlInfoBase.Location = new System.Drawing.Point(0, 0);
			this.PnlInfoBase.Margin = new System.Windows.Forms.Padding(0);
			this.PnlInfoBase.Name = "PnlInfoBase";
			this.PnlInfoBase.Size = new System.Drawing.Size(508, 306);
			this.PnlInfoBase.TabIndex = 1;
			// 
			// LstBx
			// 
			this.LstBx.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.LstBx.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LstBx.HorizontalScrollbar = true;
			this.LstBx.Location = new System.Drawing.Point(160, 0);
			this.LstBx.Margin = new System.Windows.Forms.Padding(0);
			this.LstBx.Name = "LstBx";
			this.LstBx.Size = new System.Drawing.Size(348, 301);
			this.LstBx.TabIndex = 5;
			// 
			// PnlInfo
			// 
			this.PnlInfo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PnlInfo.Controls.Add(this.PInfoText);
			this.PnlInfo.Dock = System.Windows.Forms.DockStyle.Left;
			this.PnlInfo.Location = new System.Drawing.Point(0, 0);
			this.PnlInfo.Name = "PnlInfo";
			this.PnlInfo.Size = new System.Drawing.Size(160, 306);
			this.PnlInfo.TabIndex = 4;
			// 
			// PInfoText
			// 
			this.PInfoText.BackColor = System.Drawing.Color.Transparent;
			this.PInfoText.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PInfoText.Controls.Add(this.label1);
			this.PInfoText.Controls.Add(this.LblHigh);
			this.PInfoText.Controls.Add(this.LblWide);
			this.PInfoText.Location = new System.Drawing.Point(10, 154);
			this.PInfoText.Name = "PInfoText";
			this.PInfoText.Size = new System.Drawing.Size(140, 87);
			this.PInfoText.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(35, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Picture Size";
			// 
			// LblHigh
			// 
			this.LblHigh.BackColor = System.Drawing.Color.Transparent;
			this.LblHigh.Location = new System.Drawing.Point(3, 59);
			this.LblHigh.Name = "LblHigh";
			this.LblHigh.Size = new System.Drawing.Size(134, 16);
			this.LblHigh.TabIndex = 3;
			this.LblHigh.Text = "High  :";
			// 
			// LblWide
			// 
			this.LblWide.Location = new System.Drawing.Point(3, 37);
			this.LblWide.Name = "LblWide";
			this.LblWide.Size = new System.Drawing.Size(134, 17);
			this.LblWide.TabIndex = 2;
			this.LblWide.Text = "Wide :";
			// 
			// EncryptedPictureProperties
			// 
			this.AcceptButton = this.BtnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.CancelButton = this.BtnOK;
			this.ClientSize = new System.Drawing.Size(508, 342);
			this.Controls.Add(this.PnlInfoBase);
			this.Controls.Add(this.PnlBtn);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EncryptedPictureProperties";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Encrypted Picture Properties";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.EncryptedPictureProperties_Load);
			this.PnlBtn.ResumeLayout(false);
			this.PnlInfoBase.ResumeLayout(false);
			this.PnlInfo.ResumeLayout(false);
			this.PInfoText.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clears the list first, so repeated calls don't pile up lines, and a node with no
		/// children leaves the list empty. Each child node adds one line made of its location name,
		/// a tab, a colon and its URL.
		/// </summary>
		private void DisplayNameLocation(System.Windows.Forms.TreeNode tnd)
		{
			IEnumerator my_enum;
			
			my_enum=tnd.Nodes.GetEnumerator();
			LstBx.Items.Clear();

			if(my_enum.MoveNext())
			{
				do
				{
					NodeData tmp_data;
					tmp_data=(((TreeNode)my_enum.Current).Tag as NodeData);
					string my_str;
					my_str=tmp_data.GetLocationName()+"\t: "+tmp_data.GetLocationUrl()+"  ";
					LstBx.Items.Add(my_str);
				}
				while(my_enum.MoveNext());
			}
		}

		/// <summary>
		/// Size comes from the node itself, and the list comes from its children. Example: a
		/// NodeData reporting 480 high and 640 wide gives "High   :480  pixels" and "Width :640
		/// pixels".
		/// </summary>
		public void DisplayProperties (System.Windows.Forms.TreeNode img_tnd)
		{
			NodeData my_data;
			int h,w;
			string ht,wd;

			my_data=img_tnd.Tag as NodeData;
			
			h=my_data.GetHeight();
			w=my_data.GetWidth();

			ht=Convert.ToString(h);
			wd=Convert.ToString(w);
			
			LblHigh.Text="High   :"+ht+"  pixels";
			LblWide.Text="Width :"+wd+"  pixels";

			DisplayNameLocation(img_tnd);
		}

		//============= Changes to be made for Skin ==================
		private void ImplementSkin()
		{
			if(ILSkin==null)		// the parameterless constructor gives no skin
				return;
			// With skin_indx 1, images 1, 3 and 5 are used, so the list must hold at least
			// skin_indx + 5 images or the indexer throws.
			PnlInfoBase.BackgroundImage=ILSkin.Images[skin_indx];
			PnlBtn.BackgroundImage=ILSkin.Images[skin_indx];
			PnlInfo.BackgroundImage=ILSkin.Images[skin_indx+2];
			PInfoText.BackgroundImage=ILSkin.Images[skin_indx+4];
		}

		private void EncryptedPictureProperties_Load(object sender, System.EventArgs e)
		{
			ImplementSkin();
		}

		public void SetSkin(short indx)
		{
			skin_indx=indx;
		}
	}
}
