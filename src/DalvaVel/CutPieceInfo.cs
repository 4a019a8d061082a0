/*
 * Records one element of a web page shown in a WinForms browser: its tag, id, size, on-page
 * position, page domain and address, style, and its outer HTML with some relative links turned
 * into absolute ones. SetHtmlElement reads all of this from a live HtmlElement, and CopyCpiInfo
 * copies it from another instance. WriteData and ReadData store and load the same fields in one
 * fixed binary order. StopWatch measures a duration in milliseconds, which CompareTo uses to order
 * instances.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace DalvaVel
{
    /// <summary>
    /// Instances sort by access_duration, shortest first. Dispose has nothing to release.
    /// </summary>
    public class CutPieceInfo:IComparable, IDisposable
    {
        /// <summary>
        /// Each string field starts as empty, and every setter ignores null, so no string field is
        /// ever null when WriteData passes it to BinaryWriter.Write(string).
        /// </summary>
        private string domainStr, outerHtmlStr, docUrlStr;
        private string altStr, styleStr, tagStr, elementID;
        /// <summary>
        /// srcPt stays at (-1,-1) until SetHtmlElement, CopyCpiInfo or ReadData sets it, so -1
        /// marks a position that was never filled. dstPt is only set through SetDstnLocation or
        /// ReadData.
        /// </summary>
        private Point srcPt, dstPt;
        private Size size;
        private Random rNrGen;
        /// <summary>
        /// Holds milliseconds measured by StopWatch. CompareTo and WriteData both use it.
        /// </summary>
        private int access_duration;
        private DateTime start_time, finish_time;

        /// <summary>
        /// Holds a reference to the live element. CopyCpiInfo shares this same reference, and
        /// ReadData never sets it.
        /// </summary>
        private HtmlElement html_elmnt;

        public CutPieceInfo()
        {
            string str = "";

            domainStr = outerHtmlStr = docUrlStr = altStr = styleStr = tagStr = elementID = str;
            srcPt = new Point(-1, -1);
            dstPt = new Point(0, 0);
            rNrGen = new Random();
            access_duration = 0;
            start_time = new DateTime(0);
            finish_time = new DateTime(0);
            html_elmnt = null;
        }

        /// <summary>
        /// Returns this duration minus the other one, so durations of 120 and 300 give -180. The
        /// exact-type check throws ArgumentException for any other type, subclasses included. A
        /// null argument fails at obj.GetType() with NullReferenceException.
        /// </summary>
        public virtual int  CompareTo(System.Object obj)
        {
          if (obj.GetType() == typeof(CutPieceInfo))
          {
              return (access_duration - (obj as CutPieceInfo).access_duration);
          }
          else   throw (new ArgumentException("wrong object"));
        }

        public void SetElementID(string id_str)
        {
            if (id_str != null)
                elementID = id_str;
        }

        public string GetElementID()
        {
            return (elementID);
        }

        public void SetType(string tag_str)
        {
            if (tag_str != null)
                tagStr = tag_str;
        }

        /// <summary>
        /// This parameterless method hides object.GetType(). CompareTo still gets the runtime type
        /// because there obj is typed as System.Object.
        /// </summary>
        public string GetType()
        {
            return (tagStr);
        }

        private void SetAlt(string alt_str)
        {
            if (alt_str != null)
                altStr = alt_str;
        }

        public string GetAlt()
        {
            return (altStr);
        }

        public void SetDocUrl(string doc_url_str)
        {
            if (doc_url_str != null)
                docUrlStr = doc_url_str;
        }
        
        public string GetDocUrl()
        {
            return (docUrlStr);
        }

        public string GetDocLocation()
        {
            int index = docUrlStr.LastIndexOf("/");
            return ((string)docUrlStr.Substring(0,(short)index).Clone());
        }

        private void SetOuterHtml(string oHtml_str)
        {
            if (oHtml_str != null)
                outerHtmlStr = oHtml_str;
        }

        private string GetOuterHtml(HtmlElement elmnt)
        {
            string str = elmnt.OuterHtml;

            if (!str.Contains("http://"))
            {
                int target_length = "src=\"".Length;
                int src_cross_index = str.IndexOf("src=\"");
                int src_index = str.IndexOf("src=\"/");

                if (src_cross_index != -1)
                {
                    if (src_index == -1)
                        str = str.Insert(src_cross_index + target_length, "/");

                    str = str.Insert(src_cross_index + target_length, ("http://" + elmnt.Document.Domain));
                }
            }
            return str;
        }

        public string GetOuterHtml()
        {
            return (outerHtmlStr);
        }

        public void SetDomain(string domain_str)
        {
            if (domain_str != null)
                domainStr = domain_str;
        }

        public string GetDomain()
        {
            return (domainStr);
        }

        private void SetStyle(string style_str)
        {
            if (style_str != null)
                styleStr = style_str;
        }

        public string GetStyle()
        {
            return (styleStr);
        }

        private void SetSrcLocation(Point pt)
        {
            srcPt = pt;
        }

        public Point GetSrcLocation()
        {
            return (srcPt);
        }

        public void SetDstnLocation(Point pt)
        {
            dstPt = pt;
        }

        public Point GetDstnLocation()
        {
            return (dstPt);
        }

        public void SetSize(int height, int width)
        {
            size.Height = height;
            size.Width = width;
        }

        public int GetHeight()
        {
            return (size.Height);
        }

        public int GetWidth()
        {
            return (size.Width);
        }

        private string AbsoluteURL(string url)
        {
            if (!url.Equals("") && !url.Contains("http://") && !url.Contains("https://"))
            {
                if (!url.StartsWith("/"))
                    url = "/" + url;

                string domain_url = domainStr;
                url = "http://" + domain_url + url;
            }
            return (url);
        }

        /// <summary>
        /// Walks the quoted values from left to right. The first value that contains sub_str is
        /// made absolute, and then the loop stops. Replace swaps every copy of that text in the
        /// markup, not only the quoted one.
        /// </summary>
        private string R2AParticular(string outer_html, string sub_str)
        {
            int pos = 0;

            if (pos < outer_html.Length)
            {
                int index0;
                int index1;
                do
                {
                    index0 = outer_html.IndexOf("\"", pos);
                    index1 = index0 + 1;
                    int index2 = outer_html.IndexOf("\"", index1);

                    // A missing opening or closing quote ends the scan. A quote at index 0 ends it
                    // too, because index0 must be positive.
                    if ((index0 > 0) && (index2 > 0))
                    {
                        string tmp_str = (string)outer_html.Substring(index1, index2 - index0 - 1).Clone();
                        if (tmp_str.Contains(sub_str))
                        {
                            string abs_url = AbsoluteURL(tmp_str);
                            outer_html = outer_html.Replace(tmp_str, abs_url);
                            break;
                        }
                        else
                            pos = index2 + 2;
                    }
                    else break;
                }
                while (pos < outer_html.Length);
            }

            return (outer_html);
        }


        /// <summary>
        /// Fills outerHtmlStr according to an upper-case tag name, compared case by case. DIV and
        /// TABLE markup is copied as it is. For any other tag, outerHtmlStr keeps its previous
        /// value.
        /// </summary>
        private void ConvertRel2AbsUrls(HtmlElement elmnt)
        {
            if (elmnt.TagName.Equals("DIV"))
            {
                string outer_html = elmnt.OuterHtml;

                if (outer_html != null)
                    outerHtmlStr = outer_html;
            }
            else if (elmnt.TagName.Equals("TABLE"))
            {
                string outer_html = elmnt.OuterHtml;

                if (outer_html != null)
                    outerHtmlStr = outer_html;
            }
            else if (elmnt.TagName.Equals("IMG"))
            {
                // Rewrites the src attribute on the live element itself before OuterHtml is read,
                // so the stored markup and the page both carry the absolute address. An empty src
                // passes through unchanged.
                string src_url = elmnt.GetAttribute("src");
                elmnt.SetAttribute("src", AbsoluteURL(src_url));

                string outer_html = elmnt.OuterHtml;

                if(outer_html != null)
                    outerHtmlStr = outer_html;
            }
            else if (elmnt.TagName.Equals("OBJECT"))
            {
                // Only the first quoted value that contains ".swf" is made absolute. Other
                // relative links inside the object markup keep their form.
                string tmp = R2AParticular(elmnt.OuterHtml, ".swf");
                SetOuterHtml(tmp);
             }
        }

        /// <summary>
        /// The domain is stored before ConvertRel2AbsUrls runs, because AbsoluteURL builds its
        /// links from domainStr. Size and srcPt come from OffsetRectangle, so the position is
        /// relative to the element's offset parent.
        /// </summary>
        public void SetHtmlElement(HtmlElement elmnt)
        {
            html_elmnt = elmnt;

            // A null Id is stored as an empty string to keep elementID non-null for WriteData.
            if (elmnt.Id == null)
            {
                string str = "";

                if (str != null)
                    elementID = str;
            }
            else
            {
                string elementID_str = elmnt.Id;

                if (elementID_str != null)
                    elementID = elementID_str;
            }

            string tmp_str = elmnt.TagName;

            if (tmp_str != null)
                tagStr = tmp_str;
     
            int width = elmnt.OffsetRectangle.Width;
            int height = elmnt.OffsetRectangle.Height;

            size.Height = height;
            size.Width = width;

            string domain_str = elmnt.Document.Domain;

            if (domain_str != null)
                domainStr = domain_str;

            string doc_url_str = elmnt.Document.Url.AbsoluteUri;

            if (doc_url_str != null)
                docUrlStr = doc_url_str;

            // A null Style becomes an empty string, which keeps styleStr non-null in the same way.
            if (elmnt.Style == null)
            {
                string str = "";

                if (str != null)
                    styleStr = str;

            }
            else
            {
                string style_str = elmnt.Style;

                if (style_str != null)
                    styleStr = style_str;
            }

            ConvertRel2AbsUrls(elmnt);

            Point point = elmnt.OffsetRectangle.Location;
            srcPt = point;

        }

        /// <summary>
        /// Copies the element reference, id, tag, size, domain, document address, style, outer HTML
        /// and source position. altStr, dstPt and access_duration keep this instance's own values.
        /// </summary>
        public void CopyCpiInfo(CutPieceInfo cpinfo)
        {
            html_elmnt = cpinfo.html_elmnt;

            string elementID_str = cpinfo.elementID;

            if (elementID_str != null)
                elementID = elementID_str;

            string tmp_str = cpinfo.tagStr;

            if (tmp_str != null)
                tagStr = tmp_str;

            int width = cpinfo.size.Width;
            int height = cpinfo.size.Height;

            size.Height = height;
            size.Width = width;

            string domain_str = cpinfo.domainStr;

            if (domain_str != null)
                domainStr = domain_str;

            string doc_url_str = cpinfo.docUrlStr;

            if (doc_url_str != null)
                docUrlStr = doc_url_str;

            string style_str = cpinfo.styleStr;

            if (style_str != null)
                styleStr = style_str;

            string str = cpinfo.outerHtmlStr;

            if (str != null)
                outerHtmlStr = str;

            Point point = cpinfo.srcPt;
            srcPt = point;
        }

        public HtmlElement GetHtmlElement()
        {
            return (html_elmnt);
        }

        /// <summary>
        /// Searches depth-first from base_elmnt for elmnt and returns the path as
        /// ",depth:index:id:TAG" steps, where index counts children from 1. It returns null if
        /// elmnt is not under base_elmnt. For example, starting at a BODY with no id (depth 0, nr
        /// 1), a target that is its second child, a DIV with id x, gives ",0:1::BODY,1:2:x:DIV".
        /// </summary>
        private string MakeTagSequence(HtmlElement base_elmnt, HtmlElement elmnt, short depth, short nr, string prev_tag_seq)
        {
            string tag_seq;
            string outer_tag_seq = null;
            string id_str = base_elmnt.Id;

            tag_seq = prev_tag_seq + "," + depth.ToString() + ":" + nr.ToString() + ":"
            + id_str + ":" + base_elmnt.TagName;

            if (base_elmnt.Equals(elmnt))
            {
                return (tag_seq);
            }

            if (base_elmnt.CanHaveChildren)
            {
                System.Collections.IEnumerator child_it = base_elmnt.Children.GetEnumerator();
                short child_counter = 1;

                if (child_it.MoveNext())
                {
                    short tmp_depth = (short)(depth + 1);

                    do
                    {
                        HtmlElement child_elmnt =
                            (HtmlElement)child_it.Current;
                        // Each child gets the parent's own prefix. Strings are immutable, so a
                        // failed branch does not affect its siblings, and the first match found
                        // stops the loop.
                        outer_tag_seq = MakeTagSequence(child_elmnt, elmnt, tmp_depth, child_counter, tag_seq);

                        if (outer_tag_seq != null) break;

                        child_counter++;
                    } while (child_it.MoveNext());

                }
            }
            if (outer_tag_seq == null)
            {
                int tmp_index = tag_seq.LastIndexOf(',');
                tag_seq.Remove(tmp_index);
            }

            return (outer_tag_seq);
        }

        /// <summary>
        /// The record layout is seven length-prefixed strings (domain, outer HTML, document
        /// address, alt, style, tag, id), then one random Int32, then source X and Y, target X and
        /// Y, height, width and duration as Int32 values. The method returns false if the stream
        /// cannot be written or any write throws. After a throw, the fields written before it stay
        /// in the stream.
        /// </summary>
        public bool WriteData(BinaryWriter bw)
        {
            bool rv = false;
            // Random.Next excludes its upper bound, so the value is between 7 and 19.
            int tNumber = rNrGen.Next(7, 20);

            try
            {
                if (bw.BaseStream.CanWrite)
                {
                    bw.Write(domainStr);
                    bw.Write(outerHtmlStr);
                    bw.Write(docUrlStr);
                    bw.Write(altStr);

                    bw.Write(styleStr);
                    bw.Write(tagStr);
                    bw.Write(elementID);
                    bw.Write(tNumber);

                    bw.Write(srcPt.X);
                    bw.Write(srcPt.Y);

                    bw.Write(dstPt.X);
                    bw.Write(dstPt.Y);

                    bw.Write(size.Height);
                    bw.Write(size.Width);

                    bw.Write(access_duration);

                    rv = true;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                Console.WriteLine("write operation failed");
            }
            return (rv);
        }

        /// <summary>
        /// Must read in exactly WriteData's order, or every later field is misread. Any exception
        /// is logged and gives false, and the fields read before it keep their new values.
        /// </summary>
        public bool ReadData(BinaryReader br)
        {
            bool rv = false;
            try
            {

                if (br.BaseStream.CanRead)
                {
                    domainStr = br.ReadString();
                    outerHtmlStr = br.ReadString();
                    docUrlStr = br.ReadString();
                    altStr = br.ReadString();

                    styleStr = br.ReadString();
                    tagStr = br.ReadString();
                    elementID = br.ReadString();
                    // This value is read only to keep the following fields aligned. It is not
                    // stored.
                    int tNumber = br.ReadInt32();

                    srcPt.X = br.ReadInt32();
                    srcPt.Y = br.ReadInt32();

                    dstPt.X = br.ReadInt32();
                    dstPt.Y = br.ReadInt32();

                    size.Height = br.ReadInt32();
                    size.Width = br.ReadInt32();

                    access_duration = br.ReadInt32();
                }
                rv = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine("read operation failed");
            }

            return (rv);
        }

        /// <summary>
        /// Call with true to start and with false to stop. For example, 1.25 seconds between the
        /// two calls gives 1250. Convert.ToInt32 rounds the millisecond total. Stopping without a
        /// start measures from DateTime(0), and that span overflows Int32, so Convert.ToInt32
        /// throws OverflowException.
        /// </summary>
        public void StopWatch(bool start)
        {
            if (start)
            {
                start_time = DateTime.Now;
                access_duration = 0;
            }
            else
            {
                finish_time = DateTime.Now;
                TimeSpan timeSpan = (finish_time - start_time);
                access_duration = Convert.ToInt32(timeSpan.TotalMilliseconds);            }
        }

        public int GetAccessDuration()
        {
            return (access_duration);
        }

        /// <summary>
        /// Empty, because the class holds no unmanaged resources of its own.
        /// </summary>
        protected virtual void Dispose(bool disposing)
            {
            }
        public void Dispose()
        {
               Dispose(true);
       
        // Tell the garbage collector that the object doesn't require any
        // cleanup when collected since Dispose was called explicitly.
        GC.SuppressFinalize(this);
        }
    }
}
