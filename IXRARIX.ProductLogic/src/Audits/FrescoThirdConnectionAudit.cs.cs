/*
 * Declares an audit whose only member is a constructor that calls the base constructor.
 */
namespace IXRARIX.ProductLogic.Audits
{
    public class FrescoThirdConnectionAudit :Audit
    {
        public FrescoThirdConnectionAudit() : base()
        {
        }
    }
}
