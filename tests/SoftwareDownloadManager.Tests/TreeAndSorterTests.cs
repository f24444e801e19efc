using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXVEVO.Libraries.TriStateTreeViewComponent;
using Xunit;

namespace SoftwareDownloadManager.Tests
{
    public class TreeAndSorterTests
    {
        [Fact]
        public void TriStateTreePropagatesChecksDownAndIndeterminateUp()
        {
            using (TriStateTreeView tree = new TriStateTreeView())
            {
                TreeNode line = tree.Nodes.Add("Notebooks");
                TreeNode family = line.Nodes.Add("Series A");
                TreeNode a100 = family.Nodes.Add("Model A100");
                TreeNode a200 = family.Nodes.Add("Model A200");
                TreeNode b300 = line.Nodes.Add("Series B").Nodes.Add("Model B300");
                // A model whose OS nodes are loaded only when it is expanded, as formMain does
                a200.Nodes.Add("PLACEHOLDER");
                tree.BeforeCheck += (s, e) =>
                {
                    if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == "PLACEHOLDER")
                    {
                        e.Node.Nodes.Clear();
                        e.Node.Nodes.Add("Windows 10 (64-bit)").Nodes.Add("English - International");
                    }
                };
                List<string> listAfterCheck = new List<string>();
                tree.AfterCheck += (s, e) => listAfterCheck.Add(e.Node.FullPath + "=" + tree.GetChecked(e.Node));

                // A restored leaf (formMain's FindNodePath)
                tree.SetChecked(a100, TriStateTreeView.CheckState.Checked);
                Assert.Equal(TriStateTreeView.CheckState.Unchecked, tree.GetChecked(a200));
                Assert.Equal(TriStateTreeView.CheckState.Indeterminate, tree.GetChecked(family));
                Assert.Equal(TriStateTreeView.CheckState.Indeterminate, tree.GetChecked(line));
                Assert.False(line.Checked);

                // A family checked: its models, and the OS and language loaded on the way
                tree.SetChecked(family, TriStateTreeView.CheckState.Checked);
                TreeNode language = a200.Nodes[0].Nodes[0];
                Assert.Equal(TriStateTreeView.CheckState.Checked, tree.GetChecked(language));
                Assert.Equal(TriStateTreeView.CheckState.Checked, tree.GetChecked(family));
                Assert.Equal(TriStateTreeView.CheckState.Indeterminate, tree.GetChecked(line));
                Assert.Contains(language.FullPath + "=Checked", listAfterCheck);

                // A check box set like a click: the rest of the line completes it
                b300.Checked = true;
                Assert.Equal(TriStateTreeView.CheckState.Checked, tree.GetChecked(line));

                // Unchecking the line clears everything under it
                line.Checked = false;
                Assert.True(new[] { line, family, a100, a200, language, b300 }.All(n => tree.GetChecked(n) == TriStateTreeView.CheckState.Unchecked));
            }
        }
    }
}
