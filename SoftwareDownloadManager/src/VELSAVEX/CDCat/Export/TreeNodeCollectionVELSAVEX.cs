using System.Linq;



namespace VELSAVEX.CDCat.Export
{
    public class TreeNodeCollectionVELSAVEX : System.Collections.CollectionBase
    {
        public int Add(TreeNodeVELSAVEX node)
        {
            return InnerList.Add(node);
        }

        public void AddRange(TreeNodeCollectionVELSAVEX collection)
        {
            // A null collection throws ArgumentNullException; duplicates are kept, not merged.
            InnerList.AddRange(collection);
        }

        public void Remove(TreeNodeVELSAVEX node)
        {
            // Removes only the first equal node; a missing node is ignored.
            InnerList.Remove(node);
        }

        public TreeNodeVELSAVEX this[int index]
        {
            get { return (TreeNodeVELSAVEX)InnerList[index]; }
            set { InnerList[index] = value; }
        }



        public TreeNodeVELSAVEX[] ToArray()
        {
            // ToArray with a type builds a TreeNodeVELSAVEX array, so the cast succeeds; it throws
            // if any stored item is not that type.
            return (TreeNodeVELSAVEX[])InnerList.ToArray(typeof(TreeNodeVELSAVEX));
        }
    }

}
