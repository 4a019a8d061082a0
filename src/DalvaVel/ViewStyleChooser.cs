/*
 * Runs a properties dialog that edits one NodeData: its layout (orientation, items per line,
 * width, height), its title, notes and home flag, and whether a control panel is shown.
 * InitializeData must be called before the form loads, because Load and the redraw code read
 * header_data and the ten preview boxes it builds. The stored width and height are divided by
 * screen-to-preview ratios to size those boxes, and UpdateDisplayLookAndFeel re-places them in
 * PBrowserBase whenever orientation, count or size changes. OK first runs CheckLayoutChange, then
 * writes the controls back into the node; Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaVel
{
	public class ViewStyleChooser : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList IL4DockStyle;
		private System.Windows.Forms.TabControl tabControlTNProperties;
		private System.Windows.Forms.TabPage tabPageTextual;
		private System.Windows.Forms.TabPage tabPageVisual;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton RBHorizontal;
		private System.Windows.Forms.RadioButton RBVerticle;
		private System.Windows.Forms.Label labelWidth;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.ComboBox CBColumns;
		private System.Windows.Forms.Label labelColumnsRows;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel PBrowserBase;
		private System.Windows.Forms.GroupBox GBSize;
		private System.Windows.Forms.GroupBox GBOrientation;
		private System.Windows.Forms.ToolTip toolTipTnProperties;
		private System.Windows.Forms.TextBox TBTitle;
		private System.Windows.Forms.CheckBox CBHome;
		private System.Windows.Forms.TextBox TBUrl;
		private System.Windows.Forms.RichTextBox RTBNotes;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelUrl;
		private System.Windows.Forms.Label labelComments;
		private System.Windows.Forms.Panel panelViewStyle;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Panel panelDetails;
		/// <summary>
		/// Node being edited; it is only written to in OK_Click.
		/// </summary>
		private NodeData header_data;
		/// <summary>
		/// Holds the ten PictureBoxes built by InitializeData; UpdateDisplayLookAndFeel reads
		/// indexes 0 to 9 directly.
		/// </summary>
		private ArrayList boxes;
		/// <summary>
		/// Preview box size in preview pixels: the real size divided by h_ratio, or by v_ratio for
		/// height.
		/// </summary>
		private Int16 width;
		private Int16 height;
		/// <summary>
		/// Integer quotient of screen size by preview panel size, so fractions are dropped: a
		/// 1920x1080 screen over a 320x240 panel gives 6 and 4.
		/// </summary>
		private Int16 h_ratio;
		private Int16 v_ratio;
		/// <summary>
		/// Items per line, counting columns when horizontal and rows when vertical; kept equal to
		/// CBColumns.SelectedIndex plus one.
		/// </summary>
		private VIEWCOLUMNS columnsORrows;
		private System.Windows.Forms.Button BReset;
		private VIEWORIENTATION vw_orient;
		private string ttl_str;
		private string url_str;
		private string notes_str;
		private System.Windows.Forms.TabPage tabPageCharacter;
		private System.Windows.Forms.Panel panelCharacter;
		private System.Windows.Forms.CheckBox CBCntrlPnl;
		private System.Windows.Forms.Panel PnlCntrlBar;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.NumericUpDown UpDownWidth;
		private System.Windows.Forms.NumericUpDown UpDownHeight;
		private System.Windows.Forms.Label labelHeight;
		private System.Windows.Forms.PictureBox pictureBox3;
		private bool is_home;
		/// <summary>
		/// Starts true in InitializeData and is recomputed only by CheckLayoutChange.
		/// </summary>
		private bool layout_unchanged;
		/// <summary>
		/// Stays null when the parameterless constructor is used, which makes ImplementSkin do
		/// nothing.
		/// </summary>
		private ImageList ILSkin;
		/// <summary>
		/// Base index into ILSkin; ImplementSkin also reads offsets 1, 3 and 4, so the list needs
		/// at least skin_indx + 5 images.
		/// </summary>
		private Int16 skin_indx;

		public ViewStyleChooser(System.Windows.Forms.ImageList img_lst)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//skin
			skin_indx = 0;
			ILSkin = img_lst;
		}



		public ViewStyleChooser()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//skin
			skin_indx = 0;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewStyleChooser));
			this.panelViewStyle = new System.Windows.Forms.Panel();
			this.GBOrientation = new System.Windows.Forms.GroupBox();
			this.RBVerticle = new System.Windows.Forms.RadioButton();
			this.RBHorizontal = new System.Windows.Forms.RadioButton();
			this.labelColumnsRows = new System.Windows.Forms.Label();
			this.CBColumns = new System.Windows.Forms.ComboBox();
			this.GBSize = new System.Windows.Forms.GroupBox();
			this.labelHeight = new System.Windows.Forms.Label();
			this.labelWidth = new System.Windows.Forms.Label();
			this.UpDownHeight = new System.Windows.Forms.NumericUpDown();
			this.UpDownWidth = new System.Windows.Forms.NumericUpDown();
			this.PBrowserBase = new System.Windows.Forms.Panel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.BReset = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.IL4DockStyle = new System.Windows.Forms.ImageList(this.components);
			this.tabControlTNProperties = new System.Windows.Forms.TabControl();
			this.tabPageTextual = new System.Windows.Forms.TabPage();
			this.panelDetails = new System.Windows.Forms.Panel();
			this.CBHome = new System.Windows.Forms.CheckBox();
			this.labelComments = new System.Windows.Forms.Label();
			this.labelUrl = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.RTBNotes = new System.Windows.Forms.RichTextBox();
			this.TBUrl = new System.Windows.Forms.TextBox();
			this.TBTitle = new System.Windows.Forms.TextBox();
			this.tabPageVisual = new System.Windows.Forms.TabPage();
			this.tabPageCharacter = new System.Windows.Forms.TabPage();
			this.panelCharacter = new System.Windows.Forms.Panel();
			this.CBCntrlPnl = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.PnlCntrlBar = new System.Windows.Forms.Panel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.toolTipTnProperties = new System.Windows.Forms.ToolTip(this.components);
			this.panelViewStyle.SuspendLayout();
			this.GBOrientation.SuspendLayout();
			this.GBSize.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.UpDownHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.UpDownWidth)).BeginInit();
			this.panelButtons.SuspendLayout();
			this.tabControlTNProperties.SuspendLayout();
			this.tabPageTextual.SuspendLayout();
			this.panelDetails.SuspendLayout();
			this.tabPageVisual.SuspendLayout();
			this.tabPageCharacter.SuspendLayout();
			this.panelCharacter.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.PnlCntrlBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.SuspendLayout();
			// 
			// panelViewStyle
			// 
			this.panelViewStyle.BackColor = System.Drawing.Color.Transparent;
			this.panelViewStyle.Controls.Add(this.GBOrientation);
			this.panelViewStyle.Controls.Add(this.labelColumnsRows);
			this.panelViewStyle.Controls.Add(this.CBColumns);
			this.panelViewStyle.Controls.Add(this.GBSize);
			this.panelViewStyle.Controls.Add(this.PBrowserBase);
			this.panelViewStyle.Location = new System.Drawing.Point(0, 0);
			this.panelViewStyle.Name = "panelViewStyle";
			this.panelViewStyle.Size = new System.Drawing.Size(468, 262);
			this.panelViewStyle.TabIndex = 10;
			this.panelViewStyle.TabStop = true;
			// 
			// GBOrientation
			// 
			this.GBOrientation.BackColor = System.Drawing.Color.Transparent;
			this.GBOrientation.Controls.Add(this.RBVerticle);
			this.GBOrientation.Controls.Add(this.RBHorizontal);
			this.GBOrientation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.GBOrientation.Location = new System.Drawing.Point(8, 8);
			this.GBOrientation.Name = "GBOrientation";
			this.GBOrientation.Size = new System.Drawing.Size(120, 74);
			this.GBOrientation.TabIndex = 1;
			this.GBOrientation.TabStop = false;
			this.GBOrientation.Text = "Orientation";
			// 
			// RBVerticle
			// 
			this.RBVerticle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.RBVerticle.Location = new System.Drawing.Point(8, 40);
			this.RBVerticle.Name = "RBVerticle";
			this.RBVerticle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.RBVerticle.Size = new System.Drawing.Size(96, 32);
			this.RBVerticle.TabIndex = 1;
			this.RBVerticle.Text = "Verticle";
			this.RBVerticle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.RBVerticle.CheckedChanged += new System.EventHandler(this.RBVerticle_CheckedChanged);
			// 
			// RBHorizontal
			// 
			this.RBHorizontal.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.RBHorizontal.Location = new System.Drawing.Point(8, 16);
			this.RBHorizontal.Name = "RBHorizontal";
			this.RBHorizontal.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.RBHorizontal.Size = new System.Drawing.Size(96, 32);
			this.RBHorizontal.TabIndex = 0;
			this.RBHorizontal.Text = "Horizontal";
			this.RBHorizontal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.RBHorizontal.CheckedChanged += new System.EventHandler(this.RBHorizontal_CheckedChanged);
			// 
			// labelColumnsRows
			// 
			this.labelColumnsRows.Location = new System.Drawing.Point(16, 94);
			this.labelColumnsRows.Name = "labelColumnsRows";
			this.labelColumnsRows.Size = new System.Drawing.Size(50, 16);
			this.labelColumnsRows.TabIndex = 2;
			this.labelColumnsRows.Text = "Columns";
			// 
			// CBColumns
			// 
			this.CBColumns.BackColor = System.Drawing.SystemColors.Window;
			this.CBColumns.DisplayMember = "1";
			this.CBColumns.Items.AddRange(new object[] {
														   "1",
														   "2",
														   "3",
														   "4",
														   "5"});
			this.CBColumns.Location = new System.Drawing.Point(72, 90);
			this.CBColumns.Name = "CBColumns";
			this.CBColumns.Size = new System.Drawing.Size(48, 21);
			this.CBColumns.TabIndex = 1;
			this.CBColumns.SelectedIndexChanged += new System.EventHandler(this.CBColumns_SelectedIndexChanged);
			// 
			// GBSize
			// 
			this.GBSize.BackColor = System.Drawing.Color.Transparent;
			this.GBSize.Controls.Add(this.labelHeight);
			this.GBSize.Controls.Add(this.labelWidth);
			this.GBSize.Controls.Add(this.UpDownHeight);
			this.GBSize.Controls.Add(this.UpDownWidth);
			this.GBSize.Location = new System.Drawing.Point(8, 136);
			this.GBSize.Name = "GBSize";
			this.GBSize.Size = new System.Drawing.Size(120, 112);
			this.GBSize.TabIndex = 10;
			this.GBSize.TabStop = false;
			this.GBSize.Text = "Size";
			this.toolTipTnProperties.SetToolTip(this.GBSize, "Adjust the size of browsers");
			// 
			// labelHeight
			// 
			this.labelHeight.Location = new System.Drawing.Point(6, 42);
			this.labelHeight.Name = "labelHeight";
			this.labelHeight.Size = new System.Drawing.Size(40, 16);
			this.labelHeight.TabIndex = 1;
			this.labelHeight.Text = "Height";
			this.labelHeight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelWidth
			// 
			this.labelWidth.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelWidth.Location = new System.Drawing.Point(8, 78);
			this.labelWidth.Name = "labelWidth";
			this.labelWidth.Size = new System.Drawing.Size(40, 16);
			this.labelWidth.TabIndex = 4;
			this.labelWidth.Text = "Width";
			this.labelWidth.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// UpDownHeight
			// 
			this.UpDownHeight.Increment = new System.Decimal(new int[] {
																		   5,
																		   0,
																		   0,
																		   0});
			this.UpDownHeight.Location = new System.Drawing.Point(62, 40);
			this.UpDownHeight.Maximum = new System.Decimal(new int[] {
																		 2000,
																		 0,
																		 0,
																		 0});
			this.UpDownHeight.Minimum = new System.Decimal(new int[] {
																		 10,
																		 0,
																		 0,
																		 0});
			this.UpDownHeight.Name = "UpDownHeight";
			this.UpDownHeight.Size = new System.Drawing.Size(48, 20);
			this.UpDownHeight.TabIndex = 0;
			this.UpDownHeight.Value = new System.Decimal(new int[] {
																	   600,
																	   0,
																	   0,
																	   0});
			this.UpDownHeight.ValueChanged += new System.EventHandler(this.UpDownHeight_ValueChanged);
			// 
			// UpDownWidth
			// 
			this.UpDownWidth.Increment = new System.Decimal(new int[] {
																		  5,
																		  0,
																		  0,
																		  0});
			this.UpDownWidth.Location = new System.Drawing.Point(62, 76);
			this.UpDownWidth.Maximum = new System.Decimal(new int[] {
																		2000,
																		0,
																		0,
																		0});
			this.UpDownWidth.Minimum = new System.Decimal(new int[] {
																		10,
																		0,
																		0,
																		0});
			this.UpDownWidth.Name = "UpDownWidth";
			this.UpDownWidth.Size = new System.Drawing.Size(48, 20);
			this.UpDownWidth.TabIndex = 11;
			this.UpDownWidth.Value = new System.Decimal(new int[] {
																	  670,
																	  0,
																	  0,
																	  0});
			this.UpDownWidth.ValueChanged += new System.EventHandler(this.UpDownWidth_ValueChanged);
			// 
			// PBrowserBase
			// 
			this.PBrowserBase.AutoScroll = true;
			this.PBrowserBase.BackColor = System.Drawing.SystemColors.ControlLight;
			this.PBrowserBase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PBrowserBase.Location = new System.Drawing.Point(136, 10);
			this.PBrowserBase.Name = "PBrowserBase";
			this.PBrowserBase.Size = new System.Drawing.Size(320, 240);
			this.PBrowserBase.TabIndex = 0;
			// 
			// panelButtons
			// 
			this.panelButtons.BackColor = System.Drawing.SystemColors.Control;
			this.panelButtons.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panelButtons.Controls.Add(this.BReset);
			this.panelButtons.Controls.Add(this.Cancel);
			this.panelButtons.Controls.Add(this.OK);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelButtons.Location = new System.Drawing.Point(0, 288);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(476, 40);
			this.panelButtons.TabIndex = 1;
			// 
			// BReset
			// 
			this.BReset.BackColor = System.Drawing.SystemColors.Control;
			this.BReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.BReset.Location = new System.Drawing.Point(32, 9);
			this.BReset.Name = "BReset";
			this.BReset.Size = new System.Drawing.Size(80, 22);
			this.BReset.TabIndex = 2;
			this.BReset.Text = "PreSet";
			this.toolTipTnProperties.SetToolTip(this.BReset, "Restore to what it was");
			this.BReset.UseVisualStyleBackColor = false;
			this.BReset.Click += new System.EventHandler(this.BReset_Click);
			// 
			// Cancel
			// 
			this.Cancel.BackColor = System.Drawing.SystemColors.Control;
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Cancel.Location = new System.Drawing.Point(320, 9);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(80, 22);
			this.Cancel.TabIndex = 1;
			this.Cancel.Text = "Cancel";
			this.toolTipTnProperties.SetToolTip(this.Cancel, "Ignore changes");
			this.Cancel.UseVisualStyleBackColor = false;
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// OK
			// 
			this.OK.BackColor = System.Drawing.SystemColors.Control;
			this.OK.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.OK.Location = new System.Drawing.Point(208, 9);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(80, 22);
			this.OK.TabIndex = 0;
			this.OK.Text = "OK";
			this.toolTipTnProperties.SetToolTip(this.OK, "Accept changes");
			this.OK.UseVisualStyleBackColor = false;
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// IL4DockStyle
			// 
			this.IL4DockStyle.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL4DockStyle.ImageStream")));
			this.IL4DockStyle.TransparentColor = System.Drawing.Color.Transparent;
			this.IL4DockStyle.Images.SetKeyName(0, "");
			this.IL4DockStyle.Images.SetKeyName(1, "");
			this.IL4DockStyle.Images.SetKeyName(2, "");
			this.IL4DockStyle.Images.SetKeyName(3, "");
			this.IL4DockStyle.Images.SetKeyName(4, "");
			this.IL4DockStyle.Images.SetKeyName(5, "");
			this.IL4DockStyle.Images.SetKeyName(6, "");
			this.IL4DockStyle.Images.SetKeyName(7, "");
			this.IL4DockStyle.Images.SetKeyName(8, "");
			this.IL4DockStyle.Images.SetKeyName(9, "");
			this.IL4DockStyle.Images.SetKeyName(10, "");
			this.IL4DockStyle.Images.SetKeyName(11, "");
			this.IL4DockStyle.Images.SetKeyName(12, "");
			// 
			// tabControlTNProperties
			// 
			this.tabControlTNProperties.Controls.Add(this.tabPageTextual);
			this.tabControlTNProperties.Controls.Add(this.tabPageVisual);
			this.tabControlTNProperties.Controls.Add(this.tabPageCharacter);
			this.tabControlTNProperties.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControlTNProperties.ItemSize = new System.Drawing.Size(96, 18);
			this.tabControlTNProperties.Location = new System.Drawing.Point(0, 0);
			this.tabControlTNProperties.Margin = new System.Windows.Forms.Padding(0);
			this.tabControlTNProperties.Multiline = true;
			this.tabControlTNProperties.Name = "tabControlTNProperties";
			this.tabControlTNProperties.Padding = new System.Drawing.Point(0, 0);
			this.tabControlTNProperties.SelectedIndex = 0;
			this.tabControlTNProperties.ShowToolTips = true;
			this.tabControlTNProperties.Size = new System.Drawing.Size(476, 288);
			this.tabControlTNProperties.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControlTNProperties.TabIndex = 2;
			this.toolTipTnProperties.SetToolTip(this.tabControlTNProperties, "Set textual and visual properties");
			// 
			// tabPageTextual
			// 
			this.tabPageTextual.BackColor = System.Drawing.Color.Transparent;
			this.tabPageTextual.Controls.Add(this.panelDetails);
			this.tabPageTextual.Location = new System.Drawing.Point(4, 22);
			this.tabPageTextual.Name = "tabPageTextual";
			this.tabPageTextual.Size = new System.Drawing.Size(468, 262);
			this.tabPageTextual.TabIndex = 0;
			this.tabPageTextual.Text = "Detail";
			this.tabPageTextual.ToolTipText = "Edit title or comments";
			// 
			// panelDetails
			// 
			this.panelDetails.BackColor = System.Drawing.Color.Transparent;
			this.panelDetails.Controls.Add(this.CBHome);
			this.panelDetails.Controls.Add(this.labelComments);
			this.panelDetails.Controls.Add(this.labelUrl);
			this.panelDetails.Controls.Add(this.labelTitle);
			this.panelDetails.Controls.Add(this.RTBNotes);
			this.panelDetails.Controls.Add(this.TBUrl);
			this.panelDetails.Controls.Add(this.TBTitle);
			this.panelDetails.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelDetails.Location = new System.Drawing.Point(0, 0);
			this.panelDetails.Name = "panelDetails";
			this.panelDetails.Size = new System.Drawing.Size(468, 262);
			this.panelDetails.TabIndex = 0;
			// 
			// CBHome
			// 
			this.CBHome.BackColor = System.Drawing.Color.Transparent;
			this.CBHome.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.CBHome.Image = ((System.Drawing.Image)(resources.GetObject("CBHome.Image")));
			this.CBHome.Location = new System.Drawing.Point(376, 49);
			this.CBHome.Name = "CBHome";
			this.CBHome.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.CBHome.Size = new System.Drawing.Size(56, 18);
			this.CBHome.TabIndex = 6;
			this.toolTipTnProperties.SetToolTip(this.CBHome, "Bookmark");
			this.CBHome.UseVisualStyleBackColor = false;
			// 
			// labelComments
			// 
			this.labelComments.Location = new System.Drawing.Point(18, 128);
			this.labelComments.Name = "labelComments";
			this.labelComments.Size = new System.Drawing.Size(60, 16);
			this.labelComments.TabIndex = 5;
			this.labelComments.Text = "Comments";
			// 
			// labelUrl
			// 
			this.labelUrl.Location = new System.Drawing.Point(18, 88);
			this.labelUrl.Name = "labelUrl";
			this.labelUrl.Size = new System.Drawing.Size(48, 16);
			this.labelUrl.TabIndex = 4;
			this.labelUrl.Text = "URL";
			// 
			// labelTitle
			// 
			this.labelTitle.Location = new System.Drawing.Point(18, 48);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(56, 16);
			this.labelTitle.TabIndex = 3;
			this.labelTitle.Text = "Title";
			// 
			// RTBNotes
			// 
			this.RTBNotes.BackColor = System.Drawing.SystemColors.Info;
			this.RTBNotes.Location = new System.Drawing.Point(80, 128);
			this.RTBNotes.MaxLength = 2048;
			this.RTBNotes.Name = "RTBNotes";
			this.RTBNotes.Size = new System.Drawing.Size(352, 88);
			this.RTBNotes.TabIndex = 2;
			this.RTBNotes.Text = "";
			this.toolTipTnProperties.SetToolTip(this.RTBNotes, "Any comments/Notes on the contents, 2048 characters maximum.");
			// 
			// TBUrl
			// 
			this.TBUrl.Enabled = false;
			this.TBUrl.Location = new System.Drawing.Point(80, 88);
			this.TBUrl.Name = "TBUrl";
			this.TBUrl.Size = new System.Drawing.Size(352, 20);
			this.TBUrl.TabIndex = 1;
			// 
			// TBTitle
			// 
			this.TBTitle.Location = new System.Drawing.Point(80, 48);
			this.TBTitle.Name = "TBTitle";
			this.TBTitle.Size = new System.Drawing.Size(232, 20);
			this.TBTitle.TabIndex = 0;
			// 
			// tabPageVisual
			// 
			this.tabPageVisual.BackColor = System.Drawing.Color.Transparent;
			this.tabPageVisual.Controls.Add(this.panelViewStyle);
			this.tabPageVisual.Location = new System.Drawing.Point(4, 22);
			this.tabPageVisual.Name = "tabPageVisual";
			this.tabPageVisual.Size = new System.Drawing.Size(468, 262);
			this.tabPageVisual.TabIndex = 1;
			this.tabPageVisual.Text = "Layout";
			this.tabPageVisual.ToolTipText = "Adjust view size and style";
			// 
			// tabPageCharacter
			// 
			this.tabPageCharacter.BackColor = System.Drawing.Color.Transparent;
			this.tabPageCharacter.Controls.Add(this.panelCharacter);
			this.tabPageCharacter.Location = new System.Drawing.Point(4, 22);
			this.tabPageCharacter.Name = "tabPageCharacter";
			this.tabPageCharacter.Size = new System.Drawing.Size(468, 262);
			this.tabPageCharacter.TabIndex = 2;
			this.tabPageCharacter.Text = "Character";
			// 
			// panelCharacter
			// 
			this.panelCharacter.BackColor = System.Drawing.Color.Transparent;
			this.panelCharacter.Controls.Add(this.CBCntrlPnl);
			this.panelCharacter.Controls.Add(this.panel1);
			this.panelCharacter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCharacter.Location = new System.Drawing.Point(0, 0);
			this.panelCharacter.Margin = new System.Windows.Forms.Padding(0);
			this.panelCharacter.Name = "panelCharacter";
			this.panelCharacter.Size = new System.Drawing.Size(468, 262);
			this.panelCharacter.TabIndex = 0;
			// 
			// CBCntrlPnl
			// 
			this.CBCntrlPnl.Checked = true;
			this.CBCntrlPnl.CheckState = System.Windows.Forms.CheckState.Checked;
			this.CBCntrlPnl.Location = new System.Drawing.Point(10, 38);
			this.CBCntrlPnl.Name = "CBCntrlPnl";
			this.CBCntrlPnl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.CBCntrlPnl.Size = new System.Drawing.Size(92, 24);
			this.CBCntrlPnl.TabIndex = 2;
			this.CBCntrlPnl.Text = "Control Panel";
			this.CBCntrlPnl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTipTnProperties.SetToolTip(this.CBCntrlPnl, "Include control panel on top of browser window");
			this.CBCntrlPnl.CheckedChanged += new System.EventHandler(this.CBCntrlPnl_CheckedChanged);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.pictureBox2);
			this.panel1.Controls.Add(this.PnlCntrlBar);
			this.panel1.Location = new System.Drawing.Point(106, 10);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(346, 242);
			this.panel1.TabIndex = 6;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(0, 40);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(342, 198);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox2.TabIndex = 5;
			this.pictureBox2.TabStop = false;
			// 
			// PnlCntrlBar
			// 
			this.PnlCntrlBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.PnlCntrlBar.Controls.Add(this.pictureBox3);
			this.PnlCntrlBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.PnlCntrlBar.Location = new System.Drawing.Point(0, 0);
			this.PnlCntrlBar.Name = "PnlCntrlBar";
			this.PnlCntrlBar.Padding = new System.Windows.Forms.Padding(2);
			this.PnlCntrlBar.Size = new System.Drawing.Size(342, 40);
			this.PnlCntrlBar.TabIndex = 4;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
			this.pictureBox3.Location = new System.Drawing.Point(2, 2);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(334, 32);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox3.TabIndex = 0;
			this.pictureBox3.TabStop = false;
			// 
			// ViewStyleChooser
			// 
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(476, 328);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.tabControlTNProperties);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(482, 370);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(482, 360);
			this.Name = "ViewStyleChooser";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Properties";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.ViewStyleChooser_Load);
			this.panelViewStyle.ResumeLayout(false);
			this.GBOrientation.ResumeLayout(false);
			this.GBSize.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.UpDownHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.UpDownWidth)).EndInit();
			this.panelButtons.ResumeLayout(false);
			this.tabControlTNProperties.ResumeLayout(false);
			this.tabPageTextual.ResumeLayout(false);
			this.panelDetails.ResumeLayout(false);
			this.panelDetails.PerformLayout();
			this.tabPageVisual.ResumeLayout(false);
			this.tabPageCharacter.ResumeLayout(false);
			this.panelCharacter.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.PnlCntrlBar.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Must run before Show or ShowDialog. For example, a node width of 670 with h_ratio 6
		/// gives preview boxes 111 pixels wide.
		/// </summary>
		public void InitializeData(NodeData headerdata)
		{
			layout_unchanged = true;
			header_data = headerdata;
			boxes = new ArrayList();

			// calculating the dispaly ratio of pbrowserbase to pscreen
			System.Drawing.Rectangle screen_bounds = Screen.PrimaryScreen.Bounds;
			h_ratio = (Int16)(screen_bounds.Width / PBrowserBase.Width);
			v_ratio = (Int16)(screen_bounds.Height / PBrowserBase.Height);

			NodeData n;
			Int16 i;
			PictureBox pb;

			//initialize data
			n = header_data;
			columnsORrows = n.GetViewColumns();
			vw_orient = n.GetViewOrientation();
			// These must be set before the loop below, because GetImageBox sizes each new box from
			// width and height.
			height = (Int16)(n.GetHeight() / v_ratio);
			width = (Int16)(n.GetWidth() / h_ratio);

			//generate icons
			for(i=1; i <= 10; i++)
			{
				// Takes images 1 to 10 of IL4DockStyle, so image 0 is never shown here.
				pb = GetImageBox(i);
				boxes.Add(pb);
			}

		}



		private void SetBoxSize(PictureBox pbox, Int16 width, Int16 height)
		{
			System.Drawing.Size size;

			size = new Size(width, height);
			pbox.Size = size;
		}

		/// <summary>
		/// Puts each new box in the pictureBox1 field, so that field ends up holding only the last
		/// box made.
		/// </summary>
		private PictureBox GetImageBox(Int16 index)
		{
			System.Drawing.Size size;

			//initialize the new picture box
			pictureBox1 = new PictureBox();

			//Grab Temp Style Data Into Create Control.
			pictureBox1.BackColor = System.Drawing.Color.Gainsboro;
			pictureBox1.Name = "pictureBox1";
			pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			size = new Size(width, height);
			pictureBox1.Size = size;
			pictureBox1.Image  = IL4DockStyle.Images[index];
			pictureBox1.TabIndex = 0;
			pictureBox1.TabStop = false;

			return pictureBox1;
		}

		/// <summary>
		/// Takes the vertical position first, but Point takes x first, which is why hP and vP are
		/// swapped when building loc.
		/// </summary>
		private void DisplayImageBoxAt(PictureBox pbox, Int16 vP, Int16 hP)
		{
			System.Drawing.Point loc;

			loc = new Point(hP, vP);
			pbox.Location = loc;
			PBrowserBase.Controls.Add(pbox);

		}

		/// <summary>
		/// Places the ten boxes with a 5-pixel gap and wraps after columnsORrows items. For
		/// example, horizontal with 3 columns and width 111 puts boxes at x = 5, 121, 237, then
		/// wraps to x = 5 and y = 5 + height + 5.
		/// </summary>
		private void UpdateDisplayLookAndFeel()
		{
			Int32 locV;
			Int32 locH;
			Int16 countOfInColumn = 0;
			Int16 countOfInInRow = 0;
			Int16 a_row;

			//set userdisplay it's original scroll position
			PBrowserBase.AutoScrollPosition = new Point(0, 0);

			// Scrolling back to the origin above makes these coordinates count from the panel's
			// unscrolled top-left.
			locH = 5;
			locV = 5;


			for(a_row = 0; a_row <= 9; a_row++)
			{
				//DisplayImageboxAt takes left_top coordinate.
				DisplayImageBoxAt((PictureBox)boxes[a_row], (Int16)locV, (Int16)locH);
			

				switch(vw_orient)
				{
					case VIEWORIENTATION.HORIZONTAL:
						countOfInColumn ++;
						locH = width + locH + 5;
						// The enum value itself is the item count, so a line is complete when the
						// counter reaches it.
						if(countOfInColumn == (int)columnsORrows)
						{
							locV = height + locV + 5;
							locH = 5;
							countOfInColumn = 0;
						}
						break;

					// Mirrors the horizontal case: it moves down and starts a new column after
					// columnsORrows boxes.
					case VIEWORIENTATION.VERTICLE:
						countOfInInRow ++;
						locV = height + locV + 5;
						if(countOfInInRow == (int)columnsORrows)
						{
							locH = width + locH + 5;
							locV = 5;
							countOfInInRow = 0;
						}
						break;
				}//switch()
			}//for(a_row)
		}//updatedisplaylookandfeel


		// Skin
		private void ImplementSkin()
		{
			if(ILSkin == null)		// the parameterless constructor gives no skin
				return;
			// Offsets 1, 3 and 4 from the base index pick the images for the preview panel, the
			// button panel and the tab control.
			this.BackgroundImage = ILSkin.Images[skin_indx];
			this.PBrowserBase.BackgroundImage = ILSkin.Images[skin_indx + 1];
			this.tabControlTNProperties.BackgroundImageLayout = ImageLayout.Stretch;
			this.tabControlTNProperties.BackgroundImage = ILSkin.Images[skin_indx + 4];
			this.panelButtons.BackgroundImage = ILSkin.Images[skin_indx + 3];
		}

		private void ViewStyleChooser_Load(object sender, System.EventArgs e)
		{
			//implement skin
			this.ImplementSkin();

			//return if collection is protected
			if(header_data.IsCollectionProtected())
			{
				this.Close();
			}

			//set button and labels in stlye layout panel
			if(vw_orient == VIEWORIENTATION.HORIZONTAL)
			{
				// Setting Checked raises RBHorizontal_CheckedChanged, which also sets vw_orient
				// and redraws.
				RBHorizontal.Checked = true;
				labelColumnsRows.Text = "Columns";
			}

			if(vw_orient == VIEWORIENTATION.VERTICLE)
			{
				RBVerticle.Checked = true;
				labelColumnsRows.Text = "Rows";
			}

			//set upDownArrows' value
			UpDownWidth.Value = header_data.GetWidth();
			// Each Value assignment raises ValueChanged and so calls BoxSizeModified. A stored
			// size outside the designer range of 10 to 2000 makes the assignment throw.
			UpDownHeight.Value = header_data.GetHeight();
			// Stored counts are 1-based and combo indexes 0-based, so 3 selects index 2. The
			// change event then sets columnsORrows again.
			CBColumns.SelectedIndex = (Int16)(header_data.GetViewColumns() - 1);

			//set textual characters' characteristics
			CBHome.Checked = header_data.IsHome();
			TBTitle.Text = header_data.GetLocationName();
			TBUrl.Text = header_data.GetLocationUrl();
			RTBNotes.Text = header_data.GetNotes();

			// When the node has a non-empty URL, the comments field is relabelled as notes.
			if(header_data.GetLocationUrl().Equals("")==false)
			{
				labelComments.Text = "Notes";
				toolTipTnProperties.SetToolTip(RTBNotes,"You can write notes on the contents");
			}


			//set character characteristics			
			switch(header_data.GetViewCharacter())
			{
				case VIEWCHARACTER.TREE:
					CBCntrlPnl.Checked = true;
					break;

				case VIEWCHARACTER.NONE:
					CBCntrlPnl.Checked = false;
					break;
				default:
					break;
			}


			//update display
			UpdateDisplayLookAndFeel();
		}

		/// <summary>
		/// CheckLayoutChange has to run before the setters below, because it compares the node's
		/// stored values with the dialog's.
		/// </summary>
		private void OK_Click(object sender, System.EventArgs e)
		{
			//check layout change
			this.CheckLayoutChange();

			//layout
			header_data.SetViewColumns(columnsORrows);
			header_data.SetViewOrientation(vw_orient);
			// Convert.ToInt16 is safe from overflow here because the spinners cap at 2000.
			header_data.SetWidth(System.Convert.ToInt16(UpDownWidth.Value));
			header_data.SetHeight(System.Convert.ToInt16(UpDownHeight.Value));

			//textual
			header_data.SetLocationName(TBTitle.Text);
			header_data.SetNotes(RTBNotes.Text);
			header_data.SetHome(CBHome.Checked);

			//character
			if(CBCntrlPnl.Checked)
			{
				header_data.SetViewCharacter(VIEWCHARACTER.TREE);
			}
			else
			{
				header_data.SetViewCharacter(VIEWCHARACTER.NONE);
			}
				

			this.Close();
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void RBHorizontal_CheckedChanged(object sender, System.EventArgs e)
		{
			vw_orient = VIEWORIENTATION.HORIZONTAL;
			labelColumnsRows.Text = "Columns";
			UpdateDisplayLookAndFeel();
		}

		private void RBVerticle_CheckedChanged(object sender, System.EventArgs e)
		{
			vw_orient = VIEWORIENTATION.VERTICLE;
			labelColumnsRows.Text = "Rows";
			UpdateDisplayLookAndFeel();
		}

		private void CBColumns_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Maps combo indexes 0 to 4 to counts 1 to 5.
			columnsORrows = (VIEWCOLUMNS)(CBColumns.SelectedIndex + 1);
			UpdateDisplayLookAndFeel();
		}

		/// <summary>
		/// Recomputes the preview size from the spinners, not from the node, so unsaved edits show.
		/// For example, 670 / 6 = 111. The MoveNext check before the do loop leaves an empty list
		/// untouched.
		/// </summary>
		private void BoxSizeModified()
		{

			IEnumerator imgboxes;

			// calculating the dispaly ratio of pbrowserbase to pscreen
			width = (Int16)(System.Convert.ToInt16(this.UpDownWidth.Value) / h_ratio);
			height = (Int16)(System.Convert.ToInt16(this.UpDownHeight.Value) / v_ratio);

			imgboxes = boxes.GetEnumerator();
			if(imgboxes.MoveNext())
				do 
				{
					this.SetBoxSize((PictureBox)imgboxes.Current, width, height);
				}while(imgboxes.MoveNext());
			this.UpdateDisplayLookAndFeel();
		}

		/// <summary>
		/// Reloads every control from the unchanged node, which discards edits without closing the
		/// dialog.
		/// </summary>
		private void BReset_Click(object sender, System.EventArgs e)
		{
			//set button and labels in stlye layout panel
			if(this.header_data.GetViewOrientation() == VIEWORIENTATION.HORIZONTAL)
			{
				this.RBHorizontal.Checked = true;
				this.labelColumnsRows.Text = "Columns";
			}

			if(this.header_data.GetViewOrientation() == VIEWORIENTATION.VERTICLE)
			{
				this.RBVerticle.Checked = true;
				this.labelColumnsRows.Text = "Rows";
			}

			//set upDownArrows' value
			this.UpDownWidth.Value = this.header_data.GetWidth();
			this.UpDownHeight.Value = this.header_data.GetHeight();
			this.CBColumns.SelectedIndex = (Int16)(this.header_data.GetViewColumns() - 1);

			//set textual characters' characteristics
			this.CBHome.Checked = this.header_data.IsHome();
			this.TBTitle.Text = this.header_data.GetTitle();
			this.TBUrl.Text = this.header_data.GetLocationUrl();
			this.RTBNotes.Text = this.header_data.GetNotes();

			//set character characteristics
			switch(this.header_data.GetViewCharacter())
			{
				case VIEWCHARACTER.TREE:
					this.CBCntrlPnl.Checked = true;
					break;

				case VIEWCHARACTER.NONE:
					this.CBCntrlPnl.Checked = false;
					break;
			}

			// Called directly so the preview redraws even when the spinner values did not change
			// and no ValueChanged was raised.
			this.BoxSizeModified();
		}

		private void CBCntrlPnl_CheckedChanged(object sender, System.EventArgs e)
		{
			if(CBCntrlPnl.Checked)
				this.PnlCntrlBar.Visible = true;
			else
				this.PnlCntrlBar.Visible = false;

		}

		private void UpDownWidth_ValueChanged(object sender, System.EventArgs e)
		{
			this.BoxSizeModified();
		}

		private void UpDownHeight_ValueChanged(object sender, System.EventArgs e)
		{
			this.BoxSizeModified();
		}

		/// <summary>
		/// The layout counts as unchanged only if the count, orientation, width and height all
		/// match the node, and the checkbox matches the stored character (TREE when checked, NONE
		/// otherwise). Any other stored character counts as a change.
		/// </summary>
		private void CheckLayoutChange()
		{
			Int16 f;
			Int16 g;
			NodeData n;


			n = this.header_data;

			// detect new layout changed
			if(n.GetViewColumns() == columnsORrows &&
				n.GetViewOrientation() == vw_orient &&
				n.GetWidth() == System.Convert.ToInt16(this.UpDownWidth.Value) &&
				n.GetHeight() == System.Convert.ToInt16(this.UpDownHeight.Value))
				layout_unchanged = true;
			else
				layout_unchanged = false;

			if(CBCntrlPnl.Checked)
			{
				if(layout_unchanged && n.GetViewCharacter() == VIEWCHARACTER.TREE)
					g = 1;
				else
					g = 0;

				layout_unchanged = (g != 0);
			}
			else
			{
				if(layout_unchanged && n.GetViewCharacter() == VIEWCHARACTER.NONE)
					f = 1;
				else
					f = 0;

				layout_unchanged = (f != 0);
			}
		}

		/// <summary>
		/// Only meaningful after OK. If InitializeData ran but OK never did, it returns false.
		/// </summary>
		public bool IsLayoutChanged()
		{
			return !layout_unchanged;
		}

		// Skin
		public void SetSkin(Int16 indx)
		{
			// Takes effect only if called before Load, because ImplementSkin reads the index only
			// there.
			skin_indx = indx;
		}
	}
}
