using System.Drawing;
using System.Windows.Forms;

namespace System
{
    /// <summary>
    /// TreeView with check boxes in three states. Ticking a node ticks or clears all its children;
    /// a node whose children are partly ticked shows the mixed state. In Installer style ticking a
    /// child also ticks its parents, and clearing the last ticked child clears the parent; in
    /// Standard style a child never changes its parent's Checked. AfterCheck is raised for every
    /// node whose Checked changes.
    /// </summary>
    public class TriStateTreeViewNew : TreeView
    {
        public enum TriStateStyles { Standard, Installer }

        const int STATE_UNCHECKED = 0;
        const int STATE_CHECKED = 1;
        const int STATE_MIXED = 2;

        private bool _bInCheck = false;

        public TriStateStyles TriStateStyleProperty { get; set; }

        public TriStateTreeViewNew()
        {
            TriStateStyleProperty = TriStateStyles.Standard;
            StateImageList = new ImageList();
            StateImageList.Images.Add(GetStateImage(ButtonState.Normal, false));
            StateImageList.Images.Add(GetStateImage(ButtonState.Checked, false));
            StateImageList.Images.Add(GetStateImage(ButtonState.Checked, true));
        }

        private static Bitmap GetStateImage(ButtonState state, bool bMixed)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                if (bMixed)
                {
                    ControlPaint.DrawMixedCheckBox(g, new Rectangle(2, 2, 13, 13), state | ButtonState.Flat);
                }
                else
                {
                    ControlPaint.DrawCheckBox(g, new Rectangle(2, 2, 13, 13), state | ButtonState.Flat);
                }
            }
            return bmp;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            // the Checked changes made below raise AfterCheck again: those only go to the handlers
            if (_bInCheck)
            {
                return;
            }

            _bInCheck = true;
            try
            {
                CheckChildren(e.Node, e.Node.Checked);
                if (TriStateStyleProperty == TriStateStyles.Installer)
                {
                    for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent)
                    {
                        bool bChildChecked = false;
                        foreach (TreeNode child in parent.Nodes)
                        {
                            bChildChecked |= child.Checked;
                        }
                        if (parent.Checked != bChildChecked)
                        {
                            parent.Checked = bChildChecked;
                        }
                    }
                }
                foreach (TreeNode node in Nodes)
                {
                    UpdateState(node);
                }
            }
            finally
            {
                _bInCheck = false;
            }
            Invalidate();
        }

        private void CheckChildren(TreeNode node, bool bChecked)
        {
            foreach (TreeNode child in node.Nodes)
            {
                if (child.Checked != bChecked)
                {
                    child.Checked = bChecked;
                }
                CheckChildren(child, bChecked);
            }
        }

        /// <summary>
        /// Sets StateImageIndex from the node's children (mixed when they are partly ticked or
        /// mixed themselves) or, without children, from its Checked.
        /// </summary>
        private int UpdateState(TreeNode node)
        {
            int iState = node.Checked ? STATE_CHECKED : STATE_UNCHECKED;
            if (node.Nodes.Count > 0)
            {
                int iChecked = 0;
                bool bMixed = false;
                foreach (TreeNode child in node.Nodes)
                {
                    int iChildState = UpdateState(child);
                    iChecked += (iChildState == STATE_CHECKED) ? 1 : 0;
                    bMixed |= (iChildState == STATE_MIXED);
                }
                if (bMixed || (iChecked > 0 && iChecked < node.Nodes.Count))
                {
                    iState = STATE_MIXED;
                }
            }
            node.StateImageIndex = iState;
            return iState;
        }

        /// <summary>
        /// Mono draws the state image from Checked alone, so the mixed image is drawn over it here
        /// (at the place Mono draws the check box); Windows draws StateImageIndex itself and does
        /// not paint a TreeView through OnPaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintMixed(e.Graphics, Nodes);
        }

        private void PaintMixed(Graphics g, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.StateImageIndex == STATE_MIXED && node.IsVisible)
                {
                    g.DrawImage(StateImageList.Images[STATE_MIXED], new Rectangle(node.Bounds.Left + 2 - Indent, node.Bounds.Top, 16, 16));
                }
                if (node.IsExpanded)
                {
                    PaintMixed(g, node.Nodes);
                }
            }
        }
    }
}
