/*
 * wraps one embedded web browser and its navigation strip into a single panel that a caller places
 * in a form, and ties the browser to tree data: a node, its TreeNode and an optional group header.
 * the constructor builds the controls and lays out the strip, then SetWrapperPanel stacks the
 * strip above the browser inside a scrolling wrapper. callers wire events through the getters and
 * may swap parts through the setters. disposal releases the browser, the strip controls and both
 * panels
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DalvaVel {
    public class BrowserPack : IDisposable {
        private NodeData headerData;
        private NodeData nodeData;
        private System.Windows.Forms.TreeNode tnode;

        private WebBrowser webBrowser;
        private Panel cntrlPanel;
        private Panel wrapperPanel;
        private ComboBox urlCombo;
        private Button btnSeeThrough;
        private Button btnGo;
        private Button btnGoNew;
        private Button btnClose;
        private Button btnCancel;
        private Button btnReload;
        private Button btnForward;
        private Button btnBackward;
        private BrowsingFeedback browsingFeedback;
        private Button btnNew;
        private Button btnNewHome;

        /// <summary>
        /// index of the browser among its siblings; SetWrapperPanel resets it to 0
        /// </summary>
        private short browser_position;

        /// <summary>
        /// leaves every control null, which is why DisposeControls checks each field before
        /// disposing it
        /// </summary>
        public BrowserPack() {}

        public BrowserPack(NodeData nd, ImageList img_lst) : this(nd, "", img_lst) {}

        /// <summary>
        /// the device type is not used; this builds the same pack as the two-argument form, with an
        /// empty url
        /// </summary>
        public BrowserPack(NodeData nd, DEVICE_TYPE br, ImageList img_lst) : this(nd, "", img_lst) {}

        // builds the whole pack: browser, control panel with the url combo, its buttons and the
        // feedback, and the new and new-home buttons that a linear browser places
        public BrowserPack(NodeData nd, string url_str, ImageList img_lst) {

            this.nodeData = nd;
            webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.ScriptErrorsSuppressed = true;

            cntrlPanel = new Panel();
            cntrlPanel.Dock = DockStyle.Top;
            // 26 high so a 22 px button placed at y 2 leaves 2 px above and below
            cntrlPanel.Height = 26;
            cntrlPanel.Width = 528;
            cntrlPanel.BackColor = SystemColors.Control;

            // left buttons step by 24 (22 wide plus a 2 px gap): 2, 26, 50, 74, so the last ends
            // at 96 and the combo starts at 100
            btnBackward = NewButton(img_lst, 0, 2, "Back");
            btnForward = NewButton(img_lst, 1, 26, "Forward");
            btnReload = NewButton(img_lst, 2, 50, "Reload");
            btnCancel = NewButton(img_lst, 3, 74, "Stop");
            // right-side positions come from the 528 width: GoNew at 456 and Close at 480; the
            // right anchor keeps that distance when the panel is resized
            btnGoNew = NewButton(img_lst, 4, cntrlPanel.Width - 72, "Go in a new browser");
            btnClose = NewButton(img_lst, 5, cntrlPanel.Width - 48, "Close");
            btnGoNew.Anchor = btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            urlCombo = new ComboBox();
            urlCombo.Location = new Point(100, 2);
            // 528 - 176 gives 352, so the combo ends at 452, just before GoNew at 456; left and
            // right anchors make it stretch with the strip
            urlCombo.Width = cntrlPanel.Width - 176;
            urlCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            urlCombo.Text = url_str;

            browsingFeedback = new BrowsingFeedback();
            // 528 - 20 puts the feedback at 508, after Close ends at 502
            browsingFeedback.Location = new Point(cntrlPanel.Width - 20, 2);
            browsingFeedback.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            cntrlPanel.Controls.AddRange(new Control[] { btnBackward, btnForward, btnReload, btnCancel,
                urlCombo, btnGoNew, btnClose, browsingFeedback });

            // these two get left 0 and are not added to the strip; GetNewButton and
            // GetNewHomeButton hand them to the caller to place
            btnNew = NewButton(img_lst, 6, 0, "New browser");
            btnNewHome = NewButton(img_lst, 7, 0, "First browser");

            SetWrapperPanel();
        }

        private Button NewButton(ImageList img_lst, int img_indx, int left, string tip) {

            Button btn = new Button();
            // the image comes from the shared list by index; AccessibleName carries the tip text
            btn.ImageList = img_lst;
            btn.ImageIndex = img_indx;
            btn.Size = new Size(22, 22);
            btn.Location = new Point(left, 2);
            btn.FlatStyle = FlatStyle.Flat;
            btn.AccessibleName = tip;
            return btn;
        }

        public Button GetNewButton() { return this.btnNew; }
        public Button GetNewHomeButton() { return this.btnNewHome; }

        public void SetFeedback(SIGNAL signal) { browsingFeedback.SetSignal(signal); }

        public void SetSecurityFeedbackTooltip(WebBrowserEncryptionLevel level) {

            // only Insecure maps to UNSECURE; every other level, Mixed and Unknown included, shows
            // SECURE, and the tooltip shows the enum name such as "Mixed"
            browsingFeedback.SetSignal(level == WebBrowserEncryptionLevel.Insecure ? SIGNAL.UNSECURE : SIGNAL.SECURE);
            browsingFeedback.SetToolTipText(level.ToString());
        }

        private void DisposeControls() {

            if (webBrowser != null) { webBrowser.Dispose(); }
            if (urlCombo != null) { urlCombo.Dispose(); }
            // the see-through and go buttons are only set through their setters, so they may be
            // null here
            if (btnSeeThrough != null) { btnSeeThrough.Dispose(); }
            if (btnGo != null) { btnGo.Dispose(); }
            if (btnGoNew != null) { btnGoNew.Dispose(); }
            if (btnClose != null) { btnClose.Dispose(); }
            if (btnCancel != null) { btnCancel.Dispose(); }
            if (btnReload != null) { btnReload.Dispose(); }
            if (btnForward != null) { btnForward.Dispose(); }
            if (btnBackward != null) { btnBackward.Dispose(); }
            if (browsingFeedback != null) { browsingFeedback.Dispose(); }
            if (cntrlPanel != null) { cntrlPanel.Dispose(); }
            if (wrapperPanel != null) { wrapperPanel.Dispose(); }
        }

        public void SetWrapperPanel() {

            // the local shadows the field, which is assigned only once the wrapper is complete
            var wrapperPanel = new Panel();
            wrapperPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            wrapperPanel.AutoScroll = true;
            wrapperPanel.Name = "WrapperPanel";
            wrapperPanel.BackColor = Color.GreenYellow;
            wrapperPanel.Size = new System.Drawing.Size(528, 480);

            var brPanel = new Panel();
            brPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            brPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            // a control has one parent, so calling this again moves the browser and the strip into
            // the new wrapper
            brPanel.Controls.Add(webBrowser);

            // the Fill panel is added before the Top-docked strip so the strip takes the top edge
            // and the browser fills the rest; in the reverse order the browser would cover the
            // strip
            wrapperPanel.Controls.Add(brPanel);
            wrapperPanel.Controls.Add(cntrlPanel);

            this.wrapperPanel = wrapperPanel;
            this.browser_position = 0;
        }

        public Panel GetWrapperPanel() { return this.wrapperPanel; }
        public WebBrowser GetBrowser() { return this.webBrowser; }
        /// <summary>
        /// only swaps the reference; the browser already inside the wrapper stays there until
        /// SetWrapperPanel rebuilds it, and the same holds for the other setters
        /// </summary>
        public void SetBrowser(WebBrowser browser) { this.webBrowser = browser; }
        public void SetBrowsingFeedback(BrowsingFeedback brfd_bk) {
            this.browsingFeedback = brfd_bk;
        }
        public BrowsingFeedback GetBrowsingFeedback(){ return this.browsingFeedback; }

        public Panel GetBrowserControlPanel() { return cntrlPanel; }
        public void SetBrowserControlPanel(Panel cntrl_panel) { this.cntrlPanel = cntrl_panel; }

        public ComboBox GetUrlCombo() { return this.urlCombo; }
        public void SetUrlCombo(ComboBox combo) { this.urlCombo = combo; }

        public Button GetSeeThroughButton() { return this.btnSeeThrough; }
        public void SetSeeThroughButton(Button btn) { this.btnSeeThrough = btn; }

        public Button GetGoButton() { return this.btnGo; }
        public void SetGoButton(Button btn) { this.btnGo = btn; }

        public Button GetGoNewButton() { return this.btnGoNew; }
        public void SetGoNewButton(Button btn) { this.btnGoNew = btn; }

        public Button GetCloseButton() { return this.btnClose; }
        public void SetCloseButton(Button btn) { this.btnClose = btn; }

        public Button GetCancelButton() { return this.btnCancel; }
        public void SetCancelButton(Button btn) { this.btnCancel = btn; }

        public Button GetReloadButton() { return this.btnReload; }
        public void SetReloadButton(Button btn) { this.btnReload = btn; }

        public Button GetForwardButton() { return this.btnForward; }
        public void SetForwardButton(Button btn) { this.btnForward = btn; }

        public Button GetBackwardButton() { return this.btnBackward; }
        public void SetBackwardButton(Button btn) { this.btnBackward = btn; }

        public void ChangeControlPanelColor() {
            // marks the strip by replacing the SystemColors.Control background set in the
            // constructor
            cntrlPanel.BackColor = Color.Cornsilk;
        }

        public NodeData GetGroupHeader() { return this.headerData; }
        public void SetGroupHeader(NodeData hdr_nd) { this.headerData = hdr_nd; }

        public NodeData GetNodeData() { return this.nodeData; }//treenode content
        public void SetNodeData(NodeData nd) { this.nodeData = nd; }

        public TreeNode GetTreeNode() { return this.tnode; }
        public void SetTreeNode(TreeNode tnd) { this.tnode = tnd; }
     
        public void SetBrowserPosition(short pos) { this.browser_position = pos; }
        public short GetBrowserPosition() { return this.browser_position; }

        protected virtual void Dispose(bool disposing) {

            // only managed controls are released, and only when called from Dispose(); there is
            // nothing to release on the finalizer path
            if (disposing) { DisposeControls(); }
        }

        public void Dispose() {

            Dispose(true);
            // Dispose(true) has already released the controls, so the runtime need not finalize
            // this object
            GC.SuppressFinalize(this);
        }
    }
}
