/*
 * Collects absolute URLs from a loaded WinForms HtmlDocument, with GetHTMLLinks walking every
 * element for A tags and GetIMAGELinks for IMG tags. Each match has its attribute value cut out of
 * the element's OuterHtml by plain string search. ValidateLink then resolves that value against
 * the document's Url. Values that cannot be found or resolved are skipped, so the returned
 * ArrayList of strings can be shorter than the tag count and may repeat entries.
 */
using System;
using System.Windows.Forms;
using System.Collections;


public class DocumentAnalyzer: IDisposable
{

    DalvaVel.Configurations preferences;
    ArrayList a_list;

    public DocumentAnalyzer()
	{
	}

    private string ExtractHTMLLink(HtmlElement pLink)
    {

        string med = null;
        string s = pLink.OuterHtml;
        int index = s.IndexOf("href=\"");
        if (index != -1)
        {

            // Moves to the opening quote of the value; for <A href="x.htm"> that quote is at 8,
            // the start is 9, the closing quote is at 14, and the length 14-8-1 gives "x.htm".
            index = s.IndexOf("\"", index);
            if (index != -1)
            {
                int i_lnk_start = index + 1;
                int i_lnk_finish = s.IndexOf("\"", i_lnk_start);
                med = s.Substring(i_lnk_start, i_lnk_finish - index - 1);
            }
        }
        return med;
    }

    private string ExtractIMAGELink(HtmlElement pLink)
    {

        string med = null;
        string s = pLink.OuterHtml;
        int index = s.IndexOf("src=");
        if (index != -1)
        {

            index = index + 3;                  // the '=', or the quote after it
            char[] ends = { ' ', '>' };         // an unquoted value ends at a space or the tag's end
            // For src="a.gif" the index moves onto the quote and only a closing quote ends the
            // value; for src=a.gif the value starts right after '=' and ends at a space or '>'.
            if (s[index + 1] == '"')
            {
                index = index + 1;
                ends = new char[] { '"' };
            }
            int i_lnk_start = index + 1;
            int i_lnk_finish = s.IndexOfAny(ends, i_lnk_start);
            if (i_lnk_finish != -1)
                med = s.Substring(i_lnk_start, i_lnk_finish - index - 1);
        }
        return med;
    }

    private string ValidateLink(HtmlDocument pDoc, string lnkStr)
    {
        string s;
        Uri abs;
        string med = null;
        if (lnkStr.StartsWith("/"))
        {
            med = pDoc.Url.GetLeftPart(UriPartial.Authority) + lnkStr;
        }
        else if (!Uri.TryCreate(lnkStr, UriKind.Absolute, out abs))     // relative to the page's folder
        {
            s = pDoc.Url.AbsoluteUri;
            int index = s.LastIndexOf("/");
            if (index != -1)
            {
                s = s.Substring(0, index + 1);
                med = s + lnkStr;
            }
        }
        else
        {
            // Already absolute, so it is returned unchanged.
            med = lnkStr;
        }
        s = pDoc.Url.AbsoluteUri;

        return med;
    }

    public ArrayList GetHTMLLinks(HtmlDocument pDoc)
    {
        ArrayList lnkArray = new ArrayList();
        HtmlElementCollection allelems = pDoc.All;
        // The count covers every element, not just links, and the returned list is sized only by
        // what is added.
        int retArraySize = allelems.Count;
        foreach (HtmlElement x in allelems)
        {
            if (string.Compare(x.TagName, "A", true) == 0)
            {
                string lnkStr = ExtractHTMLLink(x);

                if (lnkStr != null)
                {
                    lnkStr = ValidateLink(pDoc, lnkStr);
                    if (lnkStr != null)
                    {
                        lnkArray.Add(lnkStr);
                    }
                }
            }
        }

        return lnkArray;
    }

    public ArrayList GetIMAGELinks(HtmlDocument pDoc)
    {
        ArrayList lnkArray = new ArrayList();
        foreach (HtmlElement x in pDoc.All)
        {
            if (string.Compare(x.TagName, "IMG", true) == 0)
            {
                string lnkStr = ExtractIMAGELink(x);
                if (lnkStr != null)
                {
                    lnkStr = ValidateLink(pDoc, lnkStr);
                    if (lnkStr != null)
                    {
                        lnkArray.Add(lnkStr);
                    }
                }
            }
        }

        return lnkArray;
    }

    #region IDisposable Members

    /// <summary>
    /// Holds no unmanaged resources, so there is nothing to release on either dispose path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);
		// Take yourself off the Finalization queue 
		// to prevent finalization code for this object
		// from executing a second time.
		GC.SuppressFinalize(this);
	}

	#endregion
}
