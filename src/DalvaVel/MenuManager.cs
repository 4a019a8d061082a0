/*
 * Keeps a shared table of named menu lists and turns one list into a placed popup OBROTOMenuControl.
 * BuildMenuStructure must run first to fill the table from the private Create methods. CreateMenu
 * then looks a list up by the calling control's trimmed text, lays its labels out in the popup's
 * two panels, sizes the popup and places it beside that control. Callers register shown popups
 * with AddOpenOBROTOMenuControl so that RemoveOpenOBROTOMenuControls can later hide them all. The
 * enable, disable and rename methods change the stored label objects directly, so they affect
 * every popup built from that list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace DalvaVel
{
	public class MenuManager {
		private ImageList 			image_list;
		/// <summary>
		/// Static, so every MenuManager shares it, but each constructor replaces it with an empty
		/// table. Keys are exact strings such as "&amp;File" and values are ArrayLists of
		/// CustomMenuItem.
		/// </summary>
		private static Hashtable 	menu_store;
		private CustomMenuItem 		menu_item;
		/// <summary>
		/// Popups registered as open. Like menu_store it is static and is reset by each
		/// constructor.
		/// </summary>
		private static ArrayList 	open_obroto_menu_forms;

		/// <summary>
		/// The image list given here is passed to every CustomMenuItem, so it must be set before
		/// BuildMenuStructure runs.
		/// </summary>
		public MenuManager(ImageList img_lst) {
			image_list = img_lst;
			menu_store = new Hashtable();
			open_obroto_menu_forms = new ArrayList();
		}

		//create menu list of new
		private ArrayList CreateNewMenuItems() {
			// Each entry takes two image_list indexes, a name and shortcut text. List order is the
			// top-to-bottom order used by AddMenuItems2Panel.
			ArrayList menu_list = new ArrayList();
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 40, 41, "Heading", "Ctrl+H"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 42, 43, "Sub Heading", "Ctrl+G"));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 67, 68, "Tailored Page", ""));
			return menu_list;
		}

		//create context menu list of edit
		private ArrayList CreateEditContextMenuItems() {
			ArrayList menu_list = new ArrayList();
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 50, 51, "Copy", "Ctrl+C"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 52, 53, "Paste", "Ctrl+V"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 54, 55, "Delete", ""));
			return menu_list;
		}

		//create context menu list of study place
		private ArrayList CreateStudyPlaceContextMenuItems() {
			ArrayList menu_list = new ArrayList();

			// This entry uses the four-argument constructor with no shortcut text. "New" and
			// "Edit" are also menu_store keys, so a control whose text is one of them gets that
			// list from CreateMenu.
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 0, 1, "New"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 44, 45, "Rename", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 46, 47, "Bookmark", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 48, 49, "Properties", "Ctrl+T"));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 0, 1, "Edit"));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 56, 57, "Go", "Alt+1"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 58, 59, "Go-Filmstrip", "Alt+2"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 18, 19, "Encrypted Picture", ""));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 60, 61, "Bind", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 62, 63, "Bind As", ""));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 64, 65, "Close", ""));
			return menu_list;
		}

		//create context menu list of shelf
		private ArrayList CreateShelfContextMenuItems() {
			ArrayList menu_list = new ArrayList();

			menu_list.Add(menu_item = new CustomMenuItem(image_list, 24, 25, "Favourite", ""));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 26, 27, "Import", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 28, 29, "Export", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 30, 31, "Move Out", ""));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 32, 33, "Lock View", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 34, 35, "Protect", ""));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 36, 37, "Front Cover", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 38, 39, "Details", ""));
			return menu_list;
		}

		//create menu list of file
		private ArrayList CreateFileMenuItems() {
			ArrayList menu_list = new ArrayList();

			menu_list.Add(menu_item = new CustomMenuItem(image_list, 2, 3, "New", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 4, 5, "Open", ""));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 6, 7, "Save", "Ctrl+S"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 8, 9, "Save As", "Ctrl+A"));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 10, 11, "Exit", "Ctrl+X"));
			return menu_list;
		}

		//create menu list of edit
		private ArrayList CreateEditMenuItems() {
			ArrayList menu_list = new ArrayList();
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 12, 13, "Preferences", "Ctrl+F"));
			return menu_list;
		}

		//create menu list of view
		private ArrayList CreateViewMenuItems() {
			ArrayList menu_list	= new ArrayList();
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 14, 15, "History", ""));
			return menu_list;
		}

		//create menu list of tools
		private ArrayList CreateToolsMenuItems() {
			ArrayList menu_list = new ArrayList();
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 16, 17, "Allow Popups", "Ctrl+D"));
			// "Options" is also a menu_store key, so a control with this text gets the options
			// list from CreateMenu.
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 0, 1, "Options"));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 18, 19, "Picture Encryption", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 67, 68, "The Web Tailor", ""));
			return menu_list;
		}

		//create menu list of help
		private ArrayList CreateHelpMenuItems() {
			ArrayList menu_list = new ArrayList();
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 20, 21, "Online User Guide", "F1"));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 22, 23, "Discussion Forum", ""));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, 69, 70, "Feedback", ""));
			menu_list.Add(menu_item = new CustomMenuItem(image_list, -1, -1, "Check for Updates", "Ctrl+K"));
			menu_list.Add(menu_item = new CustomMenuItem());
			menu_list.Add(menu_item = new CustomMenuItem(image_list, -1, 66, "About", ""));
			return menu_list;
		}

		//create the menu list of options
		private ArrayList CreateOptionsMenuItems() {
			ArrayList menu_list = new ArrayList();
			menu_list.Add(menu_item = new CustomMenuItem(image_list, -1, -1, "Bypass proxy", "Ctrl+B"));
			return menu_list;
		}

		//get the menu items
		private ArrayList GetMenuItems(string menu_name) {
			// Trims the name before lookup, so " &File " finds "&File". An unknown key returns
			// null from the Hashtable indexer.
			return (ArrayList) menu_store[menu_name.Trim()];
		}

		//resize the panel of the menu
		private void ResizePanel(OBROTOMenuControl mncntrl, Panel panel, string panel_name) {
			int height = 0;
			CustomMenuItem menu_item;
			int width = 0;
			ArrayList list = (ArrayList) menu_store[panel_name.Trim()];//get the menu items

			//for the controls having menu items as app menus (popups)
			if(list != null) {
				// Height adds each entry's label height plus 2. For example, three items with
				// 20-high name labels and one 2-high line give 3×22 + 4 = 70. Width is reassigned
				// per item, so it ends as the summed shortcut, name and image label widths of the
				// last non-line entry.
				foreach(CustomMenuItem item in list) {
					menu_item	= item;
					if(!menu_item.IsLine()) {
						height = height + menu_item.GetNameLabel().Height;
						width = (menu_item.GetShortcutLabel().Width
							+ menu_item.GetNameLabel().Width + menu_item.GetImageLabel().Width);
					}
					else {
						height = height + menu_item.GetLineLabel().Height;
					}
					height = height + 2;//1 from each side
				}
				mncntrl.Height = height;
				mncntrl.Width = width;
			}
		}

		//make names equal sized
		private void MakeNamesEqualSized(ArrayList list) {
			// Running maximum that starts at 100 and is capped at 300. With name widths 80, 150
			// and 400, the labels get 100, 150 and 300 in turn, so each label takes the maximum
			// current when it is visited.
			short max_length = 100;
			Label lbl;
			CustomMenuItem menu_item;
			foreach(object item in list) {
				menu_item = item as CustomMenuItem;
				if(!menu_item.IsLine()) {
					lbl = menu_item.GetNameLabel();
					if(lbl.Width > max_length) {//for max size
						if(lbl.Width > 300) {
							max_length = 300;
						}
						else {
							max_length = (short) lbl.Width;
						}
					}
					// AutoSize is turned off so the fixed 20-high size holds instead of fitting
					// the text.
					lbl.AutoSize = false;
					lbl.Size = new Size(max_length, 20);//set label size
				}
				else {
					// Lines span the current maximum plus 60 and are 2 high.
					menu_item.GetLineLabel().Size = new Size(max_length + 60, 2);
				}
			}
		}

		//remove the previous menu items before new one is added
		private void RemovePreviousMenuItems(Panel img_panel, Panel name_panel) {
			// Empties the image panel, then the text panel. The check keeps the image panel in
			// place if it is a child of the text panel.
			var enumerator = img_panel.Controls.GetEnumerator();
			while(enumerator.MoveNext()) {
				var obj = enumerator.Current;
				Control control = obj as Control;
				img_panel.Controls.Remove(control);
			}
			
			enumerator = name_panel.Controls.GetEnumerator();
			while(enumerator.MoveNext()) {
				var obj = enumerator.Current;
				Control control = obj as Control;
				if(!control.Equals(img_panel)) {
					name_panel.Controls.Remove(control);
				}
			}
		}

		//add the menu items to the panel
		private void AddMenuItems2Panel(Panel imge_pane, Panel name_pane, ArrayList list) {
			//forst remove the previous menu items
			RemovePreviousMenuItems(imge_pane, name_pane);

			//make names equal sized
			MakeNamesEqualSized(list);

			// y is the running top offset. Each item advances it by 22 (the 20-high labels plus 2)
			// and each line by its height plus 2. For example, item, line, item puts the second
			// item at 22 + 2 + 2 = 26.
			short y = 0;
			Point img_lbl_loc, name_lbl_loc, scut_lbl_loc;
			CustomMenuItem menu_item;
			Label lbl;
			Label line_lbl;
			foreach(object item in list) {
				menu_item	= item as CustomMenuItem;
				if(!menu_item.IsLine()) {
					lbl		= menu_item.GetImageLabel();
					img_lbl_loc		= new Point(0, y);
					lbl.Location	= img_lbl_loc;

					lbl		= menu_item.GetNameLabel();

					name_lbl_loc	= new Point(0, y);
					lbl.Location	= name_lbl_loc;

					// The shortcut starts where the name label ends. Because MakeNamesEqualSized
					// fixed the name widths first, shortcuts form a column.
					scut_lbl_loc	= new Point(lbl.Width, y);
					lbl		= menu_item.GetShortcutLabel();
					lbl.Location	= scut_lbl_loc;

					imge_pane.Controls.Add(menu_item.GetImageLabel());
					name_pane.Controls.Add(menu_item.GetNameLabel());
					name_pane.Controls.Add(menu_item.GetShortcutLabel());
					y = (short)(y + 22);
				}
				else {
					line_lbl = menu_item.GetLineLabel();
					// Lines are indented 4 pixels inside the text panel.
					Point loc = new Point(4, y);
					line_lbl.Location = loc;
					name_pane.Controls.Add(line_lbl);
					y = (short)(y + line_lbl.Height + 2);
				}
			}
		}

		//prepare 2 show menu
		public void Prepare2ShowMenu(OBROTOMenuControl menu_form, Control lbl) {
			Point pt = new Point(0, 0);
			// Converts the anchor's top-left to screen coordinates. x,y is that corner and x2,y2
			// is the anchor's bottom-right.
			Point tmpPt = lbl.PointToScreen(pt);
			menu_form.Left = tmpPt.X;
			menu_form.Top = tmpPt.Y;
			
			//location
			short x = (short) menu_form.Left;
			// Positions and sizes are cast to short, so the arithmetic assumes values within
			// ±32767.
			short y = (short) menu_form.Top;
			short x2 = (short) (x + lbl.Width);
			short y2 = (short) (y + lbl.Height);

			//size
			short menu_height = (short) menu_form.Height;
			short menu_width = (short) menu_form.Width;

			short max_width = (short) Screen.PrimaryScreen.Bounds.Width;
			short max_height = (short) Screen.PrimaryScreen.Bounds.Height;

			int sum = x + menu_width;

			//first quadrant
			if(sum < max_width && (menu_height + y2) < max_height) {
				menu_form.Left = x;
				menu_form.Top = y2;
			}
			else if(sum >= max_width && (menu_height + y2) < max_height) {//second quadrant
				// Example: screen width 1920, x 1800, anchor width 50, menu width 200. The sum is
				// 2000 ≥ 1920, so Left = 1850 − 200 = 1650.
				menu_form.Left = x2 - menu_width;
				menu_form.Top = y2;
			}
			else if(sum < max_width && (menu_height + y2) >= max_height) {//third quadrant
				menu_form.Left = x;
				menu_form.Top = y - menu_height;
			}
			else if(sum >= max_width && (menu_height + y2) >= max_height) {//fourth quadrant
				menu_form.Left = x2 - menu_width;
				menu_form.Top = y - menu_height;
			}
		}

		//prepare 2 show menu
		public void Prepare2ShowMenu(OBROTOMenuControl menu_form, Point lbl_top_left, Size lbl_sz) {
			// Same placement as the Control overload, but no PointToScreen conversion is done, so
			// lbl_top_left must already be in screen coordinates.
			menu_form.Left = lbl_top_left.X;
			menu_form.Top = lbl_top_left.Y;

			short x = (short) menu_form.Left;
			short y = (short) menu_form.Top;
			short x2 = (short) (x + lbl_sz.Width);
			short y2 = (short) (y + lbl_sz.Height);

			//size
			short menu_height = (short) menu_form.Height;
			short menu_width = (short) menu_form.Width;

			short max_height = (short) Screen.PrimaryScreen.Bounds.Height;
			short max_width = (short) Screen.PrimaryScreen.Bounds.Width;

			int sum = x + menu_width;

			//first quadrant
			if(sum < max_width && (menu_height + y2) < max_height) {
				menu_form.Left = x;
				menu_form.Top = y2;
			}
			else if(sum >= max_width && (menu_height + y2) < max_height) {//second quadrant
				menu_form.Left = x2 - menu_width;
				menu_form.Top = y2;
			}
			else if(sum < max_width && (menu_height + y2) >= max_height) {//third quadrant
				menu_form.Left = x;
				menu_form.Top = y - menu_height;
			}
			else if(sum >= max_width && (menu_height + y2) >= max_height) {//fourth quadrant
				menu_form.Left = x2 - menu_width;
				menu_form.Top = y - menu_height;
			}
		}

		//prepare 2 show submenu
		public void Prepare2ShowSubMenu(OBROTOMenuControl menu_form, Control lbl) {
			Point pt = new Point(0, 0);
			Point tmpPt	= lbl.PointToScreen(pt);
			// Places the submenu at the right edge of the anchor's top-level window, overlapping
			// it by 3 pixels, level with the anchor's screen top. For example, a window at Left
			// 400 that is 250 wide gives Left 400 − 3 + 250 = 647.
			Control topCntrl = lbl.TopLevelControl;
			int voff = topCntrl.Left - 3;
			menu_form.Left	= topCntrl.Width + voff;
			menu_form.Top	= tmpPt.Y;
		}

		//create menu which are app level popups
		public OBROTOMenuControl CreateMenu(Control cntrl, bool submenu) {
			OBROTOMenuControl mncntrl = new OBROTOMenuControl();
			// cntrl.Text must match a menu_store key after trimming, including any "&".
			string menu_name = cntrl.Text;
			ArrayList list = (ArrayList) menu_store[menu_name.Trim()];
			// The list found, or null, is wrapped in MenuInfo and stored in Tag, where
			// RemoveOpenOBROTOMenuControls reads it back.
			MenuInfo info = new MenuInfo(list);
			mncntrl.Tag = info;
			// Layout comes first so ResizePanel measures the fixed label sizes. Sizing precedes
			// placement because the Prepare methods read Width and Height.
			AddMenuItems2Panel(mncntrl.GetImagesPanel(), mncntrl.GetTextPanel(), list);
			ResizePanel(mncntrl, mncntrl.GetTextPanel(), cntrl.Text);
			//set it's postion
			if(submenu) {
				Prepare2ShowSubMenu(mncntrl, cntrl);
			}
			else {
					Prepare2ShowMenu(mncntrl, cntrl);
			}
			return mncntrl;
		}

		//add any opened obroto menu control
		public void AddOpenOBROTOMenuControl(OBROTOMenuControl frm) {
			// CreateMenu does not register the popup, so callers add it here for it to be closed
			// with the rest.
			open_obroto_menu_forms.Add(frm);
		}

		//check for any of the menu form opened
		public bool IsAnyMenuFormOpen() {
			return (open_obroto_menu_forms.Count > 0); 
		}

		//remove all opened obroto menu controls
		public void RemoveOpenOBROTOMenuControls() {
			Label lbl;
			// Each form's Tag must hold a MenuInfo. The invoking label loses its border and the
			// link to it is cleared; the form is then hidden, not disposed.
			foreach(object	form_obj in open_obroto_menu_forms) {
				OBROTOMenuControl form = form_obj as OBROTOMenuControl;
				MenuInfo info = form.Tag as MenuInfo;
				lbl = info.GetInvokedByLabel();
				if(lbl != null) {
					lbl.SuspendLayout();
					lbl.BorderStyle = BorderStyle.None;
					lbl.ResumeLayout();
					info.SetInvokedByLabel(null);
				}
				form.Hide();
			}
			// Cleared after the loop, so IsAnyMenuFormOpen returns false until another popup is
			// added.
			open_obroto_menu_forms.Clear();
		}

		//enable the menu items
		public void EnableMenuItem(string menu_name, string item_name, bool enable) {
			// menu_name is used untrimmed, unlike CreateMenu. An unknown name yields a null list
			// and the foreach throws. item_name is compared case-sensitively with the trimmed
			// label text, and every matching item changes.
			ArrayList list = (ArrayList) menu_store[menu_name];
			foreach (object item in list) {
				CustomMenuItem menu_item = item as CustomMenuItem;
				if(!menu_item.IsLine() && menu_item.GetNameLabel().Text.Trim().Equals(item_name)) {
					menu_item.GetImageLabel().Enabled = enable;
					menu_item.GetNameLabel().Enabled = enable;
					menu_item.GetShortcutLabel().Enabled = enable;
				}
			}
		}

		//enable the menu items
		public void EnableMenuItem(string menu_name, string item_name) {
			// Same lookup and matching as the three-argument overload, but it always enables.
			ArrayList list = (ArrayList) menu_store[menu_name];
			foreach (object item in list) {
				CustomMenuItem menu_item = item as CustomMenuItem;
				if(!menu_item.IsLine() && menu_item.GetNameLabel().Text.Trim().Equals(item_name)) {
					menu_item.GetImageLabel().Enabled = true;
					menu_item.GetNameLabel().Enabled = true;
					menu_item.GetShortcutLabel().Enabled = true;
				}
			}
		}

		//disable the menu items
		public void DisableMenuItem(string menu_name, string item_name) {
			// Same lookup and matching as EnableMenuItem. The image, name and shortcut labels are
			// all disabled together so the row greys out as a whole.
			ArrayList list = (ArrayList) menu_store[menu_name];
			foreach (object item in list) {
				CustomMenuItem menu_item = item as CustomMenuItem;
				if(!menu_item.IsLine() && menu_item.GetNameLabel().Text.Trim().Equals(item_name)) {
					//set up the enability false
					menu_item.GetImageLabel().Enabled = false;
					menu_item.GetNameLabel().Enabled = false;
					menu_item.GetShortcutLabel().Enabled = false;
				}
			}
		}

		//change the menu items name
		public void ChangeMenuItemName(string menu_name, string item_name, string newname) {
			// Only the name label's text changes. Later matching uses that trimmed text, so
			// subsequent calls must pass newname rather than the old name.
			ArrayList list = (ArrayList) menu_store[menu_name];
			foreach (object item in list) {
				CustomMenuItem menu_item = item as CustomMenuItem;
				if(!menu_item.IsLine() && menu_item.GetNameLabel().Text.Trim().Equals(item_name)) {
					//set up the new name too.
					menu_item.GetNameLabel().Text = newname;
				}
			}
		}

		//enable all menu items
		public void EnableAllMenuItems(string menu_name, bool enable) {
			// Lines are skipped, and every other item in the list gets the same state.
			ArrayList list = (ArrayList) menu_store[menu_name];
			foreach (object item in list) {
				CustomMenuItem menu_item = item as CustomMenuItem;
				if(!menu_item.IsLine())	{
					menu_item.GetImageLabel().Enabled = enable;
					menu_item.GetNameLabel().Enabled = enable;
					menu_item.GetShortcutLabel().Enabled = enable;
				}
			}
		}

		//build up all menu lists
		public void BuildMenuStructure() {
			// Must run only once per MenuManager, because Hashtable.Add throws on a key already
			// present and only the constructor empties the static table.
			ArrayList 	file_menu_list, tools_menu_list,
				context_module_menu_list;

			//app level menu, having menu name displayed with menu name bar
			file_menu_list = CreateFileMenuItems();
			// These keys include "&", so the controls that open them must carry exactly that text.
			menu_store.Add("&File", file_menu_list);

			ArrayList edit_module_menu_list = CreateEditMenuItems();
			menu_store.Add("&Edit", edit_module_menu_list);

			ArrayList view_module_menu_list = CreateViewMenuItems();
			menu_store.Add("&View", view_module_menu_list);

			tools_menu_list = CreateToolsMenuItems();
			menu_store.Add("&Tools", tools_menu_list);

			ArrayList help_module_menu_list = CreateHelpMenuItems();
			menu_store.Add("&Help", help_module_menu_list);

			//app level menu, not displayed with menu name bar

			ArrayList options_module_menu_list = CreateOptionsMenuItems();
			// Options has no "&". "&Edit" and the context key "Edit" are different strings, so the
			// two edit lists do not collide.
			menu_store.Add("Options", options_module_menu_list);


			//context level menu, not having menu name bar to show
			context_module_menu_list = CreateStudyPlaceContextMenuItems();
			menu_store.Add("Study Place", context_module_menu_list);

			ArrayList context_tailor_menu_list = CreateNewMenuItems();
			menu_store.Add("New", context_tailor_menu_list);

			ArrayList edit_context_module_menu_list = CreateEditContextMenuItems();
			menu_store.Add("Edit", edit_context_module_menu_list);

			ArrayList shelf_context_module_menu_list = CreateShelfContextMenuItems();
			menu_store.Add("Shelf", shelf_context_module_menu_list);
		}
	}//class end
}//namespace end
