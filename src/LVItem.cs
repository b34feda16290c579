/*
 * List item whose string form is its own Text.
 */
namespace Privifen.Vanguard.VFC3000Updater
{
    using System.Windows.Forms;

    public class LVItem : ListViewItem
    {
        public override string ToString()
        {
            return this.Text;
        }
    }
}
