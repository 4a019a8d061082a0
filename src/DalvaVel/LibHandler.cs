/*
 * Keeps the library file as a binary sequence of groups, each a header record followed by the
 * number of data records the header gives, and moves it between disk, memory, a Windows Forms
 * TreeNode tree and a ListView. InitializeData must run first, since it sets the library and
 * backup paths that the parameterless readers, writers and backup methods use.
 * DoKSFileInitialization opens the file, writing a default group when the file is missing.
 * LoadData or LoadDataFailSafe turns the stream into one ArrayList per group, ConvertIntoTree
 * rebuilds a group's tree from its child and sibling flags, and WriteLibItem writes a tree back in
 * the same order. Every open method also stores its stream in fs, replacing the one before.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Windows.Forms;
namespace DalvaVel
{
	/// <summary>
	/// Writes Reads and Performs Modifications on the Library File
	/// </summary>
	public class LibHandler
	{
        bool head_written;
		/// <summary>
		/// Result of the most recent load; each LoadData or LoadDataFailSafe call replaces it.
		/// </summary>
		ArrayList ks_item_list;
		string ks_file_name;
		string ks_backup_fname;
		string ks_backup_path;
		/// <summary>
		/// Stream behind the reader or writer most recently returned by any open method.
		/// </summary>
		FileStream fs;
		//reference variables
		ListView libListView;
		Configurations preferences;
		public LibHandler()
		{
			ks_backup_path = "";
		}
		/// <summary>
		/// Returns the text after the last backslash, e.g. "C:\\lib\\my.ks" gives "my.ks". With no
		/// backslash the index is 0 and the whole string comes back; an empty string or one ending
		/// in a backslash gives null.
		/// </summary>
		private string GetFileName(string fname)
		{
			string name=null;
			int n_ind = fname.LastIndexOf("\\")+1;
			if(n_ind < fname.Length)
			{
				name = fname.Substring(n_ind);
			}
			return name;
		}	
		public void InitializeData(ListView lv,Configurations pref)
		{
			libListView = lv;
			preferences = pref;
			// Resolved against the working directory at the time of this call, not where the
			// program lives.
			ks_backup_path = Directory.GetCurrentDirectory() + "\\backup\\";
			ks_file_name = preferences.GetKSFileName();
			string ksfname = this.GetFileName(ks_file_name);
			// A null name concatenates as empty, giving "...\\backup\\.bks".
			ks_backup_fname = ks_backup_path + ksfname + ".bks";
		}
		public void SetKSFileName(string file_name)
		{
			String.Copy(file_name);
		}//no use
		/// <summary>
		/// Derives the name the same way as InitializeData but joins it to ks_backup_path as it
		/// stands, which is an empty string until InitializeData has run.
		/// </summary>
		public void SetKSBackupFileName(string file_name)
		{	
			ks_backup_fname = "";
			string ksfname = null;
			int n_ind = file_name.LastIndexOf("\\")+1;
			if(n_ind < file_name.Length)
			{
				ksfname = file_name.Substring(n_ind);
			}
			ks_backup_fname = ks_backup_path + ksfname + ".bks";
		}

		/// <summary>
		/// Returns null when the file is missing or cannot be opened; the caller owns the reader
		/// and must close it.
		/// </summary>
		public BinaryReader GetFileReader(string ks_fname)
		{
			BinaryReader reader=null;
			if (File.Exists(ks_fname))
			{
				try
				{
					FileStream f = File.OpenRead(ks_fname);
					fs = f;
					reader = new BinaryReader(f);							
				}
				catch(Exception e)
				{
					Console.Error.WriteLine(e.Message);
					Console.Error.WriteLine("Failed to read from file");
				}
			}
			return reader;
		}
		/// <summary>
		/// Unlike the public overload, an open failure ends the process with code -1, so null here
		/// means only that the file does not exist.
		/// </summary>
		private BinaryReader GetFileReader()
		{
			BinaryReader reader=null;
			if(File.Exists(ks_file_name))
			{
				try
				{
					FileStream f = File.OpenRead(ks_file_name);
					fs = f;
					reader = new BinaryReader(f);							
				}
				catch(Exception e)
				{
					Console.Error.WriteLine(e.Message);
					Console.Error.WriteLine("Failed to read from file");
					Environment.Exit(-1);
				}
			}
			return reader;
		}
		/// <summary>
		/// Creates only a new file; if the name already exists it returns null rather than
		/// overwriting.
		/// </summary>
		public BinaryWriter NewFileWriter(string ks_ex_filename)
		{
			BinaryWriter writer=null;
			if( !File.Exists(ks_ex_filename) )
			{
				try
				{
					FileStream f = File.Create(ks_ex_filename);
					fs = f;
					writer = new BinaryWriter(f);
				}
				catch(Exception e)
				{
					Console.Error.WriteLine(e.Message);
					Console.Error.WriteLine("Failed to create a file");
					Environment.Exit(-3);
				}
			}
			return writer;

		}
		public BinaryWriter NewFileWriter()
		{
			BinaryWriter writer=null;
			if( !File.Exists(ks_file_name) )
			{
				try
				{
					FileStream f = File.Create(ks_file_name);
					fs = f;
					writer = new BinaryWriter(f);
				}
				catch(Exception e)
				{
					Console.Error.WriteLine(e.Message);
					Console.Error.WriteLine("Failed to create a file");
					Environment.Exit(-3);
				}
				
			}
			return writer;
		}

		/// <summary>
		/// Copies the library next to itself with ".bk" appended, overwriting an earlier copy; a
		/// missing library gives false without copying.
		/// </summary>
		private bool MakeCurrentKSFileBackup()
		{
			string backup="";
			bool status = false;
			try
			{
				if( File.Exists(ks_file_name) )
				{
					
					backup = ks_file_name + ".bk";
					File.Copy(ks_file_name,backup,true);
					status = true;
				}

			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e.Message);
			}
			return status;
		}
		public bool MakeKSFileBackup()
		{
			bool status = false;
			try
			{
				// File.Copy throws when the backup directory does not exist, which lands in the
				// catch and returns false.
				File.Copy(ks_file_name, ks_backup_fname, true);
				status = true;
			}
			catch(Exception e)
			{
				Console.Out.WriteLine(e.Message);
				status = false;
			}
			return status;
		}
		public bool StartUpKSFileBackup()
		{
			bool status = false;
			try
			{
				// Same copy as MakeKSFileBackup, kept as a separate entry point for the copy taken
				// at start-up.
				File.Copy(ks_file_name, ks_backup_fname, true);
				status = true;
			}
			catch(Exception e)
			{
				Console.Out.WriteLine(e.Message);
				status = false;
			}		
			return status;
		}
		public BinaryWriter OpenFileWriter(string fname)
		{//opens a file for writing
			BinaryWriter writer=null;
			try
			{
				// File.Create truncates an existing file, so the old contents are gone as soon as
				// this returns.
				FileStream f = File.Create(fname,1024);
				fs = f;
				writer = new BinaryWriter(f);
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e.ToString());
				Console.Error.WriteLine("Failed to write on a file");
			}
			return writer;
		}
		public BinaryWriter OpenFileWriter()
		{//opens a file for writing
			BinaryWriter writer=null;
			// Only rewrites an existing library, truncating it; a missing file returns null, and a
			// failure exits with code -2.
			if( File.Exists(ks_file_name) )
			{
				try
				{
					FileStream f = File.Create(ks_file_name,1024);
					fs = f;
					writer = new BinaryWriter(f);
				}
				catch(Exception e)
				{
					Console.Error.WriteLine(e.ToString());
					Console.Error.WriteLine("Failed to write on a file");
					Environment.Exit(-2);
				}
			}
			return writer;
		}
		/// <summary>
		/// Reads from the reader's current position to the end of the stream; an already-exhausted
		/// stream yields an empty list. Each element is an ArrayList whose index 0 is the header
		/// and whose remaining entries are its data records.
		/// </summary>
		public ArrayList LoadData( BinaryReader reader )
		{//loads the ks file into memory
			ks_item_list = new ArrayList();
			if(reader.BaseStream.Position < reader.BaseStream.Length) 
			{
				do
				{
					NodeData nd = new NodeData();
					if( nd.ReadHeader(reader) )
					{
						ArrayList nd_arr = new ArrayList();
						nd_arr.Add(nd);
						// The header's count excludes the header itself, so a count of 0 produces
						// a one-element group.
						if(0 < nd.GetCount() )
						{
							int index = 0;
							do
							{
								NodeData tnd = new NodeData();
								if( !tnd.ReadData(reader) )
								{
									Console.Error.WriteLine("data file is corrupted");
									Environment.Exit(-6);
								}
								nd_arr.Add(tnd);
								index = index + 1;
							}while(index < nd.GetCount());
						}
						ks_item_list.Add(nd_arr);
					}
					else
					{
						Console.Error.WriteLine("initial read operation failed");
						Environment.Exit(-7);
					}
				}while(reader.BaseStream.Position < reader.BaseStream.Length);
			}
			return ks_item_list;		
		}
		/// <summary>
		/// Same parsing as LoadData, but a bad record returns null instead of exiting, leaving the
		/// partly built list in ks_item_list.
		/// </summary>
		public ArrayList LoadDataFailSafe(BinaryReader reader)
		{//loads the ks file into memory
			ks_item_list = new ArrayList();
			if(reader.BaseStream.Position < reader.BaseStream.Length) 
			{
				do
				{
					NodeData nd = new NodeData();
					if( nd.ReadHeader(reader) )
					{
						ArrayList nd_arr = new ArrayList();
						nd_arr.Add(nd);
						if(0 < nd.GetCount() )
						{
							int index = 0;
							do
							{
								NodeData tnd = new NodeData();
								if( !tnd.ReadData(reader) )
								{
									Console.Error.WriteLine("data file is corrupted");
									return null;
								}
								nd_arr.Add(tnd);
								index = index + 1;
							}while(index < nd.GetCount());
						}
						ks_item_list.Add(nd_arr);
					}
					else
					{
						Console.Error.WriteLine("initial read operation failed");
						return null;
					}
				}while(reader.BaseStream.Position < reader.BaseStream.Length);
			}
			return ks_item_list;		
		}
		/// <summary>
		/// Writes one group: a header with count 2, a "DalvaVel" node flagged as having a child,
		/// and a "Home Page" node with no child or sibling. ConvertIntoTree reads this back as
		/// header, then DalvaVel under it, then Home Page under DalvaVel.
		/// </summary>
		private bool CreateFirstEntryInKS(BinaryWriter br)
		{
			bool status = true;
			try
			{
				NodeData nd;
				nd = new NodeData();
				nd.SetDefault(true);
				nd.SetHome(true);
				nd.SetCount(2);
				nd.SetChild(true);
				nd.WriteHeader(br);
				nd = new NodeData();
				nd.SetChild(true);
				nd.SetViewType(VIEWTYPE.LARGEICON);
				nd.SetLocationName("DalvaVel");
				nd.WriteData(br);
				nd = new NodeData();
				nd.SetHome(true);
				nd.SetLocationName("Home Page");
				nd.SetLocationUrl("http://www.homepage.example");
				nd.WriteData(br);
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("failed to create entry");
				status = false;
			}
			return status;
		}
		/// <summary>
		/// On return the reader is positioned at the start of the file, ready for LoadData.
		/// </summary>
		public BinaryReader DoKSFileInitialization()
		{
			bool status = true;
			BinaryReader read =  GetFileReader();
			if( read == null)
			{
				BinaryWriter wr = NewFileWriter();
				if (wr == null)
				{
					Console.Error.WriteLine("Failed to create data file");
					Environment.Exit(-4);
				}
				// status is still true here, so this branch runs when the default entry was
				// written; the writer is closed before reopening so the data is flushed and the
				// file is not held open twice.
				if(CreateFirstEntryInKS(wr) == status)
				{
					wr.Close();
					read = GetFileReader();
					if( read ==null)
					{
						Console.Error.WriteLine("Could'nt read basic KS file");
						Environment.Exit(-5);
					}
				}
				else
				{
					Console.Error.WriteLine("Could not create a basic KS file");
					Environment.Exit(-8);
				}
			}
			return read;
		}
		
		private TreeNode GetNewTreeNode( NodeData tag_node )
		{
			TreeNode new_node = new TreeNode();
			new_node.Text = tag_node.GetLocationName();
			new_node.Tag = tag_node;
			// A record with an empty URL shows as a folder, otherwise as a page; the home flag
			// overrides both.
			if( tag_node.GetLocationUrl().Equals("") )
				new_node.ImageIndex = (int)TV_IMAGE.FOLDER;
			else
				new_node.ImageIndex = (int)TV_IMAGE.PAGE;
			if( tag_node.IsHome() )
				new_node.ImageIndex = (int)TV_IMAGE.HOME;
			return new_node; 
		}
		/// <summary>
		/// Parser states for ConvertIntoTree, naming what the next record is expected to be
		/// relative to the previous one.
		/// </summary>
		const int NO_OP=0,EXP_CHILD=1,EXP_CHL_OR_SBL=2,EXP_SBL=3;
		/// <summary>
		/// Rebuilds a pre-order record list. A node with a child and a sibling is pushed so its
		/// sibling can be attached after its subtree ends; a node with neither ends a branch, so
		/// the next record is a sibling of the most recently pushed node. E.g. records H, A(child,
		/// sibling), A1(none), B(none) give H with children A and B, with A1 under A.
		/// </summary>
		public TreeNode ConvertIntoTree( ArrayList nd_arr )
		{//convert the array list of NodeData to TreeNode object, and
		 //returns the head of the TreeNode
			TreeNode head=null,new_node=null,prev_node=null,parent_node=null;
			int expecting = NO_OP;
			ArrayList stack = new ArrayList();
			foreach( NodeData data in nd_arr )
			{
				new_node = this.GetNewTreeNode(data);
				if(expecting == NO_OP)
				{
					parent_node = new_node;
					head = new_node;
				}
				else if(expecting == EXP_CHILD)
				{
					prev_node.Nodes.Add(new_node);
					parent_node = prev_node;
				}
				else if(expecting == EXP_CHL_OR_SBL)
				{
					parent_node.Nodes.Add(new_node);
				}
				else if(expecting == EXP_SBL)
				{
					// Pops the node whose sibling was deferred; the new node joins that node's
					// parent.
					prev_node = (TreeNode)stack[stack.Count-1];
					stack.RemoveAt(stack.Count-1);
					parent_node = prev_node.Parent;
					parent_node.Nodes.Add(new_node);
				}
				if(data.HasChild() && data.HasSibling())
				{
					expecting = EXP_CHILD;
					stack.Add( new_node );
				}
				else if(data.HasChild())
				{
					expecting = EXP_CHILD;
				}
				else if(data.HasSibling())
				{	
					expecting = EXP_CHL_OR_SBL;
				}
				else
				{
					expecting = EXP_SBL;
				}
				prev_node = new_node;
			}
			return head;

		}
		/// <summary>
		/// Inverse of ConvertIntoTree: writes the head as a header, then each node with flags taken
		/// from whether it has a first child and a next sibling. A node with both recurses into its
		/// children before continuing with its sibling, matching the stack used when reading.
		/// </summary>
		public void WriteLibItem( BinaryWriter writer, TreeNode tn, bool header_written )
		{//write the treenode in writing order into the file
			NodeData nd;
			for(;;)
			{
				nd = (NodeData)tn.Tag;
				if( !header_written )
				{
					// Counts every node below the head at all depths, which is the number of data
					// records that follow, so LoadData reads exactly this group.
					nd.SetCount((short)tn.GetNodeCount(true));
					nd.SetChild(true);
					nd.WriteHeader(writer);
					header_written = true;
					tn = tn.FirstNode;
					if( tn == null )		// a collection with no headings is its header alone
						break;
				}
				else if( tn.FirstNode != null && tn.NextNode != null )
				{
					nd.SetChild(true);
					nd.SetSibling(true);
					nd.WriteData(writer);
					// The recursive call ends at the last leaf of this subtree, after which the
					// loop resumes with the sibling.
					this.WriteLibItem(writer,tn.FirstNode,true);
					header_written = true;
					tn = tn.NextNode;
				}
				else if( tn.FirstNode != null && tn.NextNode == null )
				{
					nd.SetChild(true);
					nd.SetSibling(false);
					nd.WriteData(writer);
					header_written = true;
					tn = tn.FirstNode;
				}
				else if( tn.FirstNode == null && tn.NextNode != null )
				{
					nd.SetChild(false);
					nd.SetSibling(true);
					nd.WriteData(writer);
					header_written = true;
					tn = tn.NextNode;
				}
				else if( tn.FirstNode == null && tn.NextNode == null)
				{//it is the leaf node
					nd.SetChild(false);
					nd.SetSibling(false);
					nd.WriteData(writer);
					break;
				}
			}
		}
		private void DeleteNodeData( TreeNode tnd )
		{
			// Walks every node under and after tnd depth first, recursing into children and
			// looping across siblings.
			for(;;)
			{
				if( tnd.FirstNode != null )
					DeleteNodeData(tnd.FirstNode);
				if( tnd.NextNode == null )
					break;
				tnd = tnd.NextNode;
			}
		}
		public void RemoveAllListViewItems(ListView lvw)
		{
			ListView.ListViewItemCollection itc =  lvw.Items;
			
			foreach( object obj in itc)
			{	
				ListViewItem lvwi = obj as ListViewItem;
				itc.Remove(lvwi);
			}

		}

		/// <summary>
		/// Adds one list item per collection head; its Tag holds the TreeNode so the tree can be
		/// reached from the selected item.
		/// </summary>
		public void DisplayInLibView(TreeNode head)
		{
			NodeData nd = (NodeData)head.Tag;
			ListViewItem lvi= new ListViewItem();
			lvi.Text = nd.GetTitle();
			lvi.Tag = head;
			lvi.ImageIndex = (int)nd.GetCollectionType();
			if(nd.IsCollectionProtected())
				lvi.StateImageIndex = 0;
			// When a collection is both protected and view-locked, state image 1 replaces 0.
			if(nd.IsCollectionViewLocked())
				lvi.StateImageIndex = 1;
			libListView.Items.Add(lvi);
		}


	}
}
