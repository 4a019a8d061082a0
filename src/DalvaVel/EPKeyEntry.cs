/*
 * Dialog that takes a 36-character keyword and turns OK on only after the typed or pasted text
 * passes IsKeywordValid, at which point it also locks the text box. The caller shows it modally,
 * reads GetKeyword after an OK result, and may call SetSkin first. The Load handler then sets the
 * chosen skin image as the form background.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaVel
{
	/// <summary>
	/// Summary description for EPKeyEntry.
	/// </summary>
	public class EPKeyEntry : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button BtnOK;
		private System.Windows.Forms.Button BtnCancel;
		private System.Windows.Forms.ToolTip TTPKeyword;
		private System.Windows.Forms.TextBox TBxKeyword;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList ILSkin;
		/// <summary>
		/// Index into ILSkin of the background image. It only takes effect if SetSkin is called
		/// before the form loads.
		/// </summary>
		private short skin_indx;

		public EPKeyEntry(System.Windows.Forms.ImageList img_lst)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			skin_indx=0;
			ILSkin=img_lst;
		}
		public EPKeyEntry()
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (EPKeyEntry));
			this.TBxKeyword = new System.Windows.Forms.TextBox();
			this.BtnOK = new System.Windows.Forms.Button();
			this.BtnCancel = new System.Windows.Forms.Button();
			this.TTPKeyword = new System.Windows.Forms.ToolTip (this.components);
			this.SuspendLayout();
			// 
			// TBxKeyword
			// 
			this.TBxKeyword.Location = new System.Drawing.Point(12, 16);
			this.TBxKeyword.MaxLength = 36;
			this.TBxKeyword.Name = "TBxKeyword";
			this.TBxKeyword.Size = new System.Drawing.Size(312, 20);
			this.TBxKeyword.TabIndex = 0;
			this.TTPKeyword.SetToolTip(this.TBxKeyword, "Paste or Type 36 character keyword");
			this.TBxKeyword.TextChanged += new System.EventHandler(this.TBxKeyword_TextChanged);
			// 
			// BtnOK
			// 
			this.BtnOK.Enabled = false;
			this.BtnOK.Location = new System.Drawing.Point(88, 52);
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.Size = new System.Drawing.Size(60, 22);
			this.BtnOK.TabIndex = 1;
			this.BtnOK.Text = "OK";
			this.TTPKeyword.SetToolTip(this.BtnOK, "Accept keyword");
			this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
			// 
			// BtnCancel
			// 
			this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.BtnCancel.Location = new System.Drawing.Point(188, 52);
			this.BtnCancel.Name = "BtnCancel";
			this.BtnCancel.Size = new System.Drawing.Size(60, 22);
			this.BtnCancel.TabIndex = 2;
			this.BtnCancel.Text = "Cancel";
			this.TTPKeyword.SetToolTip(this.BtnCancel, "Cancel Encryption");
			// 
			// EPKeyEntry
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this.BtnCancel;
			this.ClientSize = new System.Drawing.Size(336, 82);
			this.Controls.Add(this.BtnCancel);
			this.Controls.Add(this.BtnOK);
			this.Controls.Add(this.TBxKeyword);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EPKeyEntry";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Unscramble";
			this.TTPKeyword.SetToolTip(this, "Decrypt picture using this keyword");
			this.TopMost = true;
			this.Load += new System.EventHandler(this.EPKeyEntry_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Requires exactly 36 characters, each with a code from 55 to 90 inclusive and none
		/// repeated. That range holds exactly 36 codes (90 - 55 + 1), so a valid keyword uses every
		/// one of them once, in some order. The loop stops at the first out-of-range or repeated
		/// character.
		/// </summary>
		private bool IsKeywordValid (string a_key_str)
		{
			string s;
			s="";
			bool is_valid;

			is_valid=true;

			if(a_key_str.Length!=36)
				is_valid=false;
			else
			{
				foreach(char ch in a_key_str)
				{
					if((ch>=55)&&(ch<=90))
					{
						if(s.IndexOf(ch)!=-1)
						{
							is_valid=false;
							break;
						}
						else
							s+=ch;
					}
					else
					{
						is_valid=false;
						break;
					}
				}
			}
				
			return is_valid;
		}

		/// <summary>
		/// After a valid keyword is found, the text box is disabled so the accepted keyword can no
		/// longer change. Invalid text leaves OK disabled.
		/// </summary>
		private void TBxKeyword_TextChanged(object sender, System.EventArgs e)
		{
			if(IsKeywordValid(TBxKeyword.Text))
			{
				BtnOK.Enabled=true;
				TBxKeyword.Enabled=false;
			}
		}

		public string GetKeyword()
		{
			return TBxKeyword.Text;
		}

		/// <summary>
		/// Setting DialogResult makes ShowDialog return OK, which tells the caller to read
		/// GetKeyword.
		/// </summary>
		private void BtnOK_Click(object sender, System.EventArgs e)
		{
			DialogResult=DialogResult.OK;
			Close();
		}

		//============= Changes to be made for Skin ==================
		private void ImplementSkin()
		{
			if(ILSkin==null)		// the parameterless constructor gives no skin
				return;
			// Throws if skin_indx is outside the image list's range.
			this.BackgroundImage=ILSkin.Images[skin_indx];
		}

		private void EPKeyEntry_Load(object sender, System.EventArgs e)
		{
			ImplementSkin();
		}

		public void SetSkin(short indx)
		{
			skin_indx=indx;
		}

	}
}
