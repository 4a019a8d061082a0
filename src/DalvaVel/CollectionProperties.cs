/*
 * Edits the descriptive fields of a heading's node data in a fixed dialog, with a list of
 * collection types that sets the type label. The caller must pass the node data through
 * InitializeData, and may call SetSkin, before showing the form, because Load reads both. A
 * protected collection opens read-only until the password box matches the stored key, which
 * unlocks the fields and unticks Protected. OK writes every edited field and the type back into
 * the same node data object; Cancel closes without writing.
 */
namespace DalvaVel
{
    using System;
    using System.Windows.Forms;
    using System.ComponentModel;
	using System.Drawing;
	
    using System.Collections;
    
	public class CollectionProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewPropertyCollection;
		private System.Windows.Forms.TextBox Title;
		private System.Windows.Forms.RichTextBox Description;
		private System.Windows.Forms.TextBox Author;
		private System.Windows.Forms.Label Date;
		private System.Windows.Forms.TextBox Categories;
		private System.Windows.Forms.TextBox Keywords;
		private System.Windows.Forms.CheckBox Default;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelDescription;
		private System.Windows.Forms.Label labelAuthor;
		private System.Windows.Forms.Label labelDate;
		private System.Windows.Forms.Label labelCategories;
		private System.Windows.Forms.Label labelKeywords;
		private System.Windows.Forms.Label CollectionType;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.CheckBox Protected;
        private System.Windows.Forms.ImageList IL4CollectionType;
		private System.ComponentModel.IContainer components;
		private TextBox TBPassword;
		/// <summary>
		/// Set by InitializeData and read by Load, OK and the password check; it must be set before
		/// the form is shown.
		/// </summary>
		private NodeData  header_data;
		private ImageList ILSkin;
		/// <summary>
		/// Offset into the skin image list; Load draws images skin_indx + 2 and skin_indx + 3.
		/// </summary>
		private short skin_indx;

        public CollectionProperties(ImageList img_lst)
        {                  
            InitializeComponent();      
            skin_indx = 0;

            ILSkin = img_lst;              
        }
        
        public CollectionProperties()
        {                  
            InitializeComponent();              
            skin_indx = 0;
        }
		
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		
        /// <summary>
        /// The list items sit at positions 0 to 13, each paired with the image of the same index,
        /// and SelectedIndexChanged turns a position straight into a collection type. The Date
        /// label text set here is replaced by the node's date on Load.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollectionProperties));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Collection", 0);
            this.Title = new System.Windows.Forms.TextBox();
            this.Description = new System.Windows.Forms.RichTextBox();
            this.Author = new System.Windows.Forms.TextBox();
            this.Date = new System.Windows.Forms.Label();
            this.Categories = new System.Windows.Forms.TextBox();
            this.Keywords = new System.Windows.Forms.TextBox();
            this.listViewPropertyCollection = new System.Windows.Forms.ListView();
            this.IL4CollectionType = new System.Windows.Forms.ImageList(this.components);
            this.Default = new System.Windows.Forms.CheckBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelAuthor = new System.Windows.Forms.Label();
            this.labelDate = new System.Windows.Forms.Label();
            this.labelCategories = new System.Windows.Forms.Label();
            this.labelKeywords = new System.Windows.Forms.Label();
            this.Protected = new System.Windows.Forms.CheckBox();
            this.TBPassword = new System.Windows.Forms.TextBox();
            this.CollectionType = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.Cancel = new System.Windows.Forms.Button();
            this.OK = new System.Windows.Forms.Button();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // Title
            // 
            this.Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Title.Location = new System.Drawing.Point(48, 16);
            this.Title.Name = "Title";
            this.Title.Size = new System.Drawing.Size(264, 20);
            this.Title.TabIndex = 0;
            // 
            // Description
            // 
            this.Description.Location = new System.Drawing.Point(16, 56);
            this.Description.MaxLength = 256;
            this.Description.Name = "Description";
            this.Description.Size = new System.Drawing.Size(296, 96);
            this.Description.TabIndex = 1;
            this.Description.Text = "";
            // 
            // Author
            // 
            this.Author.Location = new System.Drawing.Point(16, 176);
            this.Author.Name = "Author";
            this.Author.Size = new System.Drawing.Size(152, 20);
            this.Author.TabIndex = 2;
            // 
            // Date
            // 
            this.Date.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Date.Enabled = false;
            this.Date.Location = new System.Drawing.Point(176, 176);
            this.Date.Name = "Date";
            this.Date.Size = new System.Drawing.Size(136, 20);
            this.Date.TabIndex = 18;
            this.Date.Text = "10/01/2005 12:26:56";
            // 
            // Categories
            // 
            this.Categories.Location = new System.Drawing.Point(16, 216);
            this.Categories.Name = "Categories";
            this.Categories.Size = new System.Drawing.Size(296, 20);
            this.Categories.TabIndex = 3;
            // 
            // Keywords
            // 
            this.Keywords.Location = new System.Drawing.Point(16, 256);
            this.Keywords.Name = "Keywords";
            this.Keywords.Size = new System.Drawing.Size(296, 20);
            this.Keywords.TabIndex = 4;
            // 
            // listViewPropertyCollection
            // 
            listViewItem1.Tag = "";
            this.listViewPropertyCollection.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            new System.Windows.Forms.ListViewItem("Notes", 1),
            new System.Windows.Forms.ListViewItem("Book", 2),
            new System.Windows.Forms.ListViewItem("Dissertation", 3),
            new System.Windows.Forms.ListViewItem("Dossier", 4),
            new System.Windows.Forms.ListViewItem("Magazine", 5),
            new System.Windows.Forms.ListViewItem("Mail", 6),
            new System.Windows.Forms.ListViewItem("ResearchPaper", 7),
            new System.Windows.Forms.ListViewItem("Thesis", 8),
            new System.Windows.Forms.ListViewItem("WhitePaper", 9),
            new System.Windows.Forms.ListViewItem("PhotoAlbum", 10),
            new System.Windows.Forms.ListViewItem("Audio", 11),
            new System.Windows.Forms.ListViewItem("Channels", 12),
            new System.Windows.Forms.ListViewItem("EncryptedPictures", 13)});
            this.listViewPropertyCollection.LargeImageList = this.IL4CollectionType;
            this.listViewPropertyCollection.Location = new System.Drawing.Point(328, 16);
            this.listViewPropertyCollection.MultiSelect = false;
            this.listViewPropertyCollection.Name = "listViewPropertyCollection";
            this.listViewPropertyCollection.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.listViewPropertyCollection.Size = new System.Drawing.Size(252, 264);
            this.listViewPropertyCollection.SmallImageList = this.IL4CollectionType;
            this.listViewPropertyCollection.TabIndex = 5;
            this.listViewPropertyCollection.TileSize = new System.Drawing.Size(200, 40);
            this.listViewPropertyCollection.UseCompatibleStateImageBehavior = false;
            this.listViewPropertyCollection.SelectedIndexChanged += new System.EventHandler(this.listViewPropertyCollection_SelectedIndexChanged);
            // 
            // IL4CollectionType
            // 
            this.IL4CollectionType.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("IL4CollectionType.ImageStream")));
            this.IL4CollectionType.TransparentColor = System.Drawing.Color.Transparent;
            this.IL4CollectionType.Images.SetKeyName(0, "");
            this.IL4CollectionType.Images.SetKeyName(1, "");
            this.IL4CollectionType.Images.SetKeyName(2, "");
            this.IL4CollectionType.Images.SetKeyName(3, "");
            this.IL4CollectionType.Images.SetKeyName(4, "");
            this.IL4CollectionType.Images.SetKeyName(5, "");
            this.IL4CollectionType.Images.SetKeyName(6, "");
            this.IL4CollectionType.Images.SetKeyName(7, "");
            this.IL4CollectionType.Images.SetKeyName(8, "");
            this.IL4CollectionType.Images.SetKeyName(9, "");
            this.IL4CollectionType.Images.SetKeyName(10, "");
            this.IL4CollectionType.Images.SetKeyName(11, "");
            this.IL4CollectionType.Images.SetKeyName(12, "");
            this.IL4CollectionType.Images.SetKeyName(13, "");
            // 
            // Default
            // 
            this.Default.BackColor = System.Drawing.Color.Transparent;
            this.Default.Enabled = false;
            this.Default.Location = new System.Drawing.Point(8, 288);
            this.Default.Name = "Default";
            this.Default.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Default.Size = new System.Drawing.Size(72, 24);
            this.Default.TabIndex = 6;
            this.Default.Text = "Favourite";
            this.Default.UseVisualStyleBackColor = false;
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelTitle.Location = new System.Drawing.Point(16, 16);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(32, 16);
            this.labelTitle.TabIndex = 9;
            this.labelTitle.Text = "Title";
            // 
            // labelDescription
            // 
            this.labelDescription.BackColor = System.Drawing.Color.Transparent;
            this.labelDescription.Location = new System.Drawing.Point(16, 40);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(64, 16);
            this.labelDescription.TabIndex = 10;
            this.labelDescription.Text = "Description";
            // 
            // labelAuthor
            // 
            this.labelAuthor.BackColor = System.Drawing.Color.Transparent;
            this.labelAuthor.Location = new System.Drawing.Point(16, 160);
            this.labelAuthor.Name = "labelAuthor";
            this.labelAuthor.Size = new System.Drawing.Size(40, 16);
            this.labelAuthor.TabIndex = 11;
            this.labelAuthor.Text = "Author";
            // 
            // labelDate
            // 
            this.labelDate.BackColor = System.Drawing.Color.Transparent;
            this.labelDate.Location = new System.Drawing.Point(176, 160);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(72, 16);
            this.labelDate.TabIndex = 12;
            this.labelDate.Text = "Date Created";
            // 
            // labelCategories
            // 
            this.labelCategories.BackColor = System.Drawing.Color.Transparent;
            this.labelCategories.Location = new System.Drawing.Point(16, 200);
            this.labelCategories.Name = "labelCategories";
            this.labelCategories.Size = new System.Drawing.Size(64, 16);
            this.labelCategories.TabIndex = 13;
            this.labelCategories.Text = "Categories";
            // 
            // labelKeywords
            // 
            this.labelKeywords.BackColor = System.Drawing.Color.Transparent;
            this.labelKeywords.Location = new System.Drawing.Point(16, 240);
            this.labelKeywords.Name = "labelKeywords";
            this.labelKeywords.Size = new System.Drawing.Size(56, 16);
            this.labelKeywords.TabIndex = 14;
            this.labelKeywords.Text = "Keywords";
            // 
            // Protected
            // 
            this.Protected.BackColor = System.Drawing.Color.Transparent;
            this.Protected.Enabled = false;
            this.Protected.Location = new System.Drawing.Point(112, 288);
            this.Protected.Name = "Protected";
            this.Protected.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Protected.Size = new System.Drawing.Size(72, 24);
            this.Protected.TabIndex = 16;
            this.Protected.Text = "Protected";
            this.Protected.UseVisualStyleBackColor = false;
            // 
            // TBPassword
            // 
            this.TBPassword.Location = new System.Drawing.Point(192, 288);
            this.TBPassword.MaxLength = 12;
            this.TBPassword.Name = "TBPassword";
            this.TBPassword.PasswordChar = '*';
            this.TBPassword.Size = new System.Drawing.Size(120, 20);
            this.TBPassword.TabIndex = 17;
            this.TBPassword.TextChanged += new System.EventHandler(this.Password_TextChanged);
            // 
            // CollectionType
            // 
            this.CollectionType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.CollectionType.Enabled = false;
            this.CollectionType.Location = new System.Drawing.Point(328, 288);
            this.CollectionType.Name = "CollectionType";
            this.CollectionType.Size = new System.Drawing.Size(252, 20);
            this.CollectionType.TabIndex = 7;
            // 
            // panel2
            // 
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.Cancel);
            this.panel2.Controls.Add(this.OK);
            this.panel2.Location = new System.Drawing.Point(328, 320);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(252, 39);
            this.panel2.TabIndex = 20;
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(136, 8);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(64, 22);
            this.Cancel.TabIndex = 1;
            this.Cancel.Text = "Cancel";
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // OK
            // 
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(40, 8);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(64, 22);
            this.OK.TabIndex = 0;
            this.OK.Text = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // CollectionProperties
            // 
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(592, 366);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.CollectionType);
            this.Controls.Add(this.TBPassword);
            this.Controls.Add(this.Keywords);
            this.Controls.Add(this.Categories);
            this.Controls.Add(this.Author);
            this.Controls.Add(this.Title);
            this.Controls.Add(this.Protected);
            this.Controls.Add(this.labelKeywords);
            this.Controls.Add(this.labelCategories);
            this.Controls.Add(this.labelDate);
            this.Controls.Add(this.labelAuthor);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.Default);
            this.Controls.Add(this.listViewPropertyCollection);
            this.Controls.Add(this.Date);
            this.Controls.Add(this.Description);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CollectionProperties";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Collection Properties";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CollectionProperties_Load);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}		    
     
        /// <summary>
        /// Selects each list item whose text equals the display string of the node's collection
        /// type.
        /// </summary>
        private void SelectCollectionTypeIcon()
        {
            IEnumerator item = listViewPropertyCollection.Items.GetEnumerator();

            if (item.MoveNext())
                do
                {
                    ListViewItem iter = (ListViewItem)item.Current;
                    string type = GetCollectionTypeString(header_data.GetCollectionType());

                    if (iter.Text.Equals(type))
                        iter.Selected = true;
                        
                } while (item.MoveNext());
        }

        private void ImplementSkin()
        {
            if (ILSkin == null)		// the parameterless constructor gives no skin
                return;
            // With skin_indx 1, the button panel gets image 4 and the form background image 3.
            panel2.BackgroundImage = ILSkin.Images[skin_indx + 3];
            BackgroundImage = ILSkin.Images[skin_indx + 2];
        }

        private void CollectionProperties_Load(object sender, System.EventArgs e)
        {
            ImplementSkin();        

            Title.Text = header_data.GetTitle();
            Author.Text = header_data.GetAuthor();
            Description.Text = header_data.GetDescription();
            Date.Text = header_data.GetDate();
            Categories.Text = header_data.GetCategories();
            Keywords.Text = header_data.GetKeywords();
            Default.Checked = header_data.IsDefault();
            Protected.Checked = header_data.IsCollectionProtected();
            TBPassword.Text = "";

            CollectionType.Text = GetCollectionTypeString(header_data.GetCollectionType());
                        
            // Protected: all fields, Protected and OK are disabled and the password box is shown.
            // Otherwise everything is enabled, then Protected is disabled again, so protection
            // cannot be switched on in this dialog.
            if (header_data.IsCollectionProtected() == true)
                AdjustControls(false);
            else
            {
                AdjustControls(true);
                Protected.Enabled = false;
            }
        }

        /// <summary>
        /// True makes the form editable and hides the password box; false does the reverse.
        /// </summary>
        private void AdjustControls(bool Yn)
        {            
            Title.Enabled = Yn;
            Author.Enabled = Yn;
            Description.Enabled = Yn;
            Categories.Enabled = Yn;
            Keywords.Enabled = Yn;
            Protected.Enabled = Yn;
            OK.Enabled = Yn;

            TBPassword.Visible = !Yn;
            TBPassword.Enabled = !Yn;
        }
        
        /// <summary>
        /// Unknown values give an empty string. Several names get spaces, such as "Research Paper",
        /// unlike the list item texts.
        /// </summary>
        private string GetCollectionTypeString(COLLECTIONTYPE type)
		{			
			string Type;
			
			switch(type)
			{							
			case COLLECTIONTYPE.OBROTO_Collection:
				Type = "Collection";
                break;
			case COLLECTIONTYPE.OBROTO_Notes:
				Type = "Notes";
                break;
			case COLLECTIONTYPE.OBROTO_Book:
				Type = "Book";
                break;		
			case COLLECTIONTYPE.OBROTO_Dissertation:
				Type = "Dissertation";
                break;
			case COLLECTIONTYPE.OBROTO_Dossier:
				Type = "Dossier";
                break;
			case COLLECTIONTYPE.OBROTO_Magazine:
				Type = "Magazine";
                break;
			case COLLECTIONTYPE.OBROTO_Mail:
				Type = "Mail";
                break;
			case COLLECTIONTYPE.OBROTO_ResearchPaper:
				Type = "Research Paper";
                break;
			case COLLECTIONTYPE.OBROTO_Thesis:
				Type = "Thesis";
                break;
			case COLLECTIONTYPE.OBROTO_WhitePaper:
				Type = "White Paper";
                break;
			case COLLECTIONTYPE.OBROTO_PhotoAlbum:
				Type = "Photo Album";
                break;
			case COLLECTIONTYPE.OBROTO_Audio:
				Type = "Audio";
                break;
            case COLLECTIONTYPE.OBROTO_Channels:
				Type = "Channels";
                break;
            case COLLECTIONTYPE.OBROTO_EncryptedPictures:
				Type = "Encrypted Pictures";
                break;
			default:
				Type = "";             
                break;
            }

			return Type;
		}
		
		private COLLECTIONTYPE GetCollectionType(string type)
		{			
			COLLECTIONTYPE Type;
			
			// Reverses GetCollectionTypeString, spaced names included; any other text, including
			// the empty label, falls back to OBROTO_Collection.
			if(type.Equals("Collection"))
				Type = COLLECTIONTYPE.OBROTO_Collection;           			
			else if(type.Equals("Notes"))
				Type = COLLECTIONTYPE.OBROTO_Notes;           			
			else if(type.Equals("Dissertation"))
				Type = COLLECTIONTYPE.OBROTO_Dissertation;           			
			else if(type.Equals("Book"))
				Type = COLLECTIONTYPE.OBROTO_Book;           			
			else if(type.Equals("Dossier"))
				Type = COLLECTIONTYPE.OBROTO_Dossier;           			
			else if(type.Equals("Magazine"))
				Type = COLLECTIONTYPE.OBROTO_Magazine;           			
			else if(type.Equals("Mail"))
				Type = COLLECTIONTYPE.OBROTO_Mail;           			
			else if(type.Equals("Research Paper"))
				Type = COLLECTIONTYPE.OBROTO_ResearchPaper;           			
			else if(type.Equals("Thesis"))
				Type = COLLECTIONTYPE.OBROTO_Thesis;           			
			else if(type.Equals("White Paper"))
				Type = COLLECTIONTYPE.OBROTO_WhitePaper;           			
			else if(type.Equals("Photo Album"))
				Type = COLLECTIONTYPE.OBROTO_PhotoAlbum;           			
			else if(type.Equals("Audio"))
				Type = COLLECTIONTYPE.OBROTO_Audio;           			
            else if(type.Equals("Channels"))
                Type = COLLECTIONTYPE.OBROTO_Channels;      
            else if(type.Equals("Encrypted Pictures"))
				Type = COLLECTIONTYPE.OBROTO_EncryptedPictures;           			
			else			
				Type = COLLECTIONTYPE.OBROTO_Collection;           			
				
			return Type;
		}
        
		public void InitializeData(NodeData headerdata)
		{
			header_data = headerdata;
		}	
        
        private void UnselectSelectedItem()
        {
            // MultiSelect is off, so at most one item is selected.
            if (listViewPropertyCollection.SelectedItems.Count > 0)
                listViewPropertyCollection.SelectedItems[0].Selected = false;
        }


		#region EventHandlers
		private void OK_Click(object sender, System.EventArgs e)
        {		    
            // The Date label is not written back, and the type comes from the label text, so a
            // type is kept only if its display string round-trips through GetCollectionType.
            header_data.SetTitle(Title.Text);            
            header_data.SetAuthor(Author.Text);
            header_data.SetDescription(Description.Text);
            header_data.SetCategories(Categories.Text);
            header_data.SetKeywords(Keywords.Text);
            header_data.SetDefault(Default.Checked);
            // After a password unlock Protected is unticked, so pressing OK stores the collection
            // as unprotected.
            header_data.SetCollectionProtected(Protected.Checked);

            header_data.SetCollectionProtectionKey("");
            header_data.SetCollectionType(GetCollectionType(CollectionType.Text));

            // Clearing the selection raises SelectedIndexChanged, which then finds nothing
            // selected and leaves the label alone.
            UnselectSelectedItem();
            Close();	        
        }

        private void Cancel_Click(object sender, System.EventArgs e)
        {      
            UnselectSelectedItem();
            Close();
        }
        
        private void listViewPropertyCollection_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            COLLECTIONTYPE type;
            ListView lstView = (ListView) sender;

            if (lstView.SelectedItems.Count > 0)
            {                
                // The item's position is used directly as the enum value, so item order must match
                // COLLECTIONTYPE order: position 7 gives the value 7, shown through
                // GetCollectionTypeString.
                type = (COLLECTIONTYPE)lstView.SelectedIndices[0];
                CollectionType.Text = GetCollectionTypeString(type);
            }                       
        }

        private void Password_TextChanged(object sender, EventArgs e)
        {
            // Checked on every keystroke, so the form unlocks as soon as the typed text equals the
            // stored key, with no button press.
            if (TBPassword.Text.Equals(header_data.GetCollectionProtectionKey()))
            {
                Title.Enabled = true;
                Author.Enabled = true;
                Description.Enabled = true;
                Categories.Enabled = true;
                Keywords.Enabled = true;
                OK.Enabled = true;

                Protected.Checked = false;                
                Protected.Visible = false;

                // Clearing the box raises this handler once more with the empty text.
                TBPassword.Text = "";
                TBPassword.Visible = false;								
			}
        }


        #endregion        


        public void SetSkin(Int16 indx)
        {
            // Only takes effect if set before Load, which is the only caller of ImplementSkin.
            skin_indx = indx;
        }
	}
}
