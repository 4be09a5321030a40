using System;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using UnityEngine;

namespace IxvoRo.Platform_All
{
    /// <summary>
    /// The game's data package, read once from its resource at start-up.
    /// </summary>
    [DataContract]
    public class DataBank
    {
        private static DataBank m_hInstance = new DataBank();

        public static DataBank Instance
        {
            get { return m_hInstance; }
        }

        /// <summary>
        /// Reads the data package resource; false when it is missing or is not a DataBank.
        /// </summary>
        public bool Deserialize(string szResourcePath)
        {
            TextAsset asset = Resources.Load(szResourcePath) as TextAsset;
            if (null == asset)
            {
                GMDebug.LogError("DataBank::Deserialize() - " + szResourcePath + " not found");
                return false;
            }

            try
            {
                DataContractSerializer ser = new DataContractSerializer(typeof(DataBank));
                using (XmlReader reader = XmlReader.Create(new StringReader(asset.text)))
                {
                    DataBank hBank = (DataBank)ser.ReadObject(reader);
                    if (null == hBank)
                    {
                        return false;
                    }
                    m_hInstance = hBank;
                }
            }
            catch (Exception ex)
            {
                GMDebug.LogError("DataBank::Deserialize() Exception found = " + ex.Message);
                return false;
            }

            return true;
        }
    }
}
