#region Using directives

using System;

using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Collections;

#endregion


namespace DalvaVel
{
//**********************************************************************************
//This class encapsulate the tailored page generation algorithm.
//**********************************************************************************

public class TPEngine : IDisposable{
	  private ManualResetEvent MREvent;
	  private Hashtable TPagesInProgress ;
	 
	 
	  #region  Constructor

	  public TPEngine()
     	    {
		  this.MREvent = new ManualResetEvent (false);
		  this.TPagesInProgress = new Hashtable ();
	       }
	  #endregion Constructor

	  //This method checks whether all busy bees are fed.
	  //the bool returned indicates whether all bees are fed

	 private bool AreBusyBeesFed (ArrayList busy_bees)
	  {
		IEnumerator b_bee_enum;
		bool busy_bees_fed =  true;

		 b_bee_enum = busy_bees.GetEnumerator () ;
		 
		 if (b_bee_enum.MoveNext ())
		   {
		      do
		        {
		           if (!((BB) b_bee_enum.Current).IsFed ())
			    {
				busy_bees_fed = false;
			    }

		        } while (b_bee_enum.MoveNext ());
		    }

		return busy_bees_fed;
	   }//AreBusyBeesFed ends

	  //This static method is queued on the thread pool and lets a bee fetch its honey

	  private static void FlyAround (Object abee)
	    {
		  ((BB) abee).IsFeelingHungry ();
		  return;
	     }//FlyAround ends

	  //This method validates vss elements found in documents; every tag is accepted

	  private bool ValidateVSSTag (string vss_str)
	    {
		return true;
	     }//ValidateVSSTag ends

	  //returns the numeric part of a pixel value such as "10px" or "10"; none gives 0

	  private int GetValue (string str)
	    {
		int i =  0;
		if (str == null || str.Trim ().Equals (""))
		   return 0;
		i = str.IndexOf ("px");
		if (i == -1)
		   i = str.Length;
		return Convert.ToInt32 (str.Substring (0, i));
	     }

	   //Webbrowser control returns a concatenated string instead of standalone HTML elements.
	   //This method extracts an element's attribute value
	private string GetAttribute (string str, string name)
	     {
	       int i, j;
		int indx1;
		String val;

		val = null;

		for (indx1 = 0; (indx1 < str.Length); indx1++)
		    {
		     if (str.Substring (indx1).StartsWith (name))
		      {
		       i = name.Length + indx1;
                       val = str.Substring (i);
			    if (!val.StartsWith ("\""))
			      {
			         while (!val.StartsWith ("\""))
				   {
			               if (val.StartsWith (":"))
				        {
				          j = i + 1;
				          int semi = str.IndexOf (";", j);
				          return str.Substring (j, semi - i - 1);
				        }
				      i++;
                                    val = str.Substring (i);
				   }
			       }

			    j = i + 1;
			    int  k = str.IndexOf ("\"", j);
			    return str.Substring (j, k - i - 1);
	                }
		     }//for ends
		      
		     if (val != null)
		        val = val.Trim ();//removing leading and trailing whitespace
		     return val; //it can return null too
		 }//GetAttribute ends

	//This method returns cut and paste info from the supplied HTML element
	private CutPieceInfo GetCpi (HtmlElement elmnt)
	   {
		string src_str;
		string pixel_height_str;
		string pixel_width_str;
		string id_str;
		string pxl_tp_str;
		string pxl_lft_str;

		CutPieceInfo cpi = new CutPieceInfo ();
              src_str = elmnt.GetAttribute ("src");
		id_str = elmnt.GetAttribute ("id");
		pxl_lft_str = elmnt.GetAttribute ("left");
		pxl_tp_str = elmnt.GetAttribute ("top");
		pixel_width_str = elmnt.GetAttribute ("width");
		pixel_height_str = elmnt.GetAttribute ("height");

		cpi.SetDocUrl (src_str);
		cpi.SetElementID (id_str);

		int top;
		int left;

		//top left coordinates in cpi are encoded in the destination or output html doc  
		top =  GetValue (pxl_tp_str);
		left =  GetValue (pxl_lft_str);

		cpi.SetDstnLocation (new Point (left, top));

		int height;
		int width;

		height = GetValue (pixel_height_str);
		width = GetValue (pixel_width_str);

		cpi.SetSize (height, width);

		//fetch domain
		Uri uri = new Uri (cpi.GetDocUrl());
		cpi.SetDomain (uri.Host);

		return cpi;
	   }//GetCpi ends

	//the sub string parameter has the same format as the output of HtmlElement.OuterHtml
	private CutPieceInfo GetCpi (string str)
	   {
		string src_str;
		string pixel_height_str;
		string pixel_width_str;
		string id_str;
		string pxl_tp_str;
		string pxl_lft_str;

		CutPieceInfo cpi = new CutPieceInfo ();
              src_str = GetAttribute (str, "src");
		id_str = GetAttribute (str, "id");
		pxl_lft_str = GetAttribute (str, "left");
		pxl_tp_str = GetAttribute (str, "top");
		pixel_width_str = GetAttribute (str, "width");
		pixel_height_str = GetAttribute (str, "height");

		cpi.SetDocUrl (src_str);
		cpi.SetElementID (id_str);

		int top;
		int left;

		top =  GetValue (pxl_tp_str);
		left =  GetValue (pxl_lft_str);


		//cpi encodes locations of left corner as output or destination doc locations (not the source ones) 
		cpi.SetDstnLocation (new Point (left, top));

		int height;
		int width;

		height = GetValue (pixel_height_str);
		width = GetValue (pixel_width_str);

		cpi.SetSize (height, width);

		return cpi;
	   }//GetCpi ends

	//This method extracts multiple instances of VSS tags
	private ArrayList ExtractCutPieces (HtmlDocument doc)
	  {
		IEnumerator	vss_enum;
	      CutPieceInfo cut_piece;
		HtmlElement	elmnt;

		ArrayList cut_paste_list = new ArrayList ();

		vss_enum =  doc.GetElementsByTagName ("VSS").GetEnumerator ();


		if (vss_enum.MoveNext ())
		    {
			do
			   {
				elmnt =  (HtmlElement) vss_enum.Current;
				cut_piece = GetCpi (elmnt);
				if (cut_piece != null)
				  {
					cut_paste_list.Add (cut_piece);
				   }
		          }while (vss_enum.MoveNext ());
		     }//if ends

		 return cut_paste_list;
	   }//ExtractCutPieces ends

	//displays an empty tailored page message in the destination document
	private void DisplayMessage (WebBrowser br)
	  {
		HtmlDocument dest_doc;
		HtmlElement elmnt;

		dest_doc = br.Document;

		ClearDocument (dest_doc);

		elmnt = dest_doc.CreateElement ("DIV");
		dest_doc.Body.FirstChild.AppendChild(elmnt);
		
		elmnt.OuterHtml = "<div><div>&nbsp</div>"+
					"<p align=\"center\"><Strong>Tailored Page</Strong> </p>"+
					"<div></div>"+

		"<p align=\"center\">&nbsp&nbsp&nbsp&nbsp This is an empty Tailored Page.</p>" +

					"</div>";

		return;		
	   }//DisplayMessage ends

	public void FetchTailoredPage (WebBrowser br,  Panel ind_pnl, ComboBox cmbo_bx)
	  {
		ArrayList cut_list;

		cut_list = ExtractCutPieces (br.Document);
		
		
		if (cut_list.Count > 0)
		    FetchTailoredComponents (br, cut_list, ind_pnl, cmbo_bx);

		return;
	    }//FetchTailoredPage

	// Collects contents and integrates the retrieved fragments into the output page
	// the following algorithm is used 
	// 1. for each cut ARRAYLIST element, a generic bee is created and provided the governing cut
	// 2. generic bee is queued on the thread pool and sent to fetch honey
	// 3. honey is collected upon the return of the generic bee
	// 4. cut is pasted into the output page while there is something more to do

	public void FetchTailoredPage (WebBrowser br, ArrayList pieces,  Panel ind_pnl, ComboBox cmbo_bx)
	   {
		ArrayList busy_bees;
		BB cut_u_paste_b ;
		IEnumerator cpi_enum;

		if (pieces.Count == 0)
		   {
			DisplayMessage (br);
			return;
		    }


		busy_bees = new ArrayList ();

		cpi_enum =  pieces.GetEnumerator ();

		if (cpi_enum.MoveNext ())
		     {
			do
			   {
				cut_u_paste_b = new BB ((CutPieceInfo) cpi_enum.Current, MREvent, ind_pnl, cmbo_bx);

				ThreadPool.QueueUserWorkItem (new WaitCallback (FlyAround), cut_u_paste_b);
				busy_bees.Add (cut_u_paste_b);
				
		          }while (cpi_enum.MoveNext ());
		      }//if ends

		ClearDocument (br.Document);

		if (busy_bees.Count > 0)
		  {
			do
			  {
				MREvent.WaitOne ();
				MREvent.Reset();
				CollectHoney (br, busy_bees);
				if (AreBusyBeesFed (busy_bees))	// the rest were fed before the reset: no signal is left for them
					MREvent.Set ();

			  } while (busy_bees.Count > 0);
		  }
		
		return;
	   }//FetchTailoredPage ends
	 
	 private void FetchTailoredComponents (WebBrowser br, ArrayList cut_list,  Panel ind_pnl, ComboBox cmbo_bx)
	   {
		ArrayList busy_bees;
		BB cut_u_paste_b ;
		IEnumerator cpi_enum;
		CutPieceInfo cpi;

		if (cut_list.Count == 0)
		   {
			return;
		    }


		busy_bees = new ArrayList ();

		cpi_enum =  cut_list.GetEnumerator ();

		if (cpi_enum.MoveNext ())
		     {
			do
			   {
				cpi = (CutPieceInfo) cpi_enum.Current;
				cut_u_paste_b = new BB (cpi, MREvent, ind_pnl, cmbo_bx);

				ThreadPool.QueueUserWorkItem (new WaitCallback (FlyAround),
                                                                  cut_u_paste_b);
				busy_bees.Add (cut_u_paste_b);
				
		          }while (cpi_enum.MoveNext ());
		      }//if ends

		if (busy_bees.Count > 0)
		  {
			do
			  {
				MREvent.WaitOne ();
				CollectHoney (br, busy_bees);

			  } while (busy_bees.Count > 0);
		  }
		
		return;
	   }//FetchTailoredComponents ends

	private void CollectHoney (WebBrowser br, ArrayList busy_bees)
	    {
		int i;
		BB abee;
		IEnumerator b_bee_enum;

		i = -1;

		b_bee_enum = busy_bees.GetEnumerator ();

		if (b_bee_enum.MoveNext ())
		  {
		   for (;;)
		      {
	                abee = (BB) b_bee_enum.Current;
			  i++;

			  if (abee.IsFed ())
			    {
				string honey;
				honey = abee.UnloadHoney ();
				
				StoreHoney (br, abee.GetGeneticInfo (), honey);
				
				busy_bees.RemoveAt (i);
				break;
		           }

			 if (!b_bee_enum.MoveNext ())
			    {
				break;
			     } 
		    } //for ends

	       }//if ends

		return;
	    }//CollectHoney ends

	//this method return '../' counts in url
	private short GetPathDepth (String url)
	   {
		short ctr =0;
		int k;

		k = url.IndexOf ("../");

		if (k != -1)
		   {
			do
		           {
				  ctr++;
			          k = url.IndexOf ("../", k+3);
			      }while(k != -1);
		    }//outer if ends

		return ctr;
	     }//GetDepth ends

	//this method return href url location relative to the doc url
	//e.g doc url  ~/abc/xyz/index.htm and doc_str = ../../shared/fsa/scan.js
	// the return value is ~/abc
	private string GetFileLocation (String doc_str, short ctr)
	   {
		short i;
		uint tally;
		
		if (ctr > 0)
		    {
		     tally = (uint)ctr;
		     
		     do
		        {
			    i = (short) doc_str.LastIndexOf ("/");
			    
			    if (i != -1)
			      {
		                 doc_str = doc_str.Substring (0, i);
		              }
			    tally--;
		       }while (tally >0);

		  }//outer if ends
	   
		return doc_str;
	     }

	//this method returns abosulte url by removing all '../'
	//e.g if url = ../../shared/fsa/scan.js and file_loc = 2 then
	// return value would be shared/fsa/scan.js
	private string GetUrlLocation (String url_str, short ctr)
	   {
		uint tally;
		int k;

		if (ctr > 0)
		   {
		    tally = (uint)ctr;
		     
		     do
		        {
			    k = (short) url_str.IndexOf ("../");

			    if (k != -1 )
			       {
		                   url_str = url_str.Substring (k+3);
			      }

			    tally--;
		       }while (tally >0);

		  }//outer if ends
	   
		return url_str;
	    }

	private string AbsoluteURL (string doc_str, string domain_str, string doc_locn_str, int indx1, string tag)
	   {
		
		String change_to;
		int indx2;
		string val;
		short url_depth;

		//get "src tag location and check if imgurs/scripts can be redirected to output shell style"

		indx1 =  doc_str.IndexOf (tag, indx1);//this returns location of src= or href= tags

		if (indx1 == -1)
		  {
			return doc_str;
		   }
		
		indx2 = doc_str.IndexOf ("\"", indx1);
		
		if (indx2 != -1)// " quote found
		  {
	 	     int indx3 =  doc_str.IndexOf ("\"", indx2 + 1); //closing quote position
	         
		     if (indx3 == -1)//quote was there but string terminates without the closing quote
			  return doc_str;
		     
		     if (indx3 == indx2 + 1)// nothing between both "  i.e src= "" type of attribut
		        {
			    return doc_str;
		         }

		     val = doc_str.Substring (indx2 + 1, indx3 - indx2);//contains the file value and its closing quote
		     string copy_val = val;



		     if (("".Equals (val)) || (val.Trim().Contains ("http://")) || (val.Trim().Contains ("https://")))
		        {
			    return doc_str;
		         }
		     
		     if (val.StartsWith ("../"))//check for '../'
		        {
			    url_depth= GetPathDepth (val);
			    val = GetUrlLocation (val, url_depth);
			    doc_locn_str = GetFileLocation (doc_locn_str, url_depth);
			 }

		 	   
		    	 else if (val.StartsWith ("./"))//check for './'
		       	   {
			     	val  = val.Substring (2);
		              }
		         
		         else if (val.StartsWith ("/"))//check for '/'
		           {
				doc_locn_str = "http://"+domain_str;
		           }


		     if (!val.StartsWith ("/"))
		        change_to = doc_locn_str + "/" + val;
		     else
		        change_to = doc_locn_str + val;



	          doc_str = doc_str.Replace (copy_val, change_to);

		  return doc_str;
		}//if ends
		else
		return doc_str;
	  }

	private string Urls2Absolute (string doc_str, string domain_str, string doc_locn_str)
	    {
		int index;
		index = doc_str.IndexOf ("src=", 0);//find index of 1st occurrence of "src="
		
		if (index != -1)
		  {
			do//there exists at least one "src" tag
		          {
			     doc_str = AbsoluteURL (doc_str, domain_str,  doc_locn_str, index, "src=");
			     index = doc_str.IndexOf ("src=", index + 1);
		        }while(index != -1);
		   }
		
		index = doc_str.IndexOf ("href=", 0);

		if (index !=-1)
		  {
			do//there exists at least one "href" tag
		          {
			     doc_str = AbsoluteURL (doc_str, domain_str,  doc_locn_str , index, "href=");
			     index = doc_str.IndexOf ("href=", index + 1);
	                  }while(index != -1);
		   }

		return doc_str;
   	    }//function Urls2Absolute ends

	//freezes cut at locn
	private string AddStyle (CutPieceInfo cpi, string hny_str)
	  {
		int i,tale_1, quote_2, px;
		String style, left_str, top_str, height_str, width_str;
		
		Point locn = cpi.GetDstnLocation();
		top_str = Convert.ToString (locn.Y)+ "px";
		left_str = Convert.ToString (locn.X) + "px";
		height_str = Convert.ToString (cpi.GetHeight() ) + "px";
		width_str = Convert.ToString (cpi.GetWidth() ) + "px";

	
	style =  " style=\"position:absolute; overflow:auto; top:"+top_str+
			"; left:"+left_str+
			"; height:"+height_str+
			"; width:"+width_str +
				  "\" ";
		

		//start adding style in location
		//<td background="./Kirito/Brawl_Kirito_1_a.jpg" width="120" valign="top">
		//or...	<a href="..." target="_blank"> HTML<br>
		//or...	<marquee behavior="alternate" direction="up" id="ghi xyz" width="65" height="90">
		i = hny_str.IndexOf ("<");
		if (i != -1)
		  {
			tale_1 =  hny_str.IndexOf (">", i);  
			px =  hny_str.IndexOf (" ", i);

			quote_2 =0;//we will start inserting info after quote_2  
				
			if (tale_1 ==-1)
			    {
				if (px != -1)
			  	    quote_2 = px;
			     }
			else
			if (px == -1)
			    { 
				//px = -1 therefore ... 0 if
				quote_2 = tale_1;
			      }
			else
			   {
				if (tale_1 < px)
			  	        quote_2 = tale_1;
			        else
			  	   	quote_2 = px +1;
			    }

		     hny_str = hny_str.Insert (quote_2, style);
		   }//if ends


		return hny_str;
	   }//AddStyle () ends

	private string LinksOpenInNewWindow (string hny_str)
	{
		return hny_str.Replace ("\"_top\"", "\"_blank\"");
	}

	private void StoreHoney (WebBrowser br, CutPieceInfo cpi, string honey)
	   {
		HtmlDocument dest_doc;
		HtmlElement cut_and_paste;

		if (honey.Equals (""))
		  return;
		
		dest_doc = br.Document;

		cut_and_paste = dest_doc.CreateElement (cpi.GetType());

		dest_doc.Body.FirstChild.AppendChild(cut_and_paste);
		
		honey =  Urls2Absolute (honey, cpi.GetDomain() ,cpi.GetDocLocation());
		
		honey = AddStyle (cpi, honey);
		honey = honey.Replace ("\"_top\"", "\"_blank\"");
		//open links in new window

		

		cut_and_paste.OuterHtml = honey;
		
		return;
	   }//StoreHoney ends

	//this function clears document before putting new thing in it
	private void ClearDocument (HtmlDocument doc)
       {
	   	
			HtmlElement	elmnt;
			IEnumerator	elmnt_enum;

			elmnt_enum = doc.Body.All.GetEnumerator ();

			if (elmnt_enum.MoveNext ())
		    {
			do
			   {

				elmnt =  (HtmlElement) elmnt_enum.Current;
				if (!elmnt.Equals (doc.Body.FirstChild))
						elmnt.OuterHtml = "";

		          }while (elmnt_enum.MoveNext ());
		     }//if ends
		
		 return;
	}//ClearDocument ends
#region IDisposable Members

    protected virtual void Dispose (bool disposing)
    {
	if (disposing)
	   MREvent.Close ();
    }

    // Follow the Dispose pattern - public nonvirtual. 
    public void Dispose ()
    {
        Dispose(true);
		// Unregister object for finalization. 
	     System.GC.SuppressFinalize (this);
	}


#endregion


   }//class def ends

}//namespace end
