namespace VELSAVEX.CDCat.Export
{
    /// <summary>
    /// One node (folder or file) of an exported disc tree, as held by TreeNodeCollectionVELSAVEX.
    /// </summary>
    public class TreeNodeVELSAVEX
    {
    }
}
