/*
 * Implements a borderless pop-up menu: an icon strip docked left and a text panel filling the
 * rest, both inside a dark back panel. Mouse moves on each panel record whether the pointer is
 * near an outer edge, and leaving a panel hides the form only when it was. Activating the form
 * starts a two-second timer that hides it, and entering either panel stops that timer. MenuInfo is
 * a plain holder of menu state shared by whoever drives these forms.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaVel
{
	public class OBROTOMenuControl : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel PText;
		private System.Windows.Forms.Panel PImages;
		private System.Windows.Forms.ImageList ImgLst;
		private System.Windows.Forms.Panel BackPanel;
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		// helper variable
		private bool Lt;
		/// <summary>
		/// Lt, Rt, Tp and Bm tell whether the last mouse move was within two pixels of the left,
		/// right, top or bottom outer edge; at most one is set at a time.
		/// </summary>
		private bool Rt;
		private bool Tp;
		private bool Bm;

		/// <summary>
		/// On failure the partly built form is disposed before the exception is rethrown.
		/// </summary>
		public OBROTOMenuControl( ImageList imglist )
		{
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
				ImgLst = imglist;
                this.SetStyle( ControlStyles.UserPaint | 
							   ControlStyles.AllPaintingInWmPaint | 
							   ControlStyles.DoubleBuffer,
							   true);
                this.UpdateStyles();
			}
			catch
			{
                base.Dispose(true);
                throw;
			}
		}

		// required when deriving from this class
		public OBROTOMenuControl()
		{
			try
			{
		    	InitializeComponent();
			}
			catch
			{
                base.Dispose(true);
                throw;
			}
		}
		protected override void  Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Called inside try so that base.Dispose still runs if releasing the
					// components throws.
					DisposeComponents();
				}
				finally
				{
				base.Dispose(disposing);
				}            
			}
			else
			{
				base.Dispose(disposing);  
			}
		}
		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OBROTOMenuControl));
			this.PText = new System.Windows.Forms.Panel();
			this.PImages = new System.Windows.Forms.Panel();
			this.ImgLst = new System.Windows.Forms.ImageList(this.components);
			this.BackPanel = new System.Windows.Forms.Panel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.BackPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// PText
			// 
			this.PText.BackColor = System.Drawing.Color.Transparent;
			this.PText.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PText.BackgroundImage")));
			this.PText.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PText.Location = new System.Drawing.Point(29, 1);
			this.PText.Margin = new System.Windows.Forms.Padding(0);
			this.PText.Name = "PText";
			this.PText.Size = new System.Drawing.Size(166, 166);
			this.PText.TabIndex = 0;
			this.PText.MouseLeave += new System.EventHandler(this.Menu_Leave);
			this.PText.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PText_Move);
			this.PText.MouseEnter += new System.EventHandler(this.MouseEntered);
			// 
			// PImages
			// 
			this.PImages.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.PImages.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PImages.BackgroundImage")));
			this.PImages.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.PImages.Dock = System.Windows.Forms.DockStyle.Left;
			this.PImages.Location = new System.Drawing.Point(1, 1);
			this.PImages.Margin = new System.Windows.Forms.Padding(0);
			this.PImages.Name = "PImages";
			this.PImages.Size = new System.Drawing.Size(28, 166);
			this.PImages.TabIndex = 0;
			this.PImages.MouseLeave += new System.EventHandler(this.Menu_Leave);
			this.PImages.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PImage_Move);
			this.PImages.MouseEnter += new System.EventHandler(this.MouseEntered);
			// 
			// ImgLst
			// 
			this.ImgLst.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.ImgLst.ImageSize = new System.Drawing.Size(16, 16);
			this.ImgLst.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// BackPanel
			// 
			this.BackPanel.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.BackPanel.Controls.Add(this.PText);
			this.BackPanel.Controls.Add(this.PImages);
			this.BackPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BackPanel.Location = new System.Drawing.Point(0, 0);
			this.BackPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.BackPanel.Name = "BackPanel";
			this.BackPanel.Padding = new System.Windows.Forms.Padding(1);
			this.BackPanel.Size = new System.Drawing.Size(196, 168);
			this.BackPanel.TabIndex = 1;
			// 
			// timer1
			// 
			this.timer1.Interval = 2000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// OBROTOMenuControl
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(196, 168);
			this.ControlBox = false;
			this.Controls.Add(this.BackPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(10, 10);
			this.Name = "OBROTOMenuControl";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Activated += new System.EventHandler(this.Menu_Activated);
			this.BackPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Menu_Activated( object sender, EventArgs e)
		{
			// Every activation restarts the 2000 ms auto-hide countdown.
			timer1.Enabled = true;
		}

		private void timer1_Tick( object sender, EventArgs e)
		{
			// Disabled first so the timer fires only once per activation.
			timer1.Enabled = false;
			this.Hide();
			this.Enabled = false;
			this.Enabled = true;
		}

		public Panel GetTextPanel()
		{
			return PText;
		}

		public Panel GetImagesPanel()
		{
			return PImages;
		}

		public void SetSkin(ImageList img_lst, Int16 indx_t, Int16 indx_i)
		{
			// Both indexes must be valid in img_lst, or the Images indexer throws
			// ArgumentOutOfRangeException.
			PText.BackgroundImage = img_lst.Images[indx_t];
			PImages.BackgroundImage = img_lst.Images[indx_i];
		}

		public void DisableTimer()
		{
			timer1.Enabled = false;
		}

		private void MouseEntered( object sender, EventArgs e )
		{
			// The timer is not restarted when the mouse leaves, so once entered the form is hidden
			// only by leaving across an edge or by activation restarting the timer.
			timer1.Enabled = false;
		}
		private void PText_Move( object sender, MouseEventArgs e )
		{
			Lt = false;
			Rt = false;
			Tp = false;
			Bm = false;
            Panel p = (Panel)sender;
            // Top wins over bottom, then the side; e.g. with height 166, Y 0–1 sets Tp and Y
            // 164–165 sets Bm. Only the right side is checked because the left side borders the
            // icon strip.
            if( e.Y < 2 ) Tp = true;
			else if( e.Y > (p.Height-3) ) Bm = true;
			else if( e.X > (p.Width-3) ) Rt = true;
		}
		private void PImage_Move( object sender, MouseEventArgs e )
		{
			Lt = false;
			Rt = false;
			Tp = false;
			Bm = false;
            Panel p = (Panel)sender;
            // Only the left side is checked here because the right side borders the text panel, so
            // crossing between panels never counts as an edge.
            if( e.Y < 2 ) Tp = true;
			else if( e.Y > (p.Height-3) ) Bm = true;
			else if( e.X < 2 ) Lt = true;
		}
		private void Menu_Leave( object sender, EventArgs e )
		{
			// Leaving without an edge flag set, such as moving from one panel to the other, keeps
			// the menu open.
			if( Lt ==true || Rt == true || Tp == true || Bm == true )
			{
            	Panel p = (Panel)sender;
                // TopLevelControl is the menu form that owns the panel.
                if( p.TopLevelControl.Visible == true )
    				p.TopLevelControl.Hide();
			}
		}
	}

	/// <summary>
	/// Collection of infromation and control the search for matching custom menuitem.
	/// </summary>
	public class MenuInfo
	{
		private ArrayList cmitm_list;
		private OBROTOMenuControl sub_menu_control;
		private OBROTOMenuControl parent_menu_control;
		private String selected_menuitem_name;
		private Label selected_menu_label;
		private Label invoked_by_label;
		private Label last_visited_label;
		private LASTACTION last_action;

		public MenuInfo( ArrayList cmlst )
		{
			cmitm_list = cmlst;
			sub_menu_control = null;
			parent_menu_control = null;
			selected_menuitem_name = null;
			selected_menu_label = null;
			last_visited_label = null;
			invoked_by_label = null;
			// No selection, parent or submenu until set; the last action starts as NOT_ENTERED.
			last_action = LASTACTION.NOT_ENTERED;
		}
		public ArrayList GetCustomMenuItemList()
		{
			return cmitm_list;
		}
		public void SetSubMenuControl( OBROTOMenuControl mnucntrl )
		{
			sub_menu_control = mnucntrl;
		}
		public OBROTOMenuControl GetSubMenuControl()
		{
			return sub_menu_control;
		}
		public void SetParentMenuControl( OBROTOMenuControl mnucntrl )
		{
			parent_menu_control = mnucntrl;
		}
		public OBROTOMenuControl GetParentMenuControl()
		{
			return parent_menu_control;
		}
		public void SetSelectedMenuItemName( String  name )
		{
			selected_menuitem_name = name;
		}
		public String GetSelectedMenuItemName()
		{
			// The name is read once: it is cleared on return, so a second call yields null until
			// set again.
			String name = selected_menuitem_name;
			selected_menuitem_name = null;
			return name;
		}
		public void SetSelectedMenuLabel( Label label )
		{
			selected_menu_label = label;
		}
		public Label GetSelectedMenuLabel()
		{
			return selected_menu_label;
		}
		public void SetLastAction( LASTACTION lastaction)
		{
			last_action = lastaction;
		}
		public LASTACTION GetLastAction()
		{
			return last_action;
		}
		public void SetInvokedByLabel( Label label)
		{
			invoked_by_label = label;
		}
		public Label GetInvokedByLabel()
		{
			return invoked_by_label;
		}
		public void SetLastVisitedLabel( Label label)
		{
			last_visited_label = label;
		}
		public Label GetLastVisitedLabel()
		{
			return last_visited_label;
		}
    }
}
