using System.Collections.Generic;
using System.Windows.Forms;

namespace IXVEVO.Libraries.TriStateTreeViewComponent
    {
    /// <summary>
    /// A TreeView whose check boxes have three states. Checking or unchecking a node does the same to
    /// all its children; a parent is then Checked when all its children are, Unchecked when none is,
    /// and Indeterminate otherwise. Every node whose check box changes raises BeforeCheck and
    /// AfterCheck: the one the user clicked with its action, the others with TreeViewAction.Unknown,
    /// each child before its own children are set (so a BeforeCheck handler may still fill them).
    /// </summary>
    public class TriStateTreeView : TreeView
        {
        public enum CheckState
            {
            Unchecked = 0,
            Checked = 1,
            Indeterminate = 2
            }

        // The nodes in the Indeterminate state (their check box shows unchecked)
        private HashSet<TreeNode> m_hsIndeterminateNodes = new HashSet<TreeNode>();

        // Above zero while this class itself sets check boxes
        private int m_iUpdating = 0;

        public TriStateTreeView()
            {
            CheckBoxes = true;
            }

        // The check state of the node
        public CheckState GetChecked(TreeNode node)
            {
            if (node.Checked)
                return CheckState.Checked;
            return m_hsIndeterminateNodes.Contains(node) ? CheckState.Indeterminate : CheckState.Unchecked;
            }

        // Sets the node (Checked and Unchecked also its children) and brings its parents in line
        public void SetChecked(TreeNode node, CheckState state)
            {
            m_iUpdating++;
            try
                {
                SetNodeState(node, state);
                if (state != CheckState.Indeterminate)
                    SetChildren(node, state);
                UpdateParents(node.Parent);
                }
            finally
                {
                m_iUpdating--;
                }
            }

        // A check box clicked by the user (or set through TreeNode.Checked) carries its state down
        // and up before AfterCheck is raised for it
        protected override void OnAfterCheck(TreeViewEventArgs e)
            {
            if (m_iUpdating == 0 && e.Node != null)
                {
                m_iUpdating++;
                try
                    {
                    m_hsIndeterminateNodes.Remove(e.Node);
                    SetChildren(e.Node, e.Node.Checked ? CheckState.Checked : CheckState.Unchecked);
                    UpdateParents(e.Node.Parent);
                    }
                finally
                    {
                    m_iUpdating--;
                    }
                }
            base.OnAfterCheck(e);
            }

        private void SetNodeState(TreeNode node, CheckState state)
            {
            if (state == CheckState.Indeterminate)
                m_hsIndeterminateNodes.Add(node);
            else
                m_hsIndeterminateNodes.Remove(node);
            // Setting TreeNode.Checked raises BeforeCheck and AfterCheck
            if (node.Checked != (state == CheckState.Checked))
                node.Checked = (state == CheckState.Checked);
            }

        private void SetChildren(TreeNode node, CheckState state)
            {
            foreach (TreeNode child in node.Nodes)
                {
                SetNodeState(child, state);
                SetChildren(child, state);
                }
            }

        private void UpdateParents(TreeNode parent)
            {
            for (; parent != null; parent = parent.Parent)
                {
                int iChecked = 0;
                int iUnchecked = 0;
                foreach (TreeNode child in parent.Nodes)
                    {
                    CheckState state = GetChecked(child);
                    if (state == CheckState.Checked)
                        iChecked++;
                    else if (state == CheckState.Unchecked)
                        iUnchecked++;
                    }
                if (iChecked == parent.Nodes.Count)
                    SetNodeState(parent, CheckState.Checked);
                else if (iUnchecked == parent.Nodes.Count)
                    SetNodeState(parent, CheckState.Unchecked);
                else
                    SetNodeState(parent, CheckState.Indeterminate);
                }
            }
        }
    }
