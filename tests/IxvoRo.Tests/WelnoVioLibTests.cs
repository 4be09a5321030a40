/*
 * Tests the shared library's entity and helper code: item details, XML round trips in memory and
 * through a file, and the placeholder entries of the result and content dictionaries. They also
 * cover profile timeouts, response parsing, hashing, URL encoding and local file helpers. xUnit
 * builds a new instance for each test, so each test gets its own temp folder name, which Dispose
 * deletes afterwards.
 */
using System;
using System.IO;
using WelnoVioLib;
using Xunit;

namespace IxvoRo.Tests
{
    public class WelnoVioLibTests : IDisposable
    {
        /// <summary>
        /// Only the tests that need this folder create it.
        /// </summary>
        private readonly String m_szTempDir = Path.Combine(Path.GetTempPath(), "WelnoVioLibTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_szTempDir))
            {
                Directory.Delete(m_szTempDir, true);
            }
        }

        /// <summary>
        /// The accented name checks that non-ASCII text survives both round trips; the two details
        /// have IDs 1 and 2.
        /// </summary>
        private static CItem MakeItem()
        {
            CItem item = new CItem();
            item.SetID(7);
            item.SetName("\u00c9p\u00e9e");
            item.Price = 9.5f;
            foreach (Int32 id in new Int32[] { 1, 2 })
            {
                CItemDetail detail = new CItemDetail();
                detail.SetID(id);
                detail.SetName("Detail" + id);
                item.AddDetail(detail);
            }
            return item;
        }

        private static void AssertSameItem(CItem item)
        {
            Assert.Equal(7, item.GetID());
            Assert.Equal("\u00c9p\u00e9e", item.GetName());
            Assert.Equal(9.5f, item.Price);
            Assert.Equal(2, item.ProductDetails.Count);
            item.GetDetail(2, out CItemDetail detail);
            Assert.Equal("Detail2", detail.GetName());
        }

        [Fact]
        public void Item_AddDetail_KeepsFirstOfSameId_AndGetDetailOfUnknownIdIsNull()
        {
            CItem item = MakeItem();
            CItemDetail duplicate = new CItemDetail();
            duplicate.SetID(1);
            duplicate.SetName("Other");

            item.AddDetail(duplicate);

            // GetDetail answers through its out parameter and gives null for an ID it does not
            // hold, as with 99 below.
            item.GetDetail(1, out CItemDetail first);
            Assert.Equal("Detail1", first.GetName());
            Assert.Equal(2, item.ProductDetails.Count);
            item.GetDetail(99, out CItemDetail missing);
            Assert.Null(missing);
        }

        [Fact]
        public void Item_SerializeThenDeserialize_InMemory_RoundTrips()
        {
            // A null path with true makes Serialize put the XML in the out string, and Deserialize
            // takes the same flag to read that string rather than a file.
            MakeItem().Serialize(null, true, out String xml);

            AEntity.Deserialize<CItem>(xml, out CItem back, true);

            AssertSameItem(back);
        }

        [Fact]
        public void Item_SerializeThenDeserialize_ThroughFile_RoundTrips()
        {
            WelnoVioLibCommon.MakeSureFolderExist(m_szTempDir);
            String szPath = Path.Combine(m_szTempDir, "item.xml");

            Assert.True(MakeItem().Serialize(szPath, false, out String _));
            // The file's root is AEntity with i:type naming CItem, so it is read back as AEntity.
            Assert.True(AEntity.Deserialize<AEntity>(szPath, out AEntity back, false));

            AssertSameItem(Assert.IsType<CItem>(back));
        }

        [Fact]
        public void LuckyDrawResult_DummyEntry_FillsEmptyResultOnly()
        {
            CLuckyDrawResult result = new CLuckyDrawResult();

            // Init puts DUMMY with a null value into the empty result. A real entry displaces it,
            // and deleting the last real entry brings it back.
            result.Init();
            Assert.Single(result.Result);
            Assert.Null(result.Result["DUMMY"]);

            result.AddResult("GOLD", "100");
            Assert.Equal("100", Assert.Single(result.Result).Value);

            result.DelResult("GOLD");
            Assert.Equal("DUMMY", Assert.Single(result.Result).Key);
        }

        [Fact]
        public void MessageContent_DummyEntry_SeededWhenNull_DroppedOnAdd_NotRestoredOnDelete()
        {
            CMSGC content = new CMSGC();
            // Init leaves an existing empty list as it is and seeds DUMMY with 0 only when the
            // list is null. Deleting the last entry does not restore DUMMY.
            content.Init();
            Assert.Empty(content.CLIST);

            content.CLIST = null;
            content.Init();
            Assert.Equal(0, content.CLIST["DUMMY"]);

            content.AddContent("GEM", 3);
            Assert.Equal("GEM", Assert.Single(content.CLIST).Key);

            content.DelContent("GEM");
            Assert.Empty(content.CLIST);
        }

        [Fact]
        public void PlayerProfile_IsTimeOut_TrueOnceTimeoutMinutesHavePassed()
        {
            CPlayerProfile profile = new CPlayerProfile();
            // A profile last seen 30 minutes ago is timed out against a 30-minute limit but not
            // against 31.
            profile.LastAccessTime = DateTime.Now.AddMinutes(-30);

            Assert.True(profile.IsTimeOut(30));
            Assert.False(profile.IsTimeOut(31));
        }

        [Fact]
        public void HttpResponseSerialize_ReadsLeaderBoardResultFromXml()
        {
            // Takes the XML with or without a declaration: it adds one where there is none.
            String szXml =
                "<LBR xmlns=\"http://schemas.datacontract.org/2004/07/WelnoVioLib\">" +
                "<CDT>2024-05-02T10:00:00</CDT><EDT>2024-05-09T00:00:00</EDT><LBID>4</LBID>" +
                "<PL><LBRD><PID>11</PID><PNAME>Ann</PNAME><RANK>1</RANK></LBRD></PL>" +
                "<RANK>2</RANK><SDT>2024-05-01T00:00:00</SDT></LBR>";

            // The elements come in alphabetical order in the data contract namespace. EDT fills
            // EndDT, and each LBRD inside PL becomes one row.
            CLeaderBoardResult result = WelnoVioLibCommon.HttpResponseSerialize<CLeaderBoardResult>(szXml);

            Assert.Equal(4, result.LBID);
            Assert.Equal(2, result.RANK);
            Assert.Equal(new DateTime(2024, 5, 9), result.EndDT);
            LBRD row = Assert.Single(result.PL);
            Assert.Equal(11, row.PID);
            Assert.Equal("Ann", row.PNAME);
            Assert.Equal(1, row.RANK);
            Assert.Equal(4, WelnoVioLibCommon.HttpResponseSerialize<CLeaderBoardResult>("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + szXml).LBID);
        }

        [Fact]
        public void GetMd5Hash_GivesLowercaseHexDigest()
        {
            // The expected value is 32 lowercase hex characters with no separators.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", WelnoVioLibCommon.GetMd5Hash("abc"));
        }

        [Fact]
        public void DoEncode_PercentEncodes_AndDoDecodeRestores()
        {
            // Space, ampersand and slash become %20, %26 and %2F, and the accented letter becomes
            // its two UTF-8 bytes.
            String szEncoded = WelnoVioLibCommon.DoEncode("a b&c/\u00e9");

            Assert.Equal("a%20b%26c%2F%C3%A9", szEncoded);
            Assert.Equal("a b&c/\u00e9", WelnoVioLibCommon.DoDecode(szEncoded));
        }

        [Fact]
        public void PrepareWebRespone_StripsSurroundingQuotesAndBackslashes()
        {
            // The outer quotes and the escaping backslash are removed, so the inner quote stays; a
            // lone quote gives an empty string.
            Assert.Equal("a\"b", WelnoVioLibCommon.PrepareWebRespone("\"a\\\"b\""));
            Assert.Equal("", WelnoVioLibCommon.PrepareWebRespone("\""));
        }

        [Fact]
        public void FileHelpers_CreateNestedFolder_FindFile_AndReadItsBytes()
        {
            String szFolder = Path.Combine(m_szTempDir, "cache", "img");
            String szFile = Path.Combine(szFolder, "a.png");
            Byte[] data = new Byte[] { 1, 2, 3, 250 };

            WelnoVioLibCommon.MakeSureFolderExist(szFolder);
            Assert.True(Directory.Exists(szFolder));
            // The check is false before the bytes are written and true after. GetImageData must
            // then return all four bytes, including 250, unchanged.
            Assert.False(WelnoVioLibCommon.IsLocalFileExists(szFile, null, null));

            File.WriteAllBytes(szFile, data);
            Assert.True(WelnoVioLibCommon.IsLocalFileExists(szFile, null, null));
            Assert.True(WelnoVioLibCommon.GetImageData(szFile, out Byte[] read));
            Assert.Equal(data, read);
        }
    }
}
