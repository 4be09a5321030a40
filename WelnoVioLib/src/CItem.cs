/*
 * Entity with a price and a map of details keyed by detail ID; the map is created in Init, which
 * the AEntity constructor calls.
 */
using System;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute]
    public class CItem : AEntity
    {
        [DataMemberAttribute(Name = "Price")]
        private float m_fPrice;

        /// <summary>
        /// Written under the element name m_mapItemDetail, as no Name is given.
        /// </summary>
        [DataMemberAttribute]
        private CItemDetailDict m_mapItemDetail;

        public CItem() : base() { }

        public float Price
        {
            get { return m_fPrice; }
            set { m_fPrice = value; }
        }

        public CItemDetailDict ProductDetails
        {
            get { return m_mapItemDetail; }
        }

        public override void Init()
        {
            if (m_mapItemDetail == null)
            {
                m_mapItemDetail = new CItemDetailDict();
            }

            base.Init();
        }

        /// <summary>
        /// Keys on the detail's own ID and keeps the first detail: after adding two details with ID
        /// 3, only the first is stored.
        /// </summary>
        public void AddDetail(CItemDetail detail)
        {
            if (!m_mapItemDetail.ContainsKey(detail.GetID()))
            {
                m_mapItemDetail.Add(detail.GetID(), detail);
            }
        }

        /// <summary>
        /// detail is null when no entry has that ID.
        /// </summary>
        public void GetDetail(Int32 iDetailID, out CItemDetail detail)
        {
            detail = null;

            if (m_mapItemDetail.ContainsKey(iDetailID))
            {
                detail = m_mapItemDetail[iDetailID];
            }
        }
    }
}
