// Stand-in for the browse host's Node type (JaldeMex.CitectIDE.Asb.Web.CommonV1), which no
// registry serves: only the members that part 003 uses.
namespace JaldeMex.CitectIDE.Asb.Web.CommonV1
{
    public class Node
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string UniqueName { get; set; }

        public string EntityType { get; set; }

        public object Entity { get; set; }

        public Node[] Children { get; set; }
    }
}
