/*
 * Builds a fixed tool window with no control box, filled with the system window-text color at 30%
 * opacity, kept off the taskbar and placed manually by its callers.
 */
using System.Drawing; 
using System.ComponentModel; 
using System.Windows.Forms; 
namespace DalvaVel {
	// Shadow form.
	//
	public class Shadow : System.Windows.Forms.Form {
		private System.ComponentModel.Container components;

		public Shadow() {
			// If InitializeComponent throws, the half-built form is disposed before the exception
			// leaves the constructor.
			bool commit = false;
			try {
				InitializeComponent();
				commit = true;
			} finally {
				if (!commit)                    Dispose(true);
			}
		}
		// Clean global resources. 
		//
		void CleanUp() {
			if (components != null)                 components.Dispose();			
		}

		// Required method for designer support - do not modify 
		// the contents of this method with the code editor. 
		//
		private void InitializeComponent() {
			Color tempColor;

			Size size = new Size(5, 13);
			AutoScaleBaseSize = size;

			tempColor = System.Drawing.SystemColors.WindowText;
			BackColor = tempColor;

			Size tempSize = new Size(150, 178);
			ClientSize = tempSize;
			ControlBox = false;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			Name = "Shadow";
			Opacity = 0.30;
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		}
		protected override void Dispose( bool disposing ) {
			if (disposing) {
				try {
					CleanUp();
				} finally {
					base.Dispose(true);
				}
				// Returning here keeps base.Dispose from running twice.
				return; 
			}
			base.Dispose(disposing);
		}

	} 
} // end of namespace
