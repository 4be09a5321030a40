/*
 * Stateless static helpers for text handling (hashing, URI escaping, unquoting web responses), for
 * turning XML responses into data contract objects, and for local file and folder access. Failures
 * either propagate or are rethrown as new exceptions.
 */
using System;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace WelnoVioLib
{
    public class WelnoVioLibCommon
    {
        public static string GetIP()
        {
            return "";
        }

        /// <summary>
        /// Each of the 16 digest bytes becomes two lowercase hex digits, so the result is always 32
        /// characters; a byte 0x0A becomes 0a. A null input throws.
        /// </summary>
        public static String GetMd5Hash(String input)
        {
            MD5 md5Hash = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        public static string DoEncrypt(string toEncrypt)
        {
            return toEncrypt;
        }

        public static string DoDecrypt(string cipherString)
        {
            return cipherString;
        }

        /// <summary>
        /// Reverses DoEncode: percent sequences such as %20 become the characters they encode.
        /// </summary>
        public static String DoDecode(String szInput)
        {
            // decoding
            return Uri.UnescapeDataString(szInput);
        }


        /// <summary>
        /// Percent-encodes every character outside the URI unreserved set, e.g. a b&amp;c becomes
        /// a%20b%26c.
        /// </summary>
        public static String DoEncode(String szInput)
        {
            // encoding
            return Uri.EscapeDataString(szInput);
        }

        /// <summary>
        /// A leading quote strips both the first and the last character, then every backslash is
        /// removed, not only those before quotes: a quoted {\"a\":1} comes out as {"a":1}, while \n
        /// would become n. A lone quote becomes empty, as Math.Max keeps the length at 0.
        /// </summary>
        public static String PrepareWebRespone(String szInput)
        {
            // Need to do some formatting work
            if (szInput.Length > 0)
            {
                // remove leading ""
                if (szInput.IndexOf('\"') == 0)
                {
                    szInput = szInput.Substring(1, Math.Max(szInput.Length - 2, 0));
                }

                if (szInput.Length > 0)
                {
                    // Replace all \" to "
                    return szInput = szInput.Replace("\\", "");
                }
            }

            return szInput;
        }

        /// <summary>
        /// XmlResolver is null, so no external DTDs or entities are fetched. The root must match
        /// T's contract name in the default namespace derived from the CLR namespace WelnoVioLib,
        /// e.g. CMSG for CMessage, or ReadObject throws; any failure is rethrown as a plain
        /// Exception with only its message.
        /// </summary>
        public static T HttpResponseSerialize<T>(String szResponse)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(szResponse);
                // The declaration added here sets no encoding, so the text is read as given; a
                // response that has its own declaration keeps it.
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
                XmlElement root = doc.DocumentElement;
                if (!(doc.FirstChild is XmlDeclaration))
                {
                    doc.InsertBefore(xmldecl, root);
                }

                XmlReader xmlReader = XmlReader.Create(new StringReader(doc.OuterXml));

                DataContractSerializer serializer = new DataContractSerializer(typeof(T));

                return (T)serializer.ReadObject(xmlReader);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// CreateDirectory also creates any missing parent folders.
        /// </summary>
        public static void MakeSureFolderExist(string szFolder)
        {
            bool bIsCacheFolderExist = Directory.Exists(szFolder);
            if (!bIsCacheFolderExist)
            {
                Directory.CreateDirectory(szFolder);
            }
        }

        public static bool CacheWebImage(string szImageURL, string cachingPath)
        {
            Boolean bSuccessful = false;

            return bSuccessful;
        }

        /// <summary>
        /// Returns false when File.Exists finds no file at szLocalFilePath, otherwise true;
        /// File.Exists reports false rather than throwing for a bad or null path.
        /// </summary>
        public static bool IsLocalFileExists(string szLocalFilePath, string szImageURL, string cachingPath)
        {
            Boolean bSuccessful = false;

            try
            {
                if (!File.Exists(szLocalFilePath))
                {
                    return false;
                }

                bSuccessful = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bSuccessful;
        }

        /// <summary>
        /// Loads the whole file into an array sized to its length, with the length cast to int, so
        /// files must be under 2 GB. Any failure, such as a missing file, is rethrown, so a normal
        /// return is always true.
        /// </summary>
        public static bool GetImageData(String szImagePath, out Byte[] dataImage)
        {
            bool bIsSuccessful = false;
            dataImage = null;

            try
            {
                FileStream imgStream = new FileStream(szImagePath, FileMode.Open, FileAccess.Read);
                dataImage = new byte[imgStream.Length];
                imgStream.Read(dataImage, 0, (int)imgStream.Length);
                imgStream.Close();

                bIsSuccessful = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }


            return bIsSuccessful;
        }

        public static bool ResizeImage(string path, string originalFilename, string destFilePath, int canvasWidth, int canvasHeight)
        {
            bool bSuccessful = false;

            return bSuccessful;
        }
    }
}
