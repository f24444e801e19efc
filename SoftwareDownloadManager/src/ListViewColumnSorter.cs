using System.Collections;
using System.Windows.Forms;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// The ListViewItemSorter of the lists: compares two rows by the text of the SortColumn cell,
    /// ignoring case, in the given Order (None leaves the rows as they are).
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private int m_iSortColumn = 0;
        private SortOrder m_soOrder = SortOrder.None;
        private CaseInsensitiveComparer m_cicComparer = new CaseInsensitiveComparer();

        public int SortColumn
        {
            get { return m_iSortColumn; }
            set { m_iSortColumn = value; }
        }

        public SortOrder Order
        {
            get { return m_soOrder; }
            set { m_soOrder = value; }
        }

        public int Compare(object x, object y)
        {
            int iResult = m_cicComparer.Compare(((ListViewItem)x).SubItems[m_iSortColumn].Text,
                ((ListViewItem)y).SubItems[m_iSortColumn].Text);

            if (m_soOrder == SortOrder.Ascending)
            {
                return iResult;
            }
            if (m_soOrder == SortOrder.Descending)
            {
                return -iResult;
            }
            return 0;
        }
    }
}
