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
        private Panel rapperPanel;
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

        private short browser_position;

        public BrowserPack() {}

        private void dv() {

            if (webBrowser != null) { webBrowser.Dispose(); }
            if (urlCombo != null) { urlCombo.Dispose(); }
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
            if (rapperPanel != null) { rapperPanel.Dispose(); }
        }

        public void SetRapperPanel() {

            var rapperPanel = new Panel();
            rapperPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            rapperPanel.AutoScroll = true;
            rapperPanel.Name = "RapperPanel";
            rapperPanel.BackColor = Color.GreenYellow;
            rapperPanel.Size = new System.Drawing.Size(528, 480);

            var brPanel = new Panel();
            brPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            brPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            brPanel.Controls.Add(webBrowser);

            rapperPanel.Controls.Add(brPanel);
            rapperPanel.Controls.Add(cntrlPanel);

            this.rapperPanel = rapperPanel;
            this.browser_position = 0;
        }

        public Panel GetRapperPanel() { return this.rapperPanel; }
        public WebBrowser GetBrowser() { return this.webBrowser; }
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

            if (disposing) { dv(); }
        }

        public void Dispose() {

            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
