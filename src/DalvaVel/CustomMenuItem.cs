using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace DalvaVel
{
	public class CustomMenuItem
	{
		// Data memebers of the CustomMenuItem Object
		// These data memebers are separate labels to be shown on the small menu window to represent
		// each and every menu item
		// They belong to the same Form: OBROTOMenuControl

		private Label				 line_label;			
		private Label				 image_label;			// Image of the menu item
		private Label				 name_label;			// Name of the menu item
		private Label				 shortcut_label;		// shorcut key combination of the menu item
		private short				 base_index;			// Index of the image for this menu item
															// in the Image List used by all element of
															// this menu system
		private short				 selected_index;			// Index of the image for this menu item
															// in the Image List used by all element of
															// this menu system whwnhighlighted
		private bool				 is_line;				// Flag to handle sepearater role
		private System.Drawing.Color highlight_colour;

		private bool Lt;
		private bool Rt;
		private bool Tp;
		private bool Bm;

		// Constructors
		public CustomMenuItem(ImageList img_lst, short base_indx, short sel_indx, string name)
		{
			//Create the Labels
			image_label = new Label();
			name_label = new Label();
			shortcut_label = new Label();

			//Fill them with attributes
			image_label.BackColor = Color.Transparent;			
			name_label.BackColor = Color.Transparent;
			shortcut_label.BackColor = Color.Transparent;
			base_index = base_indx;
			selected_index = sel_indx;

			//Set the image list used for the shortcut image of the menu item.
			shortcut_label.ImageList = img_lst;

			name_label.Text = "  " + name;
			name_label.Tag = name;
			shortcut_label.ImageIndex = base_index;

			// Data about the size of the Labels
			System.Drawing.Size sizeImgLbl	= new System.Drawing.Size(28, 20);
			image_label.Size = sizeImgLbl;

			System.Drawing.Size sizeNameLbl	= new System.Drawing.Size(106, 20);
			name_label.Size = sizeNameLbl;

			System.Drawing.Size sizeImgsCutLbl	= new System.Drawing.Size(60, 20);
			shortcut_label.Size = sizeImgsCutLbl;
			name_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			name_label.AutoSize = true;

			// Initialize event handlers.
			InitializeMenuEventHandlers();

			is_line = false;
			highlight_colour = SystemColors.ControlLightLight;
		}

		// Constructor to create separator labels
		public CustomMenuItem()
		{
			this.line_label = new Label();
			line_label.BorderStyle = BorderStyle.Fixed3D;
			line_label.Height = 2;
			is_line = true;
			highlight_colour = SystemColors.ControlLightLight;
		}

		public CustomMenuItem(ImageList img_lst, short base_indx, short sel_indx, string name, string shortcut)
		{
			// Create the Labels.
			image_label = new Label();
			name_label = new Label();
			shortcut_label = new Label();

			// Fill them with attributes.
			image_label.BackColor = Color.Transparent;
			name_label.BackColor = Color.Transparent;
			shortcut_label.BackColor = Color.Transparent;
			base_index = base_indx;
			selected_index = sel_indx;

			image_label.ImageList = img_lst;
			name_label.Text = "  " + name;
			name_label.Tag = name;
			shortcut_label.Text = shortcut;
			image_label.ImageIndex = base_indx;

			// Data about the size of the Labels
			System.Drawing.Size sizeImgLbl	= new System.Drawing.Size(28, 20);
			image_label.Size = sizeImgLbl;

			System.Drawing.Size sizeNameLbl	= new System.Drawing.Size(106, 20);
			name_label.Size = sizeNameLbl;

			System.Drawing.Size sizeImgsCutLbl	= new System.Drawing.Size(60, 20);
			shortcut_label.Size = sizeImgsCutLbl;
			name_label.TextAlign		= System.Drawing.ContentAlignment.MiddleLeft;
			shortcut_label.TextAlign	= System.Drawing.ContentAlignment.MiddleLeft;
			name_label.AutoSize = true;

			// Initialize event handlers.
			InitializeEventHandlers();

			is_line = false;
			highlight_colour = SystemColors.ControlLightLight;
		}

		// Make use of the data for similar purposes
		private void InitializeCommons()
		{
			highlight_colour = SystemColors.ControlLightLight;
		}

		// Get a handle of the menu Form Object from the Label
		private static OBROTOMenuControl GetOBROTOControlForm(Label lbl)
		{
			Control parentctrl = lbl.Parent.Parent.Parent;
			OBROTOMenuControl frm = parentctrl as OBROTOMenuControl;
			return frm;
		}

		// Attach event handlers to custom menu item elements

		private void InitializeEventHandlers()
		{
			image_label.Click					+= new EventHandler(this.Lbl_Click);
			image_label.MouseEnter				+= new EventHandler(this.Lbl_Enter);
			image_label.MouseLeave				+= new EventHandler(this.Lbl_Leave);
			image_label.MouseMove				+= new MouseEventHandler(this.LblImg_Move);

			name_label.Click					+= new EventHandler(this.Lbl_Click);
			name_label.MouseEnter				+= new EventHandler(this.Lbl_Enter);
			name_label.MouseLeave				+= new EventHandler(this.Lbl_Leave);
			name_label.MouseMove				+= new MouseEventHandler(this.LblName_Move);

			shortcut_label.Click				+= new EventHandler(this.Lbl_Click);
			shortcut_label.MouseEnter			+= new EventHandler(this.Lbl_Enter);
			shortcut_label.MouseLeave			+= new EventHandler(this.Lbl_Leave);
			shortcut_label.MouseMove			+= new MouseEventHandler(this.LblShrtCt_Move);
		}
			
		// Event handling functions

		/*****************************************************************
		Function Name:	Lbl_Click
		Argument:		Label(sender), EventHandler
		Description:	Executes when a menu item is clicked and causes a term end for
						the shown custom menu.It hides the menu window and its parent menu window.
		CBLR:			-
		******************************************************************/
		private void Lbl_Click(object sender, EventArgs e)
		{
			//Specify what happend before exit so thatthe any submenu control will be hide properly
			((MenuInfo)((OBROTOMenuControl)((Label)sender).Parent.Parent.Parent).Tag).SetLastAction(LASTACTION.CLICKED);
			
			OBROTOMenuControl	parentMnuCtrl = ((Label)sender).Parent.Parent.Parent as OBROTOMenuControl;

			//Hide current menu window
			parentMnuCtrl.Hide();

			//Hide parent menu window
			OBROTOMenuControl	parentparentMnuCtrl = ((MenuInfo)parentMnuCtrl.Tag).GetParentMenuControl();
			if(parentparentMnuCtrl != null)
				parentparentMnuCtrl.Hide();

			//Disable and re-enable the menu window
			parentMnuCtrl.Enabled = false;
			parentMnuCtrl.Enabled = true;
		}

		
		// Following three events handlr functions are the event handling functions for mouse events
		// They only change the apperence and are executed for all custom menu label
		 
		/*****************************************************************
		Function Name:	Lbl_Enter
		Argument:		Label(sender), EventHandler
		Description:	Change appearance of the menu item while mouse button's cursor hovers over
						the label. Appearance changes make differenece when mouse enters menu item 
						Label becomes looking highlighted and image label gets changed. This function
						also records the selected label and the last action.
		CBLR:			-
		******************************************************************/
		private void Lbl_Enter(object sender, EventArgs e)
		{
			((MenuInfo)((OBROTOMenuControl)((Label)sender).Parent.Parent.Parent).Tag).SetLastAction(LASTACTION.ENTERED);
			//Highlight appearance
			image_label.BackColor = highlight_colour;
			name_label.BackColor = highlight_colour;
			shortcut_label.BackColor = highlight_colour;
			//Change colour of the image related to that menu item
			image_label.ImageIndex = selected_index;
			// get menuform's menuinfo
			OBROTOMenuControl mouseEnteredMnuCtrl = ((Label)sender).Parent.Parent.Parent as OBROTOMenuControl;
			MenuInfo miObj			= (MenuInfo) mouseEnteredMnuCtrl.Tag;
			Label selLbl			= GetNameMenuLabel((Label)sender);

			miObj.SetSelectedMenuItemName(selLbl.Text.Trim());
			miObj.SetSelectedMenuLabel(selLbl);
			mouseEnteredMnuCtrl.DisableTimer();
			// For this if the submenu control is shown then hide it
			Label lastvisitedlbl = miObj.GetLastVisitedLabel();
			if(!this.BelongsToSameCMI((Label)sender, lastvisitedlbl))
			{
				OBROTOMenuControl subMnuCtrl = miObj.GetSubMenuControl();
				if(subMnuCtrl != null)
				{
					subMnuCtrl.Hide();
					miObj.SetSubMenuControl(null);
				}
			}
		}

		/*****************************************************************
		Function Name:	LblImg_Move
		Argument:		Label(sender), MouseEventHandler
		Description:	Executed when mouse button's cursor moves over the image part of menu item label
						This will help us in finding the edge of the control window. We dynamically change 
						the boolean attributes that lpoks weird when compared to C craqp style.
						Called everytime the mouse passes oer the label.
		CBLR:			-
		******************************************************************/
		private void LblImg_Move(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
			Lt = false;
			Rt = false;
			Tp = false;
			Bm = false;
			Label lbl = (Label)sender;
			OBROTOMenuControl mnuCtrl = lbl.Parent.Parent.Parent as OBROTOMenuControl;
			System.Drawing.Rectangle bounds	= lbl.Bounds;
			if(e.X < 4)
			{						
				Lt = true;
			}
			else if(e.Y < 2 && bounds.Top < 2)
			{
				Tp = true;
			}
			else if(e.Y > lbl.Height - 3 )
			{
				int parentheight = mnuCtrl.Height - 6;
				if(bounds.Bottom > parentheight)
				{
					Bm = true;
				}
			}
		}

		/*****************************************************************
		Function Name:	LblName_Move
		Argument:		Label(sender), MouseEventHandler
		Description:	Executed when mouse button's cursor moves over the name part of menu item label
						This will help us in finding the edge of the control window. We dynamically change 
						the boolean attributes that lpoks weird when compared to C craqp style.
						Called everytime the mouse passes oer the label.
		CBLR:			-
		******************************************************************/
		private void LblName_Move(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Lt = false;
			Rt = false;
			Tp = false;
			Bm = false;
			Label lbl = (Label)sender;
			OBROTOMenuControl mnuCtrl = lbl.Parent.Parent.Parent as OBROTOMenuControl;
			System.Drawing.Rectangle bounds	= lbl.Bounds;
			if(e.Y < 2 && bounds.Top < 2)
			{
				Tp = true;
			}
			else if(e.Y > lbl.Height - 3 )
			{
				int parentheight = mnuCtrl.Height - 6;
				if(bounds.Bottom > parentheight)
				{
					Bm = true;
				}
			}
		}

		/*****************************************************************
		Function Name:	LblShrtCt_Move
		Argument:		Label(sender), MouseEventHandler
		Description:	Executed when mouse button's cursor moves over the shortcut part of menu item label
						This will help us in finding the edge of the control window. We dynamically change 
						the boolean attributes that lpoks weird when compared to C craqp style.
						Called everytime the mouse passes oer the label.
		CBLR:			-
		******************************************************************/
		private void LblShrtCt_Move(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
			Lt = false;
			Rt = false;
			Tp = false;
			Bm = false;
			Label lbl = (Label)sender;
			OBROTOMenuControl mnuCtrl = lbl.Parent.Parent.Parent as OBROTOMenuControl;
			System.Drawing.Rectangle bounds	= lbl.Bounds;
			int expandpart = lbl.Width - 8;
			if(e.X > expandpart)
			{
				Rt = true;
			}
			else if(e.Y < 2 && bounds.Top < 2)
			{
				Tp = true;
			}
			else if(e.Y > lbl.Height - 3 )
			{
				int parentheight = mnuCtrl.Height - 6;
				if(bounds.Bottom > parentheight)
				{
					Bm = true;
				}
			}
		}

		/*****************************************************************
		Function Name:	Lbl_Leave
		Argument:		Label(sender), EventHandler
		Description:	This function is executed when mouse leaves a custom menu item label and
						is responsible for closing the custom menu window when certain conditions arise.
						This also makes the previously selected element appera normal and back ground
						transparent instead of white. 
						This function also specifies which label was visited last.
						Avery strte forward, but tough function..!
		CBLR:			-
		******************************************************************/
		private void Lbl_Leave(object sender, System.EventArgs e)
		{
			// Regist last visited label
			Label leftlbl = sender as Label;
			MenuInfo miObj = ((OBROTOMenuControl)((leftlbl.Parent.Parent).Parent)).Tag as MenuInfo;
			miObj.SetLastAction(LASTACTION.LEFT);
			miObj.SetLastVisitedLabel(leftlbl);

			//Unselect selection
			//Make image label normal
			image_label.BackColor = Color.Transparent;
			name_label.BackColor = Color.Transparent;
			shortcut_label.BackColor = Color.Transparent;
			//Make image back to normal
			image_label.ImageIndex = base_index;
			
			//Hide current menu only if all related conditions are correct
			if(Lt == true || Rt == true || Tp == true || Bm == true)
			{
				OBROTOMenuControl mnucontrol = ((OBROTOMenuControl)((Label)sender).Parent.Parent.Parent);
				mnucontrol.Hide();

				//Also hide the parent menu control
				MenuInfo leftMnuObj = (MenuInfo) mnucontrol.Tag;
				if(Rt == true || Tp == true || Bm == true)
				{
					OBROTOMenuControl parentMnuCtrl = leftMnuObj.GetParentMenuControl();
					if(parentMnuCtrl != null)
					{
						parentMnuCtrl.Hide();
					}
				}

				//Unselect sub menu invoking label
				//Either border simple menu item or the expadable marked label
				Label label2ChngBrdr = leftMnuObj.GetInvokedByLabel();
				if(label2ChngBrdr != null)
				{
					label2ChngBrdr.BorderStyle = BorderStyle.None;
					leftMnuObj.SetInvokedByLabel(null);
				}
			}
		}
		// This is end of CUSTOM MENU ITEM EVENT HANDLING for the frorst Label of 
		// the CustomMenuItem Object

		// Event handler to handle Label(shortcut Label) to trigger submenu
		private void InitializeMenuEventHandlers()
		{
			//For all labels
			image_label.MouseEnter						+= new System.EventHandler(this.Lbl_Menu_Enter);
			image_label.MouseLeave						+= new System.EventHandler(this.Lbl_Menu_Leave);
			image_label.MouseMove						+= new MouseEventHandler(this.LblImg_Move);

			name_label.MouseEnter						+= new System.EventHandler(this.Lbl_Menu_Enter);
			name_label.MouseLeave						+= new System.EventHandler(this.Lbl_Menu_Leave);
			name_label.MouseMove						+= new MouseEventHandler(this.LblName_Move);

			shortcut_label.MouseEnter					+= new System.EventHandler(this.Lbl_Menu_Enter);
			shortcut_label.MouseLeave					+= new System.EventHandler(this.Lbl_Menu_Leave);
			shortcut_label.MouseMove					+= new MouseEventHandler(this.LblExpand_Move);
		}

		// Event handlers	

		/*****************************************************************
		Function Name:	Lbl_Menu_Enter
		Argument:		Label(sender), EventHandler
		Description:	This function is ececuted when the mouse curser enters a label of the
						CustomMenuItem object. It chhght up the selected menu item and changes
						appearance similar to the normal menu item selection. Acn give side effect
						of starting the submenu timer. Well, you should think what will happen while
							entering a normal menu item!
		CBLR:			-
		******************************************************************/
		private void Lbl_Menu_Enter(object sender, System.EventArgs e)
		{
			
			// Highlight appearance
			image_label.BackColor				= highlight_colour;
			name_label.BackColor				= highlight_colour;
			shortcut_label.BackColor			= highlight_colour;
			//Change colour of the image related to that menu item
			shortcut_label.ImageIndex = selected_index;
			((MenuInfo)((OBROTOMenuControl)((Label)sender).Parent.Parent.Parent).Tag).SetLastAction(LASTACTION.ENTERED);
			OBROTOMenuControl	mouseEnteredMnuCtrl = ((Label)sender).Parent.Parent.Parent as OBROTOMenuControl;
			Label mouseEnteredLbl				= (Label)sender;
			
			Label selLbl						= GetNameMenuLabel(mouseEnteredLbl);
				
			MenuInfo miObj						= (MenuInfo) mouseEnteredMnuCtrl.Tag;
			miObj.SetSelectedMenuItemName(selLbl.Text.Trim());
			miObj.SetSelectedMenuLabel(selLbl);
			
			mouseEnteredMnuCtrl.DisableTimer();

			Label lastvisitedlbl = miObj.GetLastVisitedLabel();
			if(!this.BelongsToSameCMI(mouseEnteredLbl, lastvisitedlbl))
			{
				if(mouseEnteredMnuCtrl.TabIndex != 2)
				{
					mouseEnteredMnuCtrl.TabIndex = 2;
				}
				else
				{
					mouseEnteredMnuCtrl.TabIndex = 1;
				}
			}
		}

		/*****************************************************************
		Function Name:	LblExpand_Move
		Argument:		Label(sender), MouseEventHandler
		Description:	Executed when mouse button's cursor moves over the expand part of menu item label
						This will help us in finding the edge of the control window. We dynamically change 
						the boolean attributes that lpoks weird when compared to C craqp style.
						Called everytime the mouse passes oer the label.
		CBLR:			-
		******************************************************************/
		private void LblExpand_Move(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			
			Lt = false;
			Rt = false;
			Tp = false;
			Bm = false;
			Label lbl = (Label)sender;
			OBROTOMenuControl mnuCtrl = lbl.Parent.Parent.Parent as OBROTOMenuControl;
			System.Drawing.Rectangle bounds	= lbl.Bounds;
			if(e.Y < 2 && bounds.Top < 2)
			{
				Tp = true;
			}
			else if(e.Y > lbl.Height - 3 )
			{
				int parentheight = mnuCtrl.Height - 6;
				if(bounds.Bottom > parentheight)
				{
					Bm = true;
				}
			}

		}

		/*****************************************************************
		Function Name:	Lbl_Menu_Leave
		Argument:		Label(sender), EventHandler
		Description:	This function is executed when mouse leaves a submenu invoking label and
						is responsible for closing the custom menu window when certain conditions arise.
						This is a kind of simi-termination of the menu as it then waits for a parent 
						menu. It changes back grounds and other things when a label is left. This is similar
						to Lbl_Leave event handlers function, wit slight data difference.
		CBLR:			-
		******************************************************************/
		private void Lbl_Menu_Leave(object sender, System.EventArgs e)
		{
			//Unselect selection
			//Make image label normal
			image_label.BackColor				= Color.Transparent;
			name_label.BackColor				= Color.Transparent;
			shortcut_label.BackColor			= Color.Transparent;
			//Make image back to normal
			shortcut_label.ImageIndex = base_index;
						
			Label leftlbl = sender as Label;
			MenuInfo miObj = ((OBROTOMenuControl)((leftlbl.Parent.Parent).Parent)).Tag as MenuInfo;
			miObj.SetLastAction(LASTACTION.LEFT);
			miObj.SetLastVisitedLabel(leftlbl);

			//Hide current menu only if all related conditions are correct
			if(Lt == true || Tp == true || Bm == true)
			{
				OBROTOMenuControl mnucontrol = ((OBROTOMenuControl)((Label)sender).Parent.Parent.Parent);
				mnucontrol.Hide();

				MenuInfo leftMnuObj = (MenuInfo) mnucontrol.Tag;

				//Unselect sub menu invoking label
				//Either border simple menu item or the expadable marked label
				Label label2ChngBrdr = leftMnuObj.GetInvokedByLabel();
				if(label2ChngBrdr != null)
				{

					label2ChngBrdr.BorderStyle = BorderStyle.None;
					leftMnuObj.SetInvokedByLabel(null);
				}
			}
		}

		// General Purpose Methoids

		/*****************************************************************
		Function Name:	EnableCustomMenuItem
		Argument:		System.Boolean
		Description:	Disables and enables the custom menu item.
		CBLR:			-
		******************************************************************/
		public void EnableCustomMenuItem(bool enable)
		{
			image_label.Enabled = enable;
			name_label.Enabled = enable;
			shortcut_label.Enabled = enable;
		}

		/*****************************************************************
		Function Name:	GetImageLabel
		Argument:		-
		Description:	Returns reference to image label of the object.
		CBLR:			-
		******************************************************************/
		public Label GetImageLabel()
		{
			return image_label;
		}

		/*****************************************************************
		Function Name:	GetNameLabel
		Argument:		-
		Description:	Returns reference to name label of the object.
		CBLR:			-
		******************************************************************/
		public Label GetNameLabel()
		{
			return name_label;
		}
 
		/*****************************************************************
		Function Name:	GetShortcutLabel
		Argument:		-
		Description:	Returns reference to shortcut label of the object.
		CBLR:			-
		******************************************************************/
		public Label GetShortcutLabel()
		{
			return shortcut_label;
		}
 
		/*****************************************************************
		Function Name:	GetLineLabel
		Argument:		-
		Description:	Returns reference to line label of the object.
		CBLR:			-
		******************************************************************/
		public Label GetLineLabel()
		{
			return line_label;
		}
 
		/*****************************************************************
		Function Name:	IsLine
		Argument:		-
		Description:	Returns true/false to specify is the owner is a line(separator) object.
		CBLR:			-
		******************************************************************/
		public bool IsLine()
		{
			return is_line;
		}

		/*****************************************************************
		Function Name:	GetCustomMenuItem
		Argument:		Label
		Description:	Returns the CustomMenuItem object owning the object parameterized by a label 
						belonging to the object.
		CBLR:			-
		******************************************************************/
		private CustomMenuItem GetCustomMenuItem(Label lbl)
		{
			ArrayList lst = ((OBROTOMenuControl)(lbl.Parent.Parent).Parent).Tag as ArrayList;

			IEnumerator enumr = lst.GetEnumerator();

			while(enumr.MoveNext())
			{
				CustomMenuItem crntItm = enumr.Current as CustomMenuItem;
				if(crntItm.is_line == false)
				{
					if(crntItm.image_label.Equals(lbl) || crntItm.name_label.Equals(lbl) || crntItm.shortcut_label.Equals(lbl))
						return crntItm;
				}
			}

			return null;
		}

		/*****************************************************************
		Function Name:	GetNameMenuLabel
		Argument:		Label
		Description:	Gets the name label of the owner from the some other label.
						MOre like selection of the current owner(menu item) from one of 
						the corresponding labels.
		CBLR:			-
		******************************************************************/
		private Label GetNameMenuLabel(Label lbl)
		{
			ArrayList lst = ((MenuInfo)((OBROTOMenuControl)(lbl.Parent.Parent).Parent).Tag).GetCustomMenuItemList();

			IEnumerator enumr = lst.GetEnumerator();

			while(enumr.MoveNext())
			{
				CustomMenuItem crntItm = enumr.Current as CustomMenuItem;
				if(crntItm.is_line == false)
				{
					if(crntItm.image_label.Equals(lbl) || crntItm.name_label.Equals(lbl) || crntItm.shortcut_label.Equals(lbl))
						return crntItm.name_label;
				}
			}

			return null;
		}
	
		/*****************************************************************
		Function Name:	BelongsToSameCMI
		Argument:		Two labels
		Description:	Returns true if the labels belongs to same CMI or not. 
		CBLR:			-
		******************************************************************/
		private bool BelongsToSameCMI(Label lbl1, Label lbl2) // In stead of two list retrive using the lbl itself
		{
			ArrayList lst = ((MenuInfo)((OBROTOMenuControl)(lbl1.Parent.Parent).Parent).Tag).GetCustomMenuItemList();

			IEnumerator enumr = lst.GetEnumerator();

			while(enumr.MoveNext())
			{
				CustomMenuItem crntItm = enumr.Current as CustomMenuItem;
				if(crntItm.is_line == false)
				{
					Label imglbl = crntItm.image_label;
					Label namelbl = crntItm.name_label;
					Label shrtlbl = crntItm.shortcut_label;
					if((imglbl.Equals(lbl1) || namelbl.Equals(lbl1) || shrtlbl.Equals(lbl1)) &&
						(imglbl.Equals(lbl2) || namelbl.Equals(lbl2) || shrtlbl.Equals(lbl2)))
						return true;
				}
			}

			return false;
		}

		private void SetAction(object sender, LASTACTION action)
		{
			Label parentLabel = sender as Label;
			MenuInfo miObj = ((OBROTOMenuControl)((parentLabel.Parent.Parent).Parent)).Tag as MenuInfo;
			miObj.SetLastAction(action);
			if(action == LASTACTION.LEFT)
				miObj.SetLastVisitedLabel(parentLabel);
		}

	}
}
