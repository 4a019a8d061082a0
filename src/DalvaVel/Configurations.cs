using System;
using System.Drawing;

namespace DalvaVel
{
	/// <summary>
	/// The program's preferences, with their defaults: the library file and the colours of the
	/// shelf and the study places.
	/// </summary>
	public class Configurations
	{
		private string		ks_file_name;
		private bool		show_all_browsing_windows;

		public Configurations()
		{
			ks_file_name				= "DalvaVel.ks";
			show_all_browsing_windows	= false;
		}

		public string GetKSFileName() { return ks_file_name; }
		public void SetKSFileName(string file_name) { ks_file_name = file_name; }
		public bool GetShowAllBrowsingWindows() { return show_all_browsing_windows; }

		public Color GetStudySpaceBGColour() { return Color.White; }
		public Color GetNewItemBGColour() { return Color.LightYellow; }
		public Color GetShelfItemDataChangeBGColour() { return Color.MistyRose; }
		public Color GetRenameBGColour() { return Color.LightCyan; }
		public Color GetCopiedBGColour() { return Color.LightSteelBlue; }
		public Color GetPastedBGColour() { return Color.PaleGreen; }
		public Color GetVisitedColour() { return Color.Purple; }
	}
}
