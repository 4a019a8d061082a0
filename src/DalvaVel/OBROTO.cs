/*
 * Declares shared codes for browsing-event stages, table-of-contents image indexes and the last
 * pointer action over the browser control.
 */
using System.Windows.Forms; 
using System.Drawing.Imaging; 
using System.Threading;
using SysThread = System.Threading.Thread; 

namespace DalvaVel {
// Window browsing event.
//
public enum BROWSING_EVENT 
{ 
	BE_START=0,
	BE_BUSY=1,
	BE_COMPLETE=2,
	BE_PROGRESS=3,
	BE_INTERRUPT=4,
	BE_ERROR=5
}

// Internet controls Table of Contents image index.
//
public enum TV_IMAGE {
	HEADING=0,
	SUBHEADING=1,
	CONTENTS=2,
	HOME=3,
	SELECTED=4,
	BOOKCASE=HEADING,
	FOLDER=SUBHEADING,
	PAGE=CONTENTS
}

// Internet Explorer WebBrowser control last mouse move event.
//
public enum LASTACTION {
	/// <summary>
	/// NOT_ENTERED is zero, so a default LASTACTION value reads as not entered.
	/// </summary>
	NOT_ENTERED=0,
	ENTERED=1,
	LEFT=2,
	CLICKED=3
}
} // end of namespace
