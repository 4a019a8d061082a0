using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaVel
{
	/// <summary>
	/// The small panel of a browser pack that shows the pack's browsing SIGNAL as a colour and a
	/// tooltip.
	/// </summary>
	public class BrowsingFeedback : Panel
	{
		private ToolTip tool_tip;

		public BrowsingFeedback()
		{
			tool_tip = new ToolTip();
			BorderStyle = BorderStyle.Fixed3D;
			Size = new Size(10, 20);
			SetSignal(SIGNAL.RESET);
		}

		public void SetSignal(SIGNAL sgnl)
		{
			switch(sgnl)
			{
				case SIGNAL.SECURE:			BackColor = Color.Blue; break;
				case SIGNAL.UNSECURE:		BackColor = Color.Gray; break;
				case SIGNAL.NAV_ERR:
				case SIGNAL.GEN_ERR:		BackColor = Color.Red; break;
				case SIGNAL.NAV_CMP:		BackColor = Color.Green; break;
				case SIGNAL.BUSY:			BackColor = Color.Orange; break;
				case SIGNAL.INTERRUPTED:	BackColor = Color.Yellow; break;
				case SIGNAL.POPUP_BLOCKED:	BackColor = Color.Magenta; break;
				default:					BackColor = Color.LightGreen; break;
			}
			tool_tip.SetToolTip(this, sgnl.ToString());
		}

		public void SetToolTipText(string text)
		{
			tool_tip.SetToolTip(this, text);
		}
	}
}
