/*
 * Loads an image, cuts it into a 6 by 6 grid of 36 pieces, shuffles them by a 36-character key,
 * and saves the shuffled pieces as separate image files plus a .ks record file and a text report.
 * Opening a file fills bmpPicPieces in row-major order. Encrypt or a typed key fills
 * encryptedPicPieces in key order and redraws them with 2-pixel gaps, and Reset puts the original
 * order back. Accept builds 36 leaf nodes under six row nodes in the tree, each tagged with a
 * NodeData holding a piece name and placement, which can be edited per leaf, per row or for the
 * whole tree. Buttons are enabled step by step so that Open, Encrypt, Accept and Save run in that
 * sequence.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DalvaVel 
	{

	public class PictureEncryption : System.Windows.Forms.Form 
		{
		private System.Windows.Forms.Splitter splitter1;
		private System.Collections.ArrayList bmpPicPieces;			// array list of bitmaps - all pieces of the jpg file
		private System.Windows.Forms.Panel PnlPicture;
		private System.Windows.Forms.Panel PnlPictureBox;
		private System.Collections.ArrayList encryptedPicPieces;		// array list of bitmaps rearranged
		private System.Windows.Forms.Panel PnlData;
		private System.Windows.Forms.Panel PnlDataLocation;
		private System.Windows.Forms.Panel PnlDataBtns;
		private System.Windows.Forms.Panel PnlDataTrvw;
		private System.Windows.Forms.TreeView TreeView;
		private System.Windows.Forms.Button BtnSave;
		private System.Windows.Forms.Button BtnCancel;
		private System.Windows.Forms.Button BtnOpen;
		private System.Windows.Forms.TextBox TBxCode;
		private System.Windows.Forms.Button BtnReset;
		private System.Windows.Forms.Button BtnEncrypt;
		private System.Windows.Forms.ToolTip TTp;
		private System.Windows.Forms.Button BtnAccept;
		private System.Windows.Forms.PictureBox PictureBox;
		private System.Windows.Forms.OpenFileDialog OpenFileDialog;
		private System.Windows.Forms.Panel PnlPictureBtns;
		/// <summary>
		/// Source image size in pixels, set by ObtainPictureMeasurements.
		/// </summary>
		private short img_height;
		private short img_width;
		/// <summary>
		/// Size of a normal piece, the image size divided by 6; a 100 by 75 image gives 16 by 12.
		/// </summary>
		private short piece_height;
		private short piece_width;
		/// <summary>
		/// Remainder of dividing by 6, added only to the last column and last row; the 100 by 75
		/// example gives 4 and 3, so the right column is 20 wide and the bottom row 15 high.
		/// </summary>
		private short odd_height;
		private short odd_width;
		/// <summary>
		/// Holds 36 distinct characters from '7' to 'Z'; the character at position k, minus '7', is
		/// the original piece index shown at position k. Open and Reset set it to the identity
		/// order, where '7' is piece 0 and 'Z' is piece 35.
		/// </summary>
		private string code_str;									// The String which order the picture
		private string picture_name;								// name of the picture without extension
		private string picture_ext;								// extension of the picture file
		private string picture_filename;							// name of the picture with extension
		/// <summary>
		/// Set to -1 when the file length could not be read.
		/// </summary>
		private long picture_filesize;
		private System.Collections.ArrayList name_prefix;			// prefix of file name in a specified order
		private System.Collections.ArrayList location;				// locations of pieces
		private System.Windows.Forms.ImageList IL4Epm;
		private System.Windows.Forms.Button BtnCreate;
		private System.Windows.Forms.SaveFileDialog SaveFileDialog;
		private System.Windows.Forms.TextBox TBxLocation;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Last highlighted rectangle; HighlightSelected paints over it in white before drawing the
		/// next one.
		/// </summary>
		private System.Drawing.Rectangle hlt_rect;
		private System.Drawing.Pen hlt_pen;
		private System.Drawing.Pen clr_pen;
		private System.Drawing.Bitmap picture_bitmap;
		private System.Drawing.Image picture_image;
		private System.Drawing.Imaging.PixelFormat picture_format;

		/// <summary>
		/// While true, each Paint of the picture box restarts the timer so the pieces are drawn
		/// again after painting settles. It is kept false during direct redraws so the Refresh
		/// calls inside them do not start the timer.
		/// </summary>
		private bool picture_redraw;
		private System.Windows.Forms.ImageList ILSkin;		
		/// <summary>
		/// Offset into ILSkin, read only by ImplementSkin during Load.
		/// </summary>
		private short skin_indx;
		
		private System.ComponentModel.IContainer components;

		
		/// <summary>
		/// img_lst supplies the backgrounds used by ImplementSkin.
		/// </summary>
		public PictureEncryption(System.Windows.Forms.ImageList img_lst)
			{
			InitializeComponent();

			skin_indx = 0;

			this.ILSkin = img_lst;
			}

		/// <summary>
		/// Leaves ILSkin null, so ImplementSkin does nothing.
		/// </summary>
		public PictureEncryption()
			{
			InitializeComponent();

			skin_indx = 0;
			}

		protected override void Dispose( bool disposing )
			{
			if( disposing )
				{
				if (components != null) 
					{
					components.Dispose();
					}
				}
			base.Dispose( disposing );
			}

		
		/// <summary>
		/// Builds the picture pane with its buttons, and a left pane holding a tree whose root has
		/// six fixed row nodes that get piece leaves on Accept. Every action control except Open
		/// and Exit starts disabled.
		/// </summary>
		private void InitializeComponent()
			{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PictureEncryption));
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Row 1", 1, 3);
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Row 2", 1, 3);
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Row 3", 1, 3);
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Row 4", 1, 3);
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Row 5", 1, 3);
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Row 6", 1, 3);
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Encrypted Picture", 0, 0, new System.Windows.Forms.TreeNode[]
				{
				treeNode1,
				treeNode2,
				treeNode3,
				treeNode4,
				treeNode5,
				treeNode6});
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.PnlPicture = new System.Windows.Forms.Panel();
			this.PnlPictureBox = new System.Windows.Forms.Panel();
			this.PictureBox = new System.Windows.Forms.PictureBox();
			this.PnlPictureBtns = new System.Windows.Forms.Panel();
			this.BtnAccept = new System.Windows.Forms.Button();
			this.BtnEncrypt = new System.Windows.Forms.Button();
			this.TBxCode = new System.Windows.Forms.TextBox();
			this.BtnReset = new System.Windows.Forms.Button();
			this.BtnOpen = new System.Windows.Forms.Button();
			this.BtnCancel = new System.Windows.Forms.Button();
			this.PnlData = new System.Windows.Forms.Panel();
			this.PnlDataTrvw = new System.Windows.Forms.Panel();
			this.TreeView = new System.Windows.Forms.TreeView();
			this.IL4Epm = new System.Windows.Forms.ImageList(this.components);
			this.PnlDataLocation = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.TBxLocation = new System.Windows.Forms.TextBox();
			this.PnlDataBtns = new System.Windows.Forms.Panel();
			this.BtnCreate = new System.Windows.Forms.Button();
			this.BtnSave = new System.Windows.Forms.Button();
			this.TTp = new System.Windows.Forms.ToolTip(this.components);
			this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.PnlPicture.SuspendLayout();
			this.PnlPictureBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
			this.PnlPictureBtns.SuspendLayout();
			this.PnlData.SuspendLayout();
			this.PnlDataTrvw.SuspendLayout();
			this.PnlDataLocation.SuspendLayout();
			this.PnlDataBtns.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.splitter1.Location = new System.Drawing.Point(176, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 442);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			this.TTp.SetToolTip(this.splitter1, "Resize split");
			// 
			// PnlPicture
			// 
			this.PnlPicture.AutoScroll = true;
			this.PnlPicture.Controls.Add(this.PnlPictureBox);
			this.PnlPicture.Controls.Add(this.PnlPictureBtns);
			this.PnlPicture.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PnlPicture.Location = new System.Drawing.Point(176, 0);
			this.PnlPicture.Name = "PnlPicture";
			this.PnlPicture.Size = new System.Drawing.Size(592, 442);
			this.PnlPicture.TabIndex = 1;
			// 
			// PnlPictureBox
			// 
			this.PnlPictureBox.AutoScroll = true;
			this.PnlPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PnlPictureBox.Controls.Add(this.PictureBox);
			this.PnlPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PnlPictureBox.Location = new System.Drawing.Point(0, 0);
			this.PnlPictureBox.Name = "PnlPictureBox";
			this.PnlPictureBox.Size = new System.Drawing.Size(592, 402);
			this.PnlPictureBox.TabIndex = 2;
			this.PnlPictureBox.Resize += new System.EventHandler(this.PnlPictureBox_Resized);
			// 
			// PictureBox
			// 
			this.PictureBox.BackColor = System.Drawing.SystemColors.Window;
			this.PictureBox.Location = new System.Drawing.Point(64, 52);
			this.PictureBox.Name = "PictureBox";
			this.PictureBox.Size = new System.Drawing.Size(420, 304);
			this.PictureBox.TabIndex = 0;
			this.PictureBox.TabStop = false;
			this.PictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.PictureBox_Paint);
			// 
			// PnlPictureBtns
			// 
			this.PnlPictureBtns.BackColor = System.Drawing.SystemColors.Control;
			this.PnlPictureBtns.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PnlPictureBtns.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PnlPictureBtns.Controls.Add(this.BtnAccept);
			this.PnlPictureBtns.Controls.Add(this.BtnEncrypt);
			this.PnlPictureBtns.Controls.Add(this.TBxCode);
			this.PnlPictureBtns.Controls.Add(this.BtnReset);
			this.PnlPictureBtns.Controls.Add(this.BtnOpen);
			this.PnlPictureBtns.Controls.Add(this.BtnCancel);
			this.PnlPictureBtns.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PnlPictureBtns.Location = new System.Drawing.Point(0, 402);
			this.PnlPictureBtns.Name = "PnlPictureBtns";
			this.PnlPictureBtns.Size = new System.Drawing.Size(592, 40);
			this.PnlPictureBtns.TabIndex = 6;
			// 
			// BtnAccept
			// 
			this.BtnAccept.Enabled = false;
			this.BtnAccept.Image = ((System.Drawing.Image)(resources.GetObject("BtnAccept.Image")));
			this.BtnAccept.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnAccept.Location = new System.Drawing.Point(8, 8);
			this.BtnAccept.Name = "BtnAccept";
			this.BtnAccept.Size = new System.Drawing.Size(64, 20);
			this.BtnAccept.TabIndex = 5;
			this.BtnAccept.Text = "Accept";
			this.BtnAccept.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.TTp.SetToolTip(this.BtnAccept, "Press when satisfied with the encryption");
			this.BtnAccept.Click += new System.EventHandler(this.BtnAccept_Click);
			// 
			// BtnEncrypt
			// 
			this.BtnEncrypt.Enabled = false;
			this.BtnEncrypt.Image = ((System.Drawing.Image)(resources.GetObject("BtnEncrypt.Image")));
			this.BtnEncrypt.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnEncrypt.Location = new System.Drawing.Point(76, 8);
			this.BtnEncrypt.Name = "BtnEncrypt";
			this.BtnEncrypt.Size = new System.Drawing.Size(68, 20);
			this.BtnEncrypt.TabIndex = 4;
			this.BtnEncrypt.Text = "Encrypt";
			this.BtnEncrypt.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.BtnEncrypt.Click += new System.EventHandler(this.BtnEncrypt_Click);
			// 
			// TBxCode
			// 
			this.TBxCode.Enabled = false;
			this.TBxCode.Location = new System.Drawing.Point(148, 8);
			this.TBxCode.MaxLength = 36;
			this.TBxCode.Name = "TBxCode";
			this.TBxCode.Size = new System.Drawing.Size(256, 20);
			this.TBxCode.TabIndex = 2;
			this.TTp.SetToolTip(this.TBxCode, "Code to assemble picture components.");
			this.TBxCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBxCode_KeyPressed);
			// 
			// BtnReset
			// 
			this.BtnReset.Enabled = false;
			this.BtnReset.Image = ((System.Drawing.Image)(resources.GetObject("BtnReset.Image")));
			this.BtnReset.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnReset.Location = new System.Drawing.Point(408, 8);
			this.BtnReset.Name = "BtnReset";
			this.BtnReset.Size = new System.Drawing.Size(56, 20);
			this.BtnReset.TabIndex = 3;
			this.BtnReset.Text = "Reset";
			this.BtnReset.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.TTp.SetToolTip(this.BtnReset, "Reset picture pieces in right order");
			this.BtnReset.Click += new System.EventHandler(this.BtnReset_Click);
			// 
			// BtnOpen
			// 
			this.BtnOpen.Image = ((System.Drawing.Image)(resources.GetObject("BtnOpen.Image")));
			this.BtnOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.BtnOpen.Location = new System.Drawing.Point(468, 8);
			this.BtnOpen.Name = "BtnOpen";
			this.BtnOpen.Size = new System.Drawing.Size(56, 20);
			this.BtnOpen.TabIndex = 1;
			this.BtnOpen.Text = "Open";
			this.BtnOpen.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.TTp.SetToolTip(this.BtnOpen, "Open a picture to produce encryption");
			this.BtnOpen.Click += new System.EventHandler(this.BtnOpen_Click);
			// 
			// BtnCancel
			// 
			this.BtnCancel.Image = ((System.Drawing.Image)(resources.GetObject("BtnCancel.Image")));
			this.BtnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.BtnCancel.Location = new System.Drawing.Point(528, 8);
			this.BtnCancel.Name = "BtnCancel";
			this.BtnCancel.Size = new System.Drawing.Size(56, 20);
			this.BtnCancel.TabIndex = 1;
			this.BtnCancel.Text = "Exit";
			this.BtnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.TTp.SetToolTip(this.BtnCancel, "Quit encryption dialog");
			this.BtnCancel.Click += new System.EventHandler(this.BtnCancel_Click);
			// 
			// PnlData
			// 
			this.PnlData.Controls.Add(this.PnlDataTrvw);
			this.PnlData.Controls.Add(this.PnlDataLocation);
			this.PnlData.Controls.Add(this.PnlDataBtns);
			this.PnlData.Dock = System.Windows.Forms.DockStyle.Left;
			this.PnlData.Location = new System.Drawing.Point(0, 0);
			this.PnlData.Name = "PnlData";
			this.PnlData.Size = new System.Drawing.Size(176, 442);
			this.PnlData.TabIndex = 0;
			// 
			// PnlDataTrvw
			// 
			this.PnlDataTrvw.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.PnlDataTrvw.Controls.Add(this.TreeView);
			this.PnlDataTrvw.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PnlDataTrvw.Location = new System.Drawing.Point(0, 0);
			this.PnlDataTrvw.Name = "PnlDataTrvw";
			this.PnlDataTrvw.Size = new System.Drawing.Size(176, 346);
			this.PnlDataTrvw.TabIndex = 4;
			// 
			// TreeView
			// 
			this.TreeView.BackColor = System.Drawing.SystemColors.Window;
			this.TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TreeView.Enabled = false;
			this.TreeView.ImageIndex = 1;
			this.TreeView.ImageList = this.IL4Epm;
			this.TreeView.Location = new System.Drawing.Point(0, 0);
			this.TreeView.Name = "TreeView";
			treeNode1.ImageIndex = 1;
			treeNode1.Name = "";
			treeNode1.SelectedImageIndex = 3;
			treeNode1.Text = "Row 1";
			treeNode2.ImageIndex = 1;
			treeNode2.Name = "";
			treeNode2.SelectedImageIndex = 3;
			treeNode2.Text = "Row 2";
			treeNode3.ImageIndex = 1;
			treeNode3.Name = "";
			treeNode3.SelectedImageIndex = 3;
			treeNode3.Text = "Row 3";
			treeNode4.ImageIndex = 1;
			treeNode4.Name = "";
			treeNode4.SelectedImageIndex = 3;
			treeNode4.Text = "Row 4";
			treeNode5.ImageIndex = 1;
			treeNode5.Name = "";
			treeNode5.SelectedImageIndex = 3;
			treeNode5.Text = "Row 5";
			treeNode6.ImageIndex = 1;
			treeNode6.Name = "";
			treeNode6.SelectedImageIndex = 3;
			treeNode6.Text = "Row 6";
			treeNode7.ImageIndex = 0;
			treeNode7.Name = "";
			treeNode7.SelectedImageIndex = 0;
			treeNode7.Text = "Encrypted Picture";
			this.TreeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				 treeNode7});
			this.TreeView.SelectedImageIndex = 1;
			this.TreeView.Size = new System.Drawing.Size(176, 346);
			this.TreeView.TabIndex = 0;
			this.TTp.SetToolTip(this.TreeView, "Make a selection to change its \"Placement\"");
			this.TreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView_AfterSelect);
			// 
			// IL4Epm
			// 
			this.IL4Epm.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL4Epm.ImageStream")));
			this.IL4Epm.TransparentColor = System.Drawing.Color.Transparent;
			this.IL4Epm.Images.SetKeyName(0, "");
			this.IL4Epm.Images.SetKeyName(1, "");
			this.IL4Epm.Images.SetKeyName(2, "");
			this.IL4Epm.Images.SetKeyName(3, "");
			// 
			// PnlDataLocation
			// 
			this.PnlDataLocation.BackColor = System.Drawing.SystemColors.Control;
			this.PnlDataLocation.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PnlDataLocation.Controls.Add(this.label1);
			this.PnlDataLocation.Controls.Add(this.TBxLocation);
			this.PnlDataLocation.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PnlDataLocation.Location = new System.Drawing.Point(0, 346);
			this.PnlDataLocation.Name = "PnlDataLocation";
			this.PnlDataLocation.Padding = new System.Windows.Forms.Padding(4, 8, 4, 8);
			this.PnlDataLocation.Size = new System.Drawing.Size(176, 56);
			this.PnlDataLocation.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(168, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "Placement";
			this.TTp.SetToolTip(this.label1, "A directory name or an http:// address\nwithout file name");
			// 
			// TBxLocation
			// 
			this.TBxLocation.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.TBxLocation.Location = new System.Drawing.Point(4, 28);
			this.TBxLocation.Name = "TBxLocation";
			this.TBxLocation.Size = new System.Drawing.Size(168, 20);
			this.TBxLocation.TabIndex = 4;
			this.TBxLocation.Text = "sample";
			this.TTp.SetToolTip(this.TBxLocation, "Change in placement will be applied to \nthe selected pieces of the picture.\nPre" +
				"ss Enter to confirm change.");
			this.TBxLocation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TBxLocation_KeyPressed);
			// 
			// PnlDataBtns
			// 
			this.PnlDataBtns.BackColor = System.Drawing.SystemColors.Control;
			this.PnlDataBtns.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PnlDataBtns.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PnlDataBtns.Controls.Add(this.BtnCreate);
			this.PnlDataBtns.Controls.Add(this.BtnSave);
			this.PnlDataBtns.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.PnlDataBtns.Location = new System.Drawing.Point(0, 402);
			this.PnlDataBtns.Name = "PnlDataBtns";
			this.PnlDataBtns.Size = new System.Drawing.Size(176, 40);
			this.PnlDataBtns.TabIndex = 1;
			// 
			// BtnCreate
			// 
			this.BtnCreate.Enabled = false;
			this.BtnCreate.Location = new System.Drawing.Point(88, 8);
			this.BtnCreate.Name = "BtnCreate";
			this.BtnCreate.Size = new System.Drawing.Size(52, 20);
			this.BtnCreate.TabIndex = 2;
			this.BtnCreate.Text = "Reset";
			this.TTp.SetToolTip(this.BtnCreate, "One placement location will be set for all pieces");
			this.BtnCreate.Click += new System.EventHandler(this.BtnCreate_Click);
			// 
			// BtnSave
			// 
			this.BtnSave.Enabled = false;
			this.BtnSave.Location = new System.Drawing.Point(32, 8);
			this.BtnSave.Name = "BtnSave";
			this.BtnSave.Size = new System.Drawing.Size(50, 20);
			this.BtnSave.TabIndex = 0;
			this.BtnSave.Text = "Save";
			this.TTp.SetToolTip(this.BtnSave, "a .ks file for \"import\"\nall pieces of the encrypted picture\na text file with det" +
				"ails including \"Key\" word");
			this.BtnSave.Click += new System.EventHandler(this.BtnSave_Click);
			// 
			// OpenFileDialog
			// 
			this.OpenFileDialog.Filter = "Image Files(*.JPG;*.GIF;*.TIFF;*.PNG;*.ICO;*.WMF;*.BMP|*.JPG;*.GIF;*.TIFF;*.PNG;*.I" +
				"CO;*.WMF;*.BMP";
			this.OpenFileDialog.Title = "Open a Picture";
			// 
			// SaveFileDialog
			// 
			this.SaveFileDialog.DefaultExt = "ks";
			this.SaveFileDialog.Filter = "(*.ks)|*.ks";
			this.SaveFileDialog.RestoreDirectory = true;
			this.SaveFileDialog.Title = "Save Encrypted Picture";
			// 
			// timer
			// 
			this.timer.Interval = 500;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// PictureEncryption
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(768, 442);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.PnlPicture);
			this.Controls.Add(this.PnlData);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "PictureEncryption";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Picture Encryption";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.PictureEncryption_Load);
			this.PnlPicture.ResumeLayout(false);
			this.PnlPictureBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
			this.PnlPictureBtns.ResumeLayout(false);
			this.PnlPictureBtns.PerformLayout();
			this.PnlData.ResumeLayout(false);
			this.PnlDataTrvw.ResumeLayout(false);
			this.PnlDataLocation.ResumeLayout(false);
			this.PnlDataLocation.PerformLayout();
			this.PnlDataBtns.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Centers PictureBox in its scrolling panel in each dimension where the panel is larger,
		/// otherwise pins it to the top or left so scrolling reaches all of it.
		/// </summary>
		private void PnlPictureBox_Resized(object sender, System.EventArgs e)
			{
			if (this.PnlPictureBox.Height > this.PictureBox.Height)
			   this.PictureBox.Top = (this.PnlPictureBox.Height - this.PictureBox.Height) / 2;
			else
			   this.PictureBox.Top = 0;

			if (this.PnlPictureBox.Width > this.PictureBox.Width)
				this.PictureBox.Left = (this.PnlPictureBox.Width - this.PictureBox.Width) / 2;
			else
				this.PictureBox.Left = 0;
			}

		/// <summary>
		/// Draws the 36 items of encryptedPicPieces row by row in list order. Cells are one
		/// full-size piece (normal plus remainder) apart with an extra 2-pixel gap, so column k
		/// sits at k*xinc + 2*(k+1) and row r at r*yinc + 2*(r+1). CreateGraphics output is not
		/// kept by the control, which is why Paint schedules a repeat through the timer.
		/// </summary>
		private void RedrawPictureInPieces()
			{
			Point ap = new Point();
			Graphics g;
			Image bm;
			int 
			   i;	
			uint 
			   n;
			int 
				x,
				y,
				j,
				xpos,
				xinc,
				yinc;
			uint
				odd_cnt;


			// Six cells plus seven 2-pixel gaps; 20 by 15 cells give a box of 134 by 104.
			this.PictureBox.Height = (odd_height + piece_height) * 6 + 14;
			this.PictureBox.Width = (odd_width + piece_width) * 6 + 14;

			// Drops the displayed image so the unshuffled picture does not show under the pieces.
			this.PictureBox.Image = null;
			this.PictureBox.Refresh();

			g = this.PictureBox.CreateGraphics();
			g.Clear(Color.Transparent);
			this.PictureBox.Refresh();

			i = 0;
			j = 0;
			y = 0;
			yinc = odd_height + piece_height;
			xinc = odd_width + piece_width;

			x = 0;
			odd_cnt = 6;
			do
				{
				y = y + 2;
				ap.Y = y + x;
				xpos = 0;
				n = 6;
				do
					{
					bm = encryptedPicPieces[i] as Image;

					// j adds the 2-pixel gap per column and is reset at each new row.
					j = j + 2;
					ap.X = xpos + j;

					g.DrawImage(bm, ap);

					i++;
					xpos = xinc + xpos;
					} while (--n > 0);

				j = 0;
				x = yinc + x;
				} while ( --odd_cnt > 0);
			g.Dispose();
			}

		/// <summary>
		/// Requires PictureBox.Image to be set; sizes and recenters the box to the image before
		/// deriving the piece sizes.
		/// </summary>
		private void ObtainPictureMeasurements()
			{
			img_height = (short) this.PictureBox.Image.Height;
			img_width = (short) this.PictureBox.Image.Width;

			this.PictureBox.Height = img_height;
			this.PictureBox.Width = img_width;
			this.PnlPictureBox_Resized(null, null);

			piece_height = (short) (img_height / 6);
			piece_width = (short) (img_width / 6);

			odd_height = (short) (img_height % 6);
			odd_width = (short) (img_width % 6);
			}

		/// <summary>
		/// Cuts picture_bitmap into 36 clones in row-major order, so a piece's list index is
		/// row*6+col. The sixth column and sixth row take the remainders so every pixel is covered.
		/// Appends to bmpPicPieces, which the caller must clear first.
		/// </summary>
		private void PreparePieces() 
			{
			int 
				i, 
				j;
			Rectangle 
				rect;

			rect = new Rectangle();
			rect.Height = piece_height;
			rect.Width = piece_width;
			rect.Y = 0;
			rect.X = 0;

			j = 0;
			do
				{
				i = 0;
				do
					{
					if (i == 5)
						rect.Width = odd_width + piece_width;
					else
						rect.Width = piece_width;

					if (j == 5)
						rect.Height = odd_height + piece_height;
					else
						rect.Height = piece_height;

					bmpPicPieces.Add(picture_bitmap.Clone(rect, picture_format));
					// Moves right by the width just used; after the sixth column X goes back to 0
					// and Y moves down by the row height.
					rect.X = rect.X + rect.Width;

					i++;
					} while (i < 6);

				rect.X = 0;
				rect.Y = rect.Y + rect.Height;
				j++;
				} while (j < 6);
			}

		/// <summary>
		/// Loads picture_filename, rejects images under 16 pixels in either dimension so each piece
		/// is at least 2 pixels, then shows the image and builds the pieces. Returns false after a
		/// message on a load error or a small image.
		/// </summary>
		private bool PrepareThePicture()
			{
			bool status;
			Bitmap bmp;

			status = true;	
			try
				{
				this.PictureBox.Image = null;
				// Releases the previously loaded image before replacing it.
				if (this.picture_image != null)
					this.picture_image.Dispose();
				this.picture_image = Image.FromFile(picture_filename);

				if ((this.picture_image.Width >= 16) && (this.picture_image.Height >= 16))
					{
					bmp = new Bitmap(this.picture_image);
					this.picture_bitmap = bmp;
					this.picture_format = bmp.PixelFormat;

					this.PictureBox.Image = null;
					this.PictureBox.Image = this.picture_image;
					this.ObtainPictureMeasurements();

					this.PreparePieces();
					
					bmp.Dispose();
					}
				else
					{
					MessageBox.Show("Size of the picture is not supported", "Small Picture", MessageBoxButtons.OK, MessageBoxIcon.Information);
					status = false;
					}
				}
			catch (System.Exception e)
				{
				MessageBox.Show(e.Message, "Image Load Error", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				status = false;
				}
			return status;
			}

		/// <summary>
		/// Splits picture_filename into picture_ext, keeping the leading dot as in ".jpg", and
		/// picture_name, the text between the last backslash and that dot. Without a dot or a
		/// backslash the earlier values stay, starting as "apicture" and an empty extension.
		/// </summary>
		private void GetPictureComponents()
			{
			int 
				i,
				j;
	
			j = picture_filename.LastIndexOf('.');
			if (j != -1)
				{
				picture_ext = picture_filename.Substring(j);

				i = picture_filename.LastIndexOf('\\');
				if (i != -1)
					{
					i = i + 1;
					if (i < picture_filename.Length)
						picture_name = picture_filename.Substring(i, j - i);
					}
				}

			try
				{
				FileInfo fi = new FileInfo(picture_filename);
				this.picture_filesize = fi.Length;
				}
			catch (System.Exception )
				{
				this.picture_filesize = -1;
				}
			}

		/// <summary>
		/// Removes the piece leaves, keeping the six row nodes.
		/// </summary>
		private void ClearOldPicturePieces()
			{
			foreach (TreeNode tnd in this.TreeView.Nodes[0].Nodes)
				tnd.Nodes.Clear();
			}

		/// <summary>
		/// Clears the old pieces before PrepareThePicture appends 36 new ones. On success the key
		/// goes back to the identity order and only Encrypt and the key box become usable; whatever
		/// the outcome, Reset, Accept, the tree, Create and Save are disabled.
		/// </summary>
		private void BtnOpen_Click(object sender, System.EventArgs e)
			{
			if (this.OpenFileDialog.ShowDialog() == DialogResult.OK)
				{
				this.bmpPicPieces.Clear();
				this.picture_filename = this.OpenFileDialog.FileName;
				if (this.PrepareThePicture())
					{
					this.GetPictureComponents();
					this.code_str = "789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ";

					this.TBxCode.Text = "";
					this.Text = "Picture Encription" + " - " + picture_filename;

					this.ClearOldPicturePieces();

					this.BtnEncrypt.Enabled = true;
					this.TBxCode.Enabled = true;

					this.picture_redraw = false;
					}
				else
					{
					this.BtnEncrypt.Enabled = false;
					this.TBxCode.Enabled = false;
					}
					
				this.BtnReset.Enabled = false;
				this.BtnAccept.Enabled = false;
				this.TreeView.Enabled = false;
				this.BtnCreate.Enabled = false;
				this.BtnSave.Enabled = false;
				}
			}
	
	/// <summary>
	/// Returns a random ordering of the 36 characters '7' to 'Z' using the cryptographic generator.
	/// Bytes outside that range or already taken are discarded and another is drawn. n counts
	/// accepted characters from '7', and the loop ends when it reaches '[', after 36.
	/// </summary>
	private string GetNewOrder()
		{
		int 
			i,
			n;
		string s;
		char c;
		byte[] rnd;
		System.Security.Cryptography.RandomNumberGenerator r;

		r = System.Security.Cryptography.RandomNumberGenerator.Create();
		rnd = new byte[1];
		s = "";

		n = '7';

		while (true)
			{
			r.GetBytes(rnd);
			i = rnd[0];

			if ((i < '7') || (i >= '['))
				continue;

			c = System.Convert.ToChar(i);
			if (s.IndexOf(c) == -1)
				{
				s = s + System.Convert.ToString(System.Convert.ToChar(i));

				if (++n >= '[')
					break;
				}
			}

		r.Dispose();
		return s;
		}

		/// <summary>
		/// Reorders code_str by a fresh random order: output position i takes code_str[s2[i] -
		/// '7']. code_str needs 36 characters so that every index from 0 to 35 exists.
		/// </summary>
		private string Encrypt(string code_str)
			{
			int 
				i,
				j;
			string s1, s2;
			sbyte c;

			s2 = GetNewOrder();

			s1 = "";
			i = 0;

			if (i < code_str.Length)
				do
					{ 
					c = (sbyte) s2[i];
					j = System.Convert.ToInt16(c) - '7';
					s1 = s1 + System.Convert.ToString(code_str[j]);
					i++;
					} while (i < code_str.Length);
			return s1;
			}

		/// <summary>
		/// Fills encryptedPicPieces with the piece objects of bmpPicPieces in key order, position i
		/// taking piece key_str[i] - '7'. A key starting "87" puts piece 1 first and piece 0
		/// second. Every key character must lie between '7' and 'Z'.
		/// </summary>
		private void ReArrangePicturePieces(string key_str)
			{
			int 
				i, 
				j;
			Object obj;

			this.encryptedPicPieces.Clear();

			i = 0;
			if (i < key_str.Length)
				do
					{
					j = System.Convert.ToInt16(key_str[i]) - '7';	
					obj = this.bmpPicPieces[j];
					this.encryptedPicPieces.Add(obj);
					i++;
					} while (i < key_str.Length);
			}

		/// <summary>
		/// Generates a random key, shows it, rearranges and redraws the pieces, then enables Reset
		/// and Accept.
		/// </summary>
		private void BtnEncrypt_Click(object sender, System.EventArgs e)
			{
			string s;

			s = GetNewOrder();

			this.TBxCode.Text = s;
			this.code_str = s;

			// set the arrangement/sequence of the pieces is rearranged
			this.ReArrangePicturePieces(this.code_str);

			// False during the direct redraw so its Refresh does not start the timer; set true
			// afterwards so later repaints bring the pieces back.
			this.picture_redraw = false;
			// redraw the pieces
			this.RedrawPictureInPieces();

			this.picture_redraw = true;
			this.BtnReset.Enabled = true;
			this.BtnAccept.Enabled = true;
			}

		/// <summary>
		/// Sets panel backgrounds from ILSkin at skin_indx+4 and skin_indx+2. It runs only from
		/// Load, so SetSkin takes effect only if called before the form loads.
		/// </summary>
		private void ImplementSkin()
			{
			if (this.ILSkin == null)		// the parameterless constructor gives no skin
				return;
			this.PnlPictureBox.BackgroundImage = this.ILSkin.Images[this.skin_indx + 4];
			this.PnlPictureBtns.BackgroundImage = this.ILSkin.Images[this.skin_indx + 4]; 
			this.PnlDataLocation.BackgroundImage = this.ILSkin.Images[this.skin_indx + 2];
			this.PnlDataBtns.BackgroundImage = this.ILSkin.Images[this.skin_indx + 2];
			}

		/// <summary>
		/// Creates the lists and defaults that the handlers rely on.
		/// </summary>
		private void PictureEncryption_Load(object sender, System.EventArgs e)
			{
			this.bmpPicPieces = new System.Collections.ArrayList();
			this.encryptedPicPieces = new System.Collections.ArrayList();

			this.code_str = "";
			this.picture_name = "apicture";
			this.picture_ext = "";
			this.name_prefix = new System.Collections.ArrayList();
			this.location = new System.Collections.ArrayList();

			this.picture_redraw = false;

			this.ImplementSkin();
			}

		/// <summary>
		/// Restores the original order by inverting the key: for each original index i it finds the
		/// position j whose key character maps to i and takes encryptedPicPieces[j]. With a key
		/// starting "87", piece 0 is found at position 1. The key then returns to the identity
		/// order and the flow goes back to the Encrypt step.
		/// </summary>
		private void BtnReset_Click(object sender, System.EventArgs e)
			{
			int i, j;
			ArrayList list;

			list = new ArrayList();
			i = 0;
			if (i < this.code_str.Length)
				do
					{
					j = 0;
					if (j < this.code_str.Length)
						do
							{
							if ((System.Convert.ToInt16(this.code_str[j]) - '7') == i)
								{
								Object obj = encryptedPicPieces[j];
								list.Add(obj);
								break;
								}
							j++;
							} while (j < this.code_str.Length);
					i++;
					} while (i < this.code_str.Length);
			this.encryptedPicPieces = list;
			this.picture_redraw = false;
			this.RedrawPictureInPieces();
			this.picture_redraw = true;

			this.TBxCode.Text = "";
			this.code_str = "789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ";

			this.BtnEncrypt.Enabled = true;
			this.BtnAccept.Enabled = false;
			this.TreeView.Enabled = false;
			this.BtnCreate.Enabled = false;
			this.BtnSave.Enabled = false;	
			}

		/// <summary>
		/// Builds the names picture_name_1 to picture_name_36 and gives all of them the placement
		/// text, using "sample" when the box is empty.
		/// </summary>
		private void PreparePictureData()
			{
			int i;
			string s;

			if (this.TBxLocation.Text.Equals(""))
				TBxLocation.Text = "sample";

			this.name_prefix.Clear();
			this.location.Clear();

			i = 1;
			do
				{
				s = this.picture_name + "_" + System.Convert.ToString(i);
				this.name_prefix.Add(s);

				location.Add(this.TBxLocation.Text);

				i++;
				} while (i <= 36);
			}

		/// <summary>
		/// Tags the root and row nodes with empty NodeData so TreeView_AfterSelect finds a Tag on
		/// every node.
		/// </summary>
		private void AssignData2BaseStruct()
			{
			TreeNode tnode;
			NodeData nd;

			tnode = this.TreeView.Nodes[0];
			nd = new NodeData();
			tnode.Tag = nd;

			foreach (TreeNode tnd in tnode.Nodes)
				{
				nd = new NodeData();
				tnd.Tag = nd;
				}
			}

		/// <summary>
		/// Adds six leaves to each row node, reading name_prefix and location by a running index in
		/// row-major order, so leaf k matches encryptedPicPieces[k]. Leaves whose placement is not
		/// a directory are shown in light blue.
		/// </summary>
		private void PopulateTreeView()
			{
			int i;
			string s;
			NodeData nd;
			TreeNode tnode;

			i = 0;
			foreach (TreeNode tnd in this.TreeView.Nodes[0].Nodes)
				{
				tnd.Nodes.Clear();
				uint n = 6;
				do
					{
					nd = new NodeData();
					nd.SetAuthor("");
					nd.SetViewType(VIEWTYPE.VIEW_PICTURE);

					s = this.name_prefix[i] as string;
					nd.SetLocationName(s);
					nd.SetLocationUrl(this.location[i] as string);

					tnode = new TreeNode(s);
					tnode.ImageIndex = 2;
					tnode.SelectedImageIndex = 3;

					tnode.Tag = nd;
					if (IsLocationADirectory(nd.GetLocationUrl()) == false)
						tnode.BackColor = System.Drawing.Color.LightBlue;

					tnd.Nodes.Add(tnode);

					i++;
					} while (--n > 0);
				}
			}

		/// <summary>
		/// Freezes the key and builds the tree data in order: names and placements, then the base
		/// tags, then the leaves. The highlight pens are created here because HighlightSelected
		/// needs them and the tree only becomes selectable now.
		/// </summary>
		private void BtnAccept_Click(object sender, System.EventArgs e)
			{
			this.BtnEncrypt.Enabled = false;
			this.TBxCode.Enabled = false;
			this.BtnReset.Enabled = false;

			this.PreparePictureData();
			this.AssignData2BaseStruct();
			this.PopulateTreeView();

			this.hlt_pen = new System.Drawing.Pen(System.Drawing.Color.Red, 2);
			this.clr_pen = new System.Drawing.Pen(System.Drawing.Color.White, 2);

			this.BtnAccept.Enabled = false;
			this.TreeView.Enabled = true;
			this.BtnCreate.Enabled = true;
			this.BtnSave.Enabled = true;
			}

		/// <summary>
		/// Returns null when the dialog is cancelled.
		/// </summary>
		private string GetSaveFileName()
			{
			string s = null;
			this.SaveFileDialog.FileName = this.picture_name;
			if (this.SaveFileDialog.ShowDialog() == DialogResult.OK)
				s = SaveFileDialog.FileName; 

			return s;
			}

		/// <summary>
		/// Returns null after a message if the file cannot be created.
		/// </summary>
		private BinaryWriter OpenFileWriter(string fname)
			{
			BinaryWriter bw = null;
			try
				{
				bw = new BinaryWriter(File.Create(fname, 1024));
				}
			catch (System.Exception )
				{
				MessageBox.Show("failure to create file", fname, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			return bw;
			}

		private void WriteHeader(BinaryWriter bw)
			{
			NodeData header = new NodeData();

			// Record count for the root, the base record and the 36 piece records that follow.
			header.SetCount(38);		// root, base and 36 pieces of an encrypted picture
			header.SetChild(true);
			header.SetTitle("Encrypted Picture");
			header.SetCategories("Encrypted Picture");
			header.SetAuthor("");

			header.WriteHeader(bw);
			}

		private void WriteRoot(BinaryWriter bw)
			{
			NodeData nd = new NodeData();

			nd.SetChild(true);			// the basic structure is child of the root
			nd.SetAuthor("");
			nd.SetViewType(VIEWTYPE.VIEW_PICTURE);
			nd.SetLocationName("Encrypted Picture");

			nd.WriteData(bw);
			}

		private void WriteBase(BinaryWriter bw)
			{
			NodeData nd = new NodeData();

			nd.SetChild(true);
			nd.SetAuthor("");
			nd.SetViewType(VIEWTYPE.VIEW_PICTURE);
			nd.SetLocationName(this.picture_name);
			nd.SetHeight(img_height);
			nd.SetWidth(img_width);

			nd.WriteData(bw);
			}
	
		/// <summary>
		/// Turns a leaf's placement into a full path by appending "/", the piece name and the
		/// extension, so "sample" and "photo_3" with ".jpg" give "sample/photo_3.jpg". Writes it
		/// back into the NodeData and its notes.
		/// </summary>
		private void SetQualifiedName(NodeData nd)
			{
			string 
				s, u, q,
			    loc_str;

			loc_str = nd.GetLocationUrl();
			q = nd.GetLocationName();

			u = @"/";

			s = loc_str + u + q + this.picture_ext;
			nd.SetLocationUrl(s);
			nd.SetNotes(s);
			}

		/// <summary>
		/// Writes the 36 leaf records in tree order, marking every record except the last, index
		/// 35, as having a following sibling.
		/// </summary>
		private void WriteNodes(BinaryWriter bw)
			{
			int i;
			NodeData nd;

			i = 0;
			foreach (TreeNode tnd in this.TreeView.Nodes[0].Nodes)
				{
				foreach (TreeNode td in tnd.Nodes)
					{
					nd = (NodeData) td.Tag;
					this.SetQualifiedName(nd);

					if (i != 35)
						nd.SetSibling(true);

					nd.WriteData(bw);
					i++;
					}
				}
			}

		/// <summary>
		/// WritePictureData must come before WriteNodes. It reads the plain placement and name to
		/// store the piece files and records each piece's size for WriteNodes, which then qualifies
		/// the placements. On error the message shows, finally closes the writer, and Save stays
		/// enabled. On success the report is written and the leaves are removed.
		/// </summary>
		private void BtnSave_Click(object sender, System.EventArgs e)
			{
			BinaryWriter fw;
			string s;
			
			s = this.GetSaveFileName();
			if (s != null)
				{
				fw = this.OpenFileWriter(s);
				if (fw != null)
					{
					try
						{
						this.WriteHeader(fw);
						this.WriteRoot(fw);
						this.WriteBase(fw);

						this.WritePictureData();

						this.WriteNodes(fw);
						}
					catch (System.Exception ex)
						{
						MessageBox.Show(ex.Message, "Picture Encryption", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
						}
					finally
						{
						fw.Close();
						}

					this.BtnSave.Enabled = false;
					this.BtnCreate.Enabled = false;

					this.GenerateReport();
					this.ClearOldPicturePieces();
					}
				}
			}

		/// <summary>
		/// Writes a report named after the picture into the current directory, with date, source
		/// file, size, key word and each piece's placement. Any failure ends in a message.
		/// </summary>
		private void GenerateReport()
			{
			try
				{
				StreamWriter 
					writer = File.CreateText(this.picture_name + ".txt");

				this.WriteCompanyInfo(writer);
				string 
					buffer;
		
				System.DateTime dt = System.DateTime.Now;

				buffer = "Date\t\t:\t" + dt.ToString();
				writer.WriteLine(buffer);

				buffer = "File Name \t:\t" + this.picture_filename;
				writer.WriteLine(buffer);

				buffer = "File Size \t:\t" + System.Convert.ToString(picture_filesize) + " Bytes";
				writer.WriteLine(buffer);

				writer.WriteLine("");
				
				writer.WriteLine("");
				buffer = "Key Word \t:\t" + this.code_str;
				writer.WriteLine(buffer);

				writer.WriteLine("");

				this.WritePiecesInfo(writer);
				writer.Close();
				}
			catch (System.Exception )
				{
				MessageBox.Show("Failure in writing detailed information on text file", "Write Failure", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

		private void WriteCompanyInfo(StreamWriter writer)
			{
			writer.WriteLine("\t\t     DalvaVel");
			writer.WriteLine("\t\tEncrypted Picture Messaging");
			writer.WriteLine("\t\t            by");
			writer.WriteLine("\t\t     TaldeZo Limited");
			writer.WriteLine("--------------------------------------------------------------");

			writer.WriteLine("\t\tsupport@picture-messaging.example");
			writer.WriteLine("--------------------------------------------------------------");
			writer.WriteLine("");

			writer.WriteLine("");
			}

		/// <summary>
		/// Lists each leaf's name and placement; after Save these are the paths set by
		/// SetQualifiedName.
		/// </summary>
		private void WritePiecesInfo(StreamWriter writer)
			{
			string 
				s;
			NodeData 
				nd;

			writer.WriteLine("--------------------------------------------------------------");
			writer.WriteLine("Picture Piece\t\tFile Placement");
			writer.WriteLine("--------------------------------------------------------------");

			foreach (TreeNode tnd in this.TreeView.Nodes[0].Nodes)
				{
				foreach (TreeNode td in tnd.Nodes)
					{
					nd = (NodeData) td.Tag;

					s = nd.GetLocationName() + "\t\t" + nd.GetLocationUrl();
					writer.WriteLine(s);
					}
				}
			}

		/// <summary>
		/// Saves each encrypted piece under its leaf's name and placement, walking leaves in
		/// row-major order so leaf i gets encryptedPicPieces[i]. The confirmation appears only when
		/// all 36 were handled; a failing save throws to BtnSave_Click.
		/// </summary>
		private void WritePictureData()
			{
			int i;
			Image img;
			string 
				pic_name, loc_str;
			NodeData nd;

			i = 0;
			foreach (TreeNode tnd in this.TreeView.Nodes[0].Nodes)
				{
				foreach (TreeNode td in tnd.Nodes)
					{
					nd = (NodeData) td.Tag;
					pic_name = nd.GetLocationName();
					loc_str = nd.GetLocationUrl();

					img = this.encryptedPicPieces[i] as Image;
					nd.SetHeight((short) img.Height);
					nd.SetWidth((short) img.Width);

					PlaceThisPiece(img, pic_name, loc_str);
					i++;
					}
				}

			if (i == 36)
				{
				MessageBox.Show("36 pieces of the picture saved.\n", "Picture Encryption", 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}

		/// <summary>
		/// A placement counts as a local directory unless it contains "http", "HTTP", "www" or
		/// "WWW"; mixed case such as "Http" still counts as a directory.
		/// </summary>
		private bool IsLocationADirectory(string loc_str)
			{
			bool b = false;

			if ((loc_str.IndexOf("http") == -1) && (loc_str.IndexOf("HTTP") == -1) && 
				(loc_str.IndexOf("www") == -1) && (loc_str.IndexOf("WWW") == -1))
				b = true;

			return b;
			}

		/// <summary>
		/// Chooses the save format from the source extension; others such as ".jpeg" or ".tif" fall
		/// back to the piece's RawFormat.
		/// </summary>
		private ImageFormat GetImageFormat(Image img)
		{
			ImageFormat img_fmt;
			string s = picture_ext.ToLower();
			if (s.Equals(".bmp"))
			{
				img_fmt = ImageFormat.Bmp;
			}
			else if (s.Equals(".gif"))
			{
				img_fmt = ImageFormat.Gif;
			}
			else if (s.Equals(".png"))
			{
				img_fmt = ImageFormat.Png;
			}
			else if (s.Equals(".jpg"))
			{
				img_fmt = ImageFormat.Jpeg;
			}
			else if (s.Equals(".ico"))
			{
				img_fmt = ImageFormat.Icon;
			}
			else if (s.Equals(".tiff"))
			{
				img_fmt = ImageFormat.Tiff;
			}
			else if (s.Equals(".wmf"))
			{
				img_fmt = ImageFormat.Wmf;
			}
			else
			{
				img_fmt = img.RawFormat;
			}

			return img_fmt;
		}

		/// <summary>
		/// Saves a piece under the current directory, in a folder named after the placement or, for
		/// web placements, in "OnInternet", creating the folder if needed. Path.Combine returns
		/// location_str itself when it is an absolute path.
		/// </summary>
		private void PlaceThisPiece(Image img, string name, string location_str)
			{
			string 
				s, u;

			s = System.IO.Directory.GetCurrentDirectory();

			if (this.IsLocationADirectory(location_str) == false)
				location_str = "OnInternet";

			u = System.IO.Path.Combine(s, location_str);
			if (System.IO.Directory.Exists(u) == false)
				System.IO.Directory.CreateDirectory(u);

			name = u + @"/" + name + this.picture_ext;

			img.Save(name,GetImageFormat(img));
			}

		/// <summary>
		/// Applies the placement text to all 36 leaves through the root, using "dir_name" when the
		/// box is empty.
		/// </summary>
		private void BtnCreate_Click(object sender, System.EventArgs e)
			{
			if (this.TBxLocation.Text.Equals(""))
				this.TBxLocation.Text = "dir_name";

			this.ModifyNodeData(this.TreeView.Nodes[0], this.TBxLocation.Text);
			}

		private void BtnCancel_Click(object sender, System.EventArgs e)
			{
			Close();
			}

		/// <summary>
		/// Computes hlt_rect with the same cell pitch as RedrawPictureInPieces, starting 1 pixel
		/// before the drawn piece. The root frames the whole box, a row node a full-width band, and
		/// a leaf its cell at column i of row y. If the node is not found, hlt_rect keeps its old
		/// value.
		/// </summary>
		private void SetRectangle(TreeNode tnd) 
			{
			int i, y;
			TreeNode 
				tn_piece;

			TreeNode 
				tn_master = this.TreeView.Nodes[0];

			if (tn_master == tnd)
				{
				this.hlt_rect.X = 1;
				this.hlt_rect.Y = 1; 
				this.hlt_rect.Height = this.PictureBox.Height - 2;
				this.hlt_rect.Width = this.PictureBox.Width - 2;
				return;
				}

			y = 0;
			foreach (TreeNode tn in tn_master.Nodes)
				{
				tn_piece = tn;
				if (tn_piece == tnd) // one of the children of the tree structure is selected
					{
					this.hlt_rect.X = 1;
					this.hlt_rect.Y = (this.piece_height + this.odd_height + 2) * y + 1;
					this.hlt_rect.Height = this.piece_height + this.odd_height + 2;
					this.hlt_rect.Width = this.PictureBox.Width - 2;
					return;
					}

				i = 0;
				foreach (TreeNode td in tn_piece.Nodes)
					{
					if (td == tnd)
						break;
					i++;
					}
				if (i < tn_piece.Nodes.Count)
					{
					this.hlt_rect.X = (this.piece_width + this.odd_width + 2) * i + 1;
					this.hlt_rect.Y = (this.piece_height + this.odd_height + 2) * y + 1;
					this.hlt_rect.Height = this.piece_height + this.odd_height + 2;
					this.hlt_rect.Width = this.piece_width + this.odd_width + 2;

					break;
					}

				y++;
				}
			}

		/// <summary>
		/// Erases the previous rectangle by drawing it in white, then draws the new one in red.
		/// </summary>
		private void HighlightSelected(TreeNode tnd) 
			{
			Graphics 
				graph = this.PictureBox.CreateGraphics();

			graph.DrawRectangle(this.clr_pen, this.hlt_rect);

			this.SetRectangle(tnd);
			graph.DrawRectangle(this.hlt_pen, this.hlt_rect);
			graph.Dispose();
			}

		/// <summary>
		/// Shows the selected node's placement and highlights its area; the Tag must be a NodeData,
		/// which Accept gives every node.
		/// </summary>
		private void TreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
			{
			TreeNode
				tnd = e.Node;
			if (tnd != null)
				{
				NodeData
					nd = tnd.Tag as NodeData;
				this.TBxLocation.Text = nd.GetLocationUrl();
				this.HighlightSelected(tnd);
				}
			}

		/// <summary>
		/// Restarting on each paint means the pieces are redrawn once, 500 ms after the last paint
		/// in a burst.
		/// </summary>
		private void PictureBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
			{
			if (this.picture_redraw == true)
				{
				this.timer.Stop();
				this.timer.Start();
				}
			}

		private void timer_Tick(object sender, System.EventArgs e)
			{
			// The redraw's Refresh raises Paint, which restarts the timer; stopping afterwards
			// cancels that restart and prevents a repeating loop.
			this.RedrawPictureInPieces();
			this.timer.Stop();
			}

		/// <summary>
		/// Recursively sets the placement only on leaves, nodes without children, and colors web
		/// placements light blue. A row changes its six leaves and the root all 36.
		/// </summary>
		private void ModifyNodeData(TreeNode tnd, string location)
			{
			TreeNode 
				tchild;

			if (tnd.FirstNode == null)
				{
				(tnd.Tag as NodeData).SetLocationUrl(location);

				if (this.IsLocationADirectory(location))
					tnd.BackColor = SystemColors.Window;
				else
					tnd.BackColor = Color.LightBlue;
				}

			foreach (TreeNode tn in tnd.Nodes)
				{
				tchild = tn;
				this.ModifyNodeData(tchild, location);
				}
			}

		/// <summary>
		/// Enter applies the typed placement to the selected node's subtree; empty text is ignored.
		/// </summary>
		private void TBxLocation_KeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs e)
			{
			TreeNode 
				selectedNode;

			if (e.KeyChar == '\r')
				{
				selectedNode = this.TreeView.SelectedNode;
				if ((selectedNode != null) && (this.TBxLocation.Text.Equals("") == false))
					this.ModifyNodeData(selectedNode, this.TBxLocation.Text);
				}
			}

		/// <summary>
		/// A valid key has exactly 36 characters, each from '7' to 'Z' with no repeats, so it is a
		/// reordering of the identity key.
		/// </summary>
		private bool IsKeywordValid(string a_key_str)
			{
			char
				ch;
			bool 
				b;
			string
				s = "";

			b = true;
			if (a_key_str.Length != 36)
				b = false;
			else
				{
				foreach (char c in a_key_str)
					{
					if ((c < '7') || (c > 'Z'))
						{ b = false;
						break;
						}

					if (s.IndexOf(c) != -1)
						{ b = false;
						break;
						}

					ch = c;
					s = s + ch.ToString();
					}
				}

			return b;
			}

		private void TBxCode_KeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs e)
			{
			// Enter with a full key applies it as Encrypt does; an invalid key is replaced by the
			// current code_str.
			if ((e.KeyChar == '\r') && (this.TBxCode.Text.Length == 36))
				{
				if (this.IsKeywordValid(this.TBxCode.Text))
					{
					string s = this.TBxCode.Text;
					this.ReArrangePicturePieces(s);

					this.code_str = s;

					// redraw the pieces
					this.picture_redraw = false;
					this.RedrawPictureInPieces();	

					this.picture_redraw = true;
					this.BtnReset.Enabled = true;
					this.BtnAccept.Enabled = true;
					}
				else
					{
					MessageBox.Show("Key word is not valid", "Wrong Entry", MessageBoxButtons.OK, MessageBoxIcon.Error);
					this.TBxCode.Text = code_str;
					}
				}
			}

		/// <summary>
		/// Stores the skin offset, read only when the form loads.
		/// </summary>
		public void SetSkin(short indx)
			{
			this.skin_indx = indx;
			}
		}
	}
