// Stand-in for YYControls.SmartGridView, a GridView with extras that the program doesn't use:
// the program calls only GridView's own members on it.
namespace YYControls
{
    public class SmartGridView : System.Web.UI.WebControls.GridView
    {
    }
}
