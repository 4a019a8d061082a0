/*
 * Holds either a collection's header fields or one node's fields, and writes and reads each set as
 * a binary record with BinaryWriter and BinaryReader. The two records hold different fields, and
 * has_child is the only one in both. Each Read method reads the fields in exactly the order its
 * Write method writes them, so changing one order without the other breaks the reading of files
 * written before. Read failures become a false result instead of an exception. The class is also
 * Serializable, with the tailored pieces left out of that form.
 */
using System;
using System.IO;
using System.Collections;

namespace DalvaVel
{
	/// <summary>
	/// Data of one collection header or one node of a collection, and its record in the library
	/// (.ks) file: a header record is followed by GetCount() data records in writing order.
	/// </summary>
	[Serializable]
	public class NodeData
	{
		// header
		private string				title;
		private string				author;
		private string				description;
		private DateTime			date;
		private string				categories;
		private string				keywords;
		private bool				is_default;
		private bool				is_protected;
		private string				protection_key;
		private bool				is_view_locked;
		private COLLECTIONTYPE		collection_type;
		/// <summary>
		/// Number of data records after the header in the file; ReadHeader rejects a negative
		/// value.
		/// </summary>
		private short				count;
		// node
		private string				location_name;
		private string				location_url;
		private string				notes;
		private string				comments;
		private bool				is_home;
		private bool				has_child;
		private bool				has_sibling;
		private VIEWTYPE			view_type;
		private VIEWCOLUMNS			view_columns;
		private VIEWORIENTATION		view_orientation;
		private VIEWCHARACTER		view_character;
		private short				width;
		private short				height;
		/// <summary>
		/// Left out of serialization, so after deserialization it is null; GetTailoredData replaces
		/// that null with an empty list.
		/// </summary>
		[NonSerialized]
		private ArrayList			tailored_data;
		private string				style_sheet_name;

		/// <summary>
		/// Every string starts non-empty or empty, never null, since BinaryWriter.Write throws on a
		/// null string. The layout defaults are two columns, VO_VERTICAL, a normal control panel
		/// and 400 by 300.
		/// </summary>
		public NodeData()
		{
			title				= "Untitled";
			author				= "";
			description			= "";
			date				= DateTime.Now;
			categories			= "";
			keywords			= "";
			protection_key		= "";
			collection_type		= COLLECTIONTYPE.OBROTO_Collection;
			location_name		= "";
			location_url		= "";
			notes				= "";
			comments			= "";
			view_type			= VIEWTYPE.DEFAULT;
			view_columns		= VIEWCOLUMNS.TWO;
			view_orientation	= VIEWORIENTATION.VO_VERTICAL;
			view_character		= VIEWCHARACTER.VC_NORMAL;
			width				= 400;
			height				= 300;
			tailored_data		= new ArrayList();
			style_sheet_name	= "obroto_default.css";
		}

		public string GetTitle() { return title; }
		public void SetTitle(string str) { title = str; }
		public string GetAuthor() { return author; }
		public void SetAuthor(string str) { author = str; }
		public string GetDescription() { return description; }
		public void SetDescription(string str) { description = str; }
		/// <summary>
		/// The date is given as text in the current culture's default format, and SetDate can only
		/// set it to now.
		/// </summary>
		public string GetDate() { return date.ToString(); }
		public void SetDate() { date = DateTime.Now; }
		public string GetCategories() { return categories; }
		public void SetCategories(string str) { categories = str; }
		public string GetKeywords() { return keywords; }
		public void SetKeywords(string str) { keywords = str; }
		public bool IsDefault() { return is_default; }
		public void SetDefault(bool yes) { is_default = yes; }
		public bool IsCollectionProtected() { return is_protected; }
		public void SetCollectionProtected(bool yes) { is_protected = yes; }
		public string GetCollectionProtectionKey() { return protection_key; }
		public void SetCollectionProtectionKey(string key) { protection_key = key; }
		public bool IsCollectionViewLocked() { return is_view_locked; }
		public void SetCollectionViewLocked(bool yes) { is_view_locked = yes; }
		public COLLECTIONTYPE GetCollectionType() { return collection_type; }
		public void SetCollectionType(COLLECTIONTYPE type) { collection_type = type; }
		public short GetCount() { return count; }
		public void SetCount(short cnt) { count = cnt; }

		public string GetLocationName() { return location_name; }
		public void SetLocationName(string str) { location_name = str; }
		public string GetLocationUrl() { return location_url; }
		public void SetLocationUrl(string str) { location_url = str; }
		public string GetNotes() { return notes; }
		public void SetNotes(string str) { notes = str; }
		public string GetComments() { return comments; }
		public void SetComments(string str) { comments = str; }
		public bool IsHome() { return is_home; }
		public void SetHome(bool yes) { is_home = yes; }
		public bool HasChild() { return has_child; }
		public void SetChild(bool yes) { has_child = yes; }
		public bool HasSibling() { return has_sibling; }
		public void SetSibling(bool yes) { has_sibling = yes; }
		public VIEWTYPE GetViewType() { return view_type; }
		public void SetViewType(VIEWTYPE type) { view_type = type; }
		public VIEWCOLUMNS GetViewColumns() { return view_columns; }
		public void SetViewColumns(VIEWCOLUMNS cols) { view_columns = cols; }
		public VIEWORIENTATION GetViewOrientation() { return view_orientation; }
		public void SetViewOrientation(VIEWORIENTATION orient) { view_orientation = orient; }
		public VIEWCHARACTER GetViewCharacter() { return view_character; }
		public void SetViewCharacter(VIEWCHARACTER chr) { view_character = chr; }
		public short GetWidth() { return width; }
		public void SetWidth(short wdth) { width = wdth; }
		public short GetHeight() { return height; }
		public void SetHeight(short hght) { height = hght; }
		public string GetStyleSheetName() { return style_sheet_name; }
		public void SetStyleSheetName(string str) { style_sheet_name = str; }

		// the cut pieces of a tailored page, never null
		public ArrayList GetTailoredData()
		{
			if(tailored_data == null)
				tailored_data = new ArrayList();
			return tailored_data;
		}
		/// <summary>
		/// The list is stored as given; a null one becomes an empty list at the next
		/// GetTailoredData.
		/// </summary>
		public void SetTailoredData(ArrayList list)
		{
			tailored_data = list;
		}

		public void WriteHeader(BinaryWriter bw)
		{
			// The date is written as its tick count, the collection type as an int and count as a
			// short, so ReadHeader must use ReadInt64, ReadInt32 and ReadInt16 at those places.
			bw.Write(title);
			bw.Write(author);
			bw.Write(description);
			bw.Write(date.Ticks);
			bw.Write(categories);
			bw.Write(keywords);
			bw.Write(is_default);
			bw.Write(is_protected);
			bw.Write(protection_key);
			bw.Write(is_view_locked);
			bw.Write((int)collection_type);
			bw.Write(count);
			bw.Write(has_child);
		}

		// false on a short or broken file
		public bool ReadHeader(BinaryReader br)
		{
			// False unless every field was read; after an exception the fields already read keep
			// their new values.
			bool status = false;
			try
			{
				title			= br.ReadString();
				author			= br.ReadString();
				description		= br.ReadString();
				date			= new DateTime(br.ReadInt64());
				categories		= br.ReadString();
				keywords		= br.ReadString();
				is_default		= br.ReadBoolean();
				is_protected	= br.ReadBoolean();
				protection_key	= br.ReadString();
				is_view_locked	= br.ReadBoolean();
				collection_type	= (COLLECTIONTYPE)br.ReadInt32();
				count			= br.ReadInt16();
				has_child		= br.ReadBoolean();
				// A negative count fails the header even when every read worked; for example, a
				// count of −1 gives false.
				status			= (count >= 0);
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e.Message);
			}
			return status;
		}

		public void WriteData(BinaryWriter bw)
		{
			bw.Write(location_name);
			bw.Write(location_url);
			bw.Write(notes);
			bw.Write(comments);
			bw.Write(is_home);
			bw.Write(has_child);
			bw.Write(has_sibling);
			bw.Write((int)view_type);
			bw.Write((int)view_columns);
			bw.Write((int)view_orientation);
			bw.Write((int)view_character);
			bw.Write(width);
			bw.Write(height);
			// Pieces go as a count followed by one CutPieceInfo record each; reading them through
			// GetTailoredData makes a null list write a count of 0.
			ArrayList pieces = GetTailoredData();
			bw.Write(pieces.Count);
			foreach(CutPieceInfo cpi in pieces)
				cpi.WriteData(bw);
			bw.Write(style_sheet_name);
		}

		// false on a short or broken file
		public bool ReadData(BinaryReader br)
		{
			bool status = false;
			try
			{
				location_name		= br.ReadString();
				location_url		= br.ReadString();
				notes				= br.ReadString();
				comments			= br.ReadString();
				is_home				= br.ReadBoolean();
				has_child			= br.ReadBoolean();
				has_sibling			= br.ReadBoolean();
				view_type			= (VIEWTYPE)br.ReadInt32();
				view_columns		= (VIEWCOLUMNS)br.ReadInt32();
				view_orientation	= (VIEWORIENTATION)br.ReadInt32();
				view_character		= (VIEWCHARACTER)br.ReadInt32();
				width				= br.ReadInt16();
				height				= br.ReadInt16();
				int pieces			= br.ReadInt32();
				// These early returns give false without reaching the catch. A negative count
				// leaves tailored_data as it was, while a failing piece leaves the new list
				// holding the pieces read so far.
				if(pieces < 0)
					return false;
				tailored_data		= new ArrayList();
				for(int i = 0; i < pieces; i++)
				{
					CutPieceInfo cpi = new CutPieceInfo();
					if(!cpi.ReadData(br))
						return false;
					tailored_data.Add(cpi);
				}
				// The style sheet name follows the pieces, so it is read only after every piece
				// has been read.
				style_sheet_name	= br.ReadString();
				status				= true;
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e.Message);
			}
			return status;
		}
	}
}
