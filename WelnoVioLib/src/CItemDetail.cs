/*
 * Detail entity with only the AEntity members, stored in CItemDetailDict under its ID.
 */
using System.Runtime.Serialization;

namespace WelnoVioLib
{
    [DataContractAttribute]
    public class CItemDetail : AEntity
    {
        public CItemDetail() : base() { }

        public override void Init()
        {
            base.Init();
        }
    }
}
