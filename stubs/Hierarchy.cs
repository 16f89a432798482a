// Stand-in for the browse host's Hierarchy type (JaldeMex.CitectIDE.Asb.Web.CommonV1), which no
// registry serves: only the members that part 003 uses.
namespace JaldeMex.CitectIDE.Asb.Web.CommonV1
{
    public class Hierarchy
    {
        public string Name { get; set; }

        public string Namespace { get; set; }

        public Node RootNode { get; set; }
    }
}
