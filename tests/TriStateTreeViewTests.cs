/*
 * Checks the tri-state tree's two styles on a parent with two children, recording each AfterCheck
 * node in order. In Installer style, ticks spread down to the children and back up to the parent.
 * In Standard style the parent's own tick never changes, and only its state image shows a mixed
 * state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;

namespace Installer.Tests
{
    public class TriStateTreeViewTests
    {
        private List<TreeNode> _afterCheck = new List<TreeNode>();

        private TriStateTreeViewNew NewTree(TriStateTreeViewNew.TriStateStyles style, out TreeNode parent)
        {
            TriStateTreeViewNew tree = new TriStateTreeViewNew();
            tree.CheckBoxes = true;
            tree.TriStateStyleProperty = style;
            parent = tree.Nodes.Add("Third Parts Components");
            parent.Nodes.Add("A");
            parent.Nodes.Add("B");
            // Subscribed after the nodes are built, so only the tests' own ticks are recorded.
            tree.AfterCheck += (sender, e) => _afterCheck.Add(e.Node);
            return tree;
        }

        [Fact]
        public void InstallerStyleTicksChildrenAndParentsAndShowsMixed()
        {
            TreeNode parent;
            using (TriStateTreeViewNew tree = NewTree(TriStateTreeViewNew.TriStateStyles.Installer, out parent))
            {
                parent.Checked = true;
                Assert.True(parent.Nodes[0].Checked && parent.Nodes[1].Checked);
                // The parent's event fires before those of its children.
                Assert.Equal(new[] { parent, parent.Nodes[0], parent.Nodes[1] }, _afterCheck);

                parent.Nodes[0].Checked = false;
                Assert.True(parent.Checked);
                // With one of two children ticked, the parent stays ticked but shows image 2, the
                // mixed state.
                Assert.Equal(2, parent.StateImageIndex);

                // clearing the last ticked child clears the parent
                _afterCheck.Clear();
                parent.Nodes[1].Checked = false;
                Assert.False(parent.Checked);
                // The child's event comes first, then the parent's as it is cleared.
                Assert.Equal(new[] { parent.Nodes[1], parent }, _afterCheck);

                parent.Nodes[1].Checked = true;
                Assert.True(parent.Checked);
                // Ticking one child ticks the parent again, but the tick does not spread to its
                // sibling.
                Assert.False(parent.Nodes[0].Checked);
            }
        }

        [Fact]
        public void StandardStyleNeverChangesTheParentButShowsMixed()
        {
            TreeNode parent;
            using (TriStateTreeViewNew tree = NewTree(TriStateTreeViewNew.TriStateStyles.Standard, out parent))
            {
                parent.Nodes[0].Checked = true;
                Assert.False(parent.Checked);
                // With one of two children ticked, the parent gets the mixed image 2 while Checked
                // stays false.
                Assert.Equal(2, parent.StateImageIndex);

                parent.Nodes[1].Checked = true;
                Assert.False(parent.Checked);
                // With both children ticked the index is 0, matching the parent's own unticked
                // state.
                Assert.Equal(0, parent.StateImageIndex);
                // Only the children raise AfterCheck; the parent is never changed.
                Assert.Equal(new[] { parent.Nodes[0], parent.Nodes[1] }, _afterCheck);
            }
        }
    }
}
