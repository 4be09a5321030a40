/*
 * Base data contract for entities that carry an integer ID, a name and an image path, with helpers
 * that turn an entity into XML and back. Serialize writes the object either to an in-memory string
 * or to an indented file, and the static generic Deserialize reads XML text or a file back into a
 * T. Subclasses add members and extend Init, which the constructor calls. DataContractSerializer
 * skips constructors and field initializers, so objects it reads never run Init. Both helpers
 * rethrow any failure as a plain Exception that keeps only the original message.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;


namespace WelnoVioLib
{
    /// <summary>
    /// The file branch of Serialize builds its serializer for AEntity, not the runtime type, so
    /// every subclass written that way must be listed here; the file then has an AEntity root that
    /// names the subclass through an xsi:type attribute.
    /// </summary>
    [KnownType(typeof(CItemDetail))]
    [KnownType(typeof(CEvent))]
    [KnownType(typeof(CItem))]
    [DataContractAttribute]
    public abstract class AEntity : IEntity, IDisposable
    {
        /// <summary>
        /// Starts at -1 only for objects built by a constructor; an object read from XML that has
        /// no IID element holds 0.
        /// </summary>
        [DataMemberAttribute(Name = "IID")]
        private Int32 m_iID = -1;

        [DataMemberAttribute(Name = "Name")]
        private String m_szName = "";

        [DataMemberAttribute(Name = "Img")]
        private String m_szImagePath = "";


        /// <summary>
        /// Init is virtual, so this runs the most derived override before the subclass constructor
        /// body; CItem depends on this to create its detail map.
        /// </summary>
        public AEntity()
        {
            Init();
        }

        public virtual void Dispose()
        {

        }

        public virtual void Init()
        {

        }

        public virtual Int32 GetID()
        {
            return m_iID;
        }

        public virtual void SetID(Int32 id)
        {
            m_iID = id;
        }

        public virtual String GetName()
        {
            return m_szName;
        }

        public virtual void SetName(String szName)
        {
            m_szName = szName;
        }

        public virtual String GetImagePath()
        {
            return m_szImagePath;
        }

        public virtual void SetImagePath(String szImagePath)
        {
            m_szImagePath = szImagePath;
        }

        /// <summary>
        /// With bIsMemory set, szFilePath is ignored and the XML comes back only through xmlString.
        /// Otherwise the file is created or overwritten, then read back into xmlString, and the
        /// returned flag is set only after that write.
        /// </summary>
        public virtual Boolean Serialize(String szFilePath, Boolean bIsMemory, out String xmlString)
        {
            Boolean bSuccessful = false;
            try
            {
                if (bIsMemory)
                {
                    // Uses the runtime type, so the root element is the subclass contract name,
                    // e.g. CItem, with no xsi:type.
                    DataContractSerializer serializer = new DataContractSerializer(this.GetType());
                    MemoryStream ms = new MemoryStream();
                    serializer.WriteObject(ms, this);
                    // The serializer writes UTF-8.
                    xmlString = Encoding.UTF8.GetString(ms.ToArray());

                    ms.Dispose();
                }
                else
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(AEntity));

                    using (StreamWriter writer = new StreamWriter(szFilePath))
                    {
                        using (XmlTextWriter xmlWriter = new XmlTextWriter(writer))
                        {
                            xmlWriter.Formatting = Formatting.Indented;

                            serializer.WriteObject(xmlWriter, this);
                            xmlWriter.Flush();
                            bSuccessful = true;
                        }
                    }
                    // The XML as written, read back once the file is closed.
                    xmlString = File.ReadAllText(szFilePath);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.ToString() + "::Serialize() Exception found = " + ex.Message);
            }

            return bSuccessful;
        }

        /// <summary>
        /// With bIsMemory set, szFilePath holds the XML text itself, and T must be a concrete type
        /// with a public parameterless constructor, because an instance is built only to learn its
        /// type. A file written by Serialize has an AEntity root, so reading it needs T = AEntity;
        /// with T = CItem no element matches and false is returned.
        /// </summary>
        public static Boolean Deserialize<T>(String szFilePath, out T pObject, Boolean bIsMemory)
        {
            Boolean bSuccessful = false;
            pObject = default(T);

            try
            {
                if (bIsMemory)
                {
                    pObject = Activator.CreateInstance<T>();

                    // UTF-8, as Serialize writes it without a declaration and the reader needs one
                    // for any other encoding.
                    MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(szFilePath));
                    DataContractSerializer serializer = new DataContractSerializer(pObject.GetType());
                    pObject = (T)serializer.ReadObject(ms);

                    ms.Close();
                    ms.Dispose();
                }
                else
                {
                    DataContractSerializer serializer = new DataContractSerializer(typeof(T));

                    // Create a FileStream that will read data from file.
                    using FileStream fileStream = new FileStream(szFilePath, FileMode.Open);

                    // Create an XmlDictionaryReader to read the xml data
                    using XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas());
                    // Every element that starts a T contract is read whole, so the last match is
                    // returned; with no match pObject stays default and the result is false.
                    while (reader.Read())
                    {
                        // Read each Element in the xml file.
                        XmlNodeType nType = reader.NodeType;

                        // Begining of an element.
                        if (nType == XmlNodeType.Element)
                        {
                            if (serializer.IsStartObject(reader))
                            {
                                Console.WriteLine("Found the element");
                                pObject = (T)serializer.ReadObject(reader);
                                bSuccessful = true;
                            }
                        }
                    }
                    // An exception before these calls closes both through their using declarations.
                    reader.Close();
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("AEntity::Deserialize() Exception found = " + ex.Message);
            }

            return bSuccessful;
        }
    }
}
