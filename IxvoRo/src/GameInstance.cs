/*
 * Holds game-wide state behind a lazily created singleton: the player profile, level manager,
 * loaded sound clips and per-language text tables. The constructor starts the game controller and
 * web manager, picks one language from the device setting, starts a fresh profile and loads the
 * sound clips under fixed keys. LoadAssetData then loads the data bank and levels and either reads
 * the saved profile or writes a new one, and later score changes save it again. Profiles are
 * stored as DataContract XML, optionally Triple DES encrypted under a key hashed from the device
 * identifier, with the previous file kept as a .backup beside it.
 */
using UnityEngine;
using System;
using System.Runtime;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using IxvoRo.Platform_All;

public class GameInstance
{
    /// <summary>
    /// The order here matters: LoadInGameText fills m_mapDict before SetDataDefaultLang can search
    /// it, and Player.start runs on the field-initialised profile that LoadAssetData later stamps
    /// and saves when no profile file exists.
    /// </summary>
    public GameInstance()
    {
        GameController.Start();		// Game Controller Start Up
        WWWManager.Start();
        LoadInGameText();			// Init Language to local text
		
        ApplicationBundleVersion = CurrentBundleVersion.version;
        GMDebug.Log("Application Bundler Version = " + ApplicationBundleVersion);

        Player.start();				// Init Player

        // Audios
        GMDebug.Log("GameInstance: Adding Audio Source");
        // Dictionary.Add throws on a duplicate key, so each name may appear once. Resources.Load
        // takes a path relative to a Resources folder without extension, and the as-cast leaves a
        // null clip when the asset is missing or is not audio.
        sounds.Add("close", Resources.Load("Audios/22050Hz-96k/UI Window Close") as AudioClip);
        sounds.Add("open", Resources.Load("Audios/22050Hz-96k/UI Window Open") as AudioClip);
        sounds.Add("bomb", Resources.Load("Audios/22050Hz-96k/Gameplay Bomb Explosion") as AudioClip);
        sounds.Add("hit", Resources.Load("Audios/22050Hz-96k/Gameplay Hammer Whack Effect") as AudioClip);
        sounds.Add("carrot", Resources.Load("Audios/22050Hz-96k/Gameplay Carrot Acquired Effect") as AudioClip);
		sounds.Add ("up", Resources.Load("Audios/22050Hz-96k/Gameplay Animals Coming Out of the Ground") as AudioClip);
		sounds.Add ("time add", Resources.Load("Audios/22050Hz-96k/Gameplay Timer Acquired") as AudioClip);
		sounds.Add ("time run out", Resources.Load("Audios/22050Hz-96k/Gameplay Timer Running Out") as AudioClip);
    }

    /// <summary>
    /// Backing field for Instance; null until Instance is first read.
    /// </summary>
    private static GameInstance m_hInstance = null;

    public void Init()
    {
    }

    public void Start()
    {
    }

    public void PopIAPUI()
    {
    }

    /// <summary>
    /// Adds iScore both through AddScore and to Experiences, then rewrites the whole profile file,
    /// so every call pays for a save with its backup move and encryption. Does nothing while Player
    /// is null.
    /// </summary>
    public void AddPlayerScore(int iScore)
    {
        if (Player != null)
        {
            Player.AddScore(iScore);
            Player.Experiences += iScore;

            SavePlayerProfile();
        }
    }

    /// <summary>
    /// Only Experiences is zeroed; whatever AddScore accumulated is left as it is. The profile is
    /// saved afterwards.
    /// </summary>
    public void ClearAccumulatedPlayerScore()
    {
        if (Player != null)
        {
            Player.Experiences = 0;
            SavePlayerProfile();
        }
    }

    /// <summary>
    /// The device identifier is the encryption secret, so the file reads back only on a device
    /// reporting the same identifier. Returns false only when Player is null; a failed write
    /// arrives as the exception Serialize throws, not as false.
    /// </summary>
    public bool SavePlayerProfile()
    {
        if (Player != null)
        {
            GMDebug.Log("Saving PlayerProfilePath = " + PlayerProfilePath);
            Player.RoundUpStructure(false);
            return Serialize<PlayerProfile>(PlayerProfilePath, Player, true, SystemInfo.deviceUniqueIdentifier);
        }

        return false;
    }

    public bool LoadPlayerProfile()
    {
        GMDebug.Log("Load PlayerProfilePath = " + PlayerProfilePath);
        // Player itself is the out argument, so Deserialize sets it to null before reading; if
        // reading throws, Player stays null. The secure flag and secret must match the ones
        // SavePlayerProfile uses.
        return Deserialize<PlayerProfile>(PlayerProfilePath, out Player, true, SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Does nothing unless the data bank loads. A profile is written when no file exists, or the
    /// file read back as null or could not be read; in these cases the version is stamped and
    /// Init(false) runs. A readable file is kept as it is and gets Init(true).
    /// </summary>
    public void LoadAssetData()
    {
        if (DataBank.Instance.Deserialize(DataBankPath))
        {
            CLevelManager.Load(out LevelManager);
            bool bNeedSave = true;

            // With no file at all, bNeedSave stays true and the profile created by the constructor
            // is the one stamped and saved below.
            if (File.Exists(PlayerProfilePath))
            {
                bool bLoaded = false;
                // Only the read is guarded: decrypt, XML and type errors from Deserialize all land
                // in this catch and are logged, which sends control to the fallback below.
                try
                {
                    bLoaded = LoadPlayerProfile();
                }
                catch (Exception hException)
                {
                    GMDebug.LogError("LoadAssetData() " + hException.Message);
                }

                if (bLoaded)
                {
                    Player.Init(true);
                    bNeedSave = false;

                    GMDebug.Log("LoadAssetData() Game prepared successfully !!");
                }
                else
                {
                    // A null result or a file that could not be read left Player null, so a new
                    // profile is built and started the same way the constructor does it.
                    Player = new PlayerProfile();
                    Player.start();
                }
            }

            if (bNeedSave && Player != null)
            {
                Player.Version = this.ApplicationBundleVersion;
                Player.Init(false);

                if (SavePlayerProfile())
                {
                    GMDebug.Log("LoadAssetData() Game prepared successfully !!");
                }
                else
                {
                    GMDebug.Log("LoadAssetData() Game failed to prepared !!");
                }
            }

            // The handler is attached after Init and the first save, so property changes made
            // during them are not logged. Each call of LoadAssetData adds one more subscription.
            Player.PropertyChanged += new PropertyChangedEventHandler(this.OnPlayerProfilePropertyChanged);
        }
    }

    /// <summary>
    /// The first reader pays for the constructor's controller start-up, text loading and audio
    /// loads.
    /// </summary>
    public static GameInstance Instance
    {
        get
        {
            if (m_hInstance == null)
            {
                m_hInstance = new GameInstance();
            }

            return m_hInstance;
        }
    }

    /// <summary>
    /// Key into m_mapDict for the active language; stays 0 until SetDataDefaultLang finds the
    /// chosen language name.
    /// </summary>
    private int m_iDefaultLang;
    /// <summary>
    /// Throws KeyNotFoundException when m_iDefaultLang is not a key of m_mapDict; on a Chinese
    /// device the only key is 1, so SetDataDefaultLang must run before this is read, as GameStart
    /// does.
    /// </summary>
    public string DefaultLangToken
    {
        get
        {
            return m_mapDict[m_iDefaultLang];
        }
    }

    private string m_szDefaultLang = string.Empty;

    /// <summary>
    /// Language index to language name. LoadInGameText puts exactly one entry here, 0 for English
    /// or 1 for a Chinese variant, and the index is the column position ParseLocalizedToken reads
    /// for that language.
    /// </summary>
    private Dictionary<int, string> m_mapDict = new Dictionary<int, string>();
    /// <summary>
    /// Language name to that language's key-to-text table; only the language registered by
    /// LoadInGameText has a table, so tokens for any other language are refused.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> m_mapTextDict = new Dictionary<string, Dictionary<string, string>>();

    public bool isIAP;

    public SocialNetworkManager SocialNetworkManager;

    public string CompanyWeb = "http://www.studio.example/";
    
    public string PetManiacAndroidMarket        = string.Empty;
    public string PetManiacAppsStore            = string.Empty;
    public string CarrotRushAndroidMarket       = string.Empty;
    public string CarrotRushAppsStore           = string.Empty;

    public string ApplicationBundleVersion  = "0.0.0";

    /// <summary>
    /// Replaced by LoadPlayerProfile, and left null when that load fails.
    /// </summary>
    public PlayerProfile Player = new PlayerProfile();
    public CLevelManager LevelManager = new CLevelManager();

    public Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    public bool isPlayingBGM = true;
    public bool isPlayingSound = true;

    // Accessor
    public string DataBankPath  { get { return "XML/Game_DataPackage"; } }
    public string HouseKeepPath { get { return "XML/Game_HouseKeep"; } }
    /// <summary>
    /// Every save also keeps the previous file at this path plus ".backup".
    /// </summary>
    public string PlayerProfilePath { get { return Application.persistentDataPath + "/PlayerProfile.dat"; } }

    /// <summary>
    /// Linear search by value for m_szDefaultLang; m_iDefaultLang is left unchanged when no entry
    /// matches.
    /// </summary>
    public void SetDataDefaultLang()
    {
        foreach (KeyValuePair<int, string> p in m_mapDict)
        {
            if (p.Value.Equals(m_szDefaultLang))
            {
                m_iDefaultLang = p.Key;
                break;
            }
        }
    }

    /// <summary>
    /// Returns 0 when the language has a table, after adding the key or replacing its value, and 1
    /// when the language is unknown, in which case nothing is stored.
    /// </summary>
    public int SetLocalizedToken(string lang, string key, string value)
    {
        if (m_mapTextDict.ContainsKey(lang))
        {
            if (!m_mapTextDict[lang].ContainsKey(key))
            {
                m_mapTextDict[lang].Add(key, value);
            }
            else
            {
                m_mapTextDict[lang][key] = value;
            }

            return 0;
        }

        return 1;
    }

    /// <summary>
    /// A missing language and a missing key both give string.Empty, so callers cannot tell them
    /// apart from an empty translation.
    /// </summary>
    public string GetLocalizedToken(string lang, string key)
    {
        if (m_mapTextDict.ContainsKey(lang) && m_mapTextDict[lang].ContainsKey(key))
        {
            return m_mapTextDict[lang][key];
        }

        return string.Empty;
    }

    /// <summary>
    /// Value i of the comma-separated line goes to the language with index i; positions with no
    /// registered language are skipped. Example: with m_mapDict holding only 1 =
    /// "TraditionalChinese", "Start,Kaishi" stores "Kaishi" for that language and ignores "Start".
    /// A value therefore cannot contain a comma. The result is always true.
    /// </summary>
    public bool ParseLocalizedToken(string szLocalizedStr, string szToken)
    {
        String[] langs = szLocalizedStr.Split(',');

        for (int i = 0; i < langs.Length; i++)
        {
            if (m_mapDict.ContainsKey(i) == true)
            {
                GMDebug.Log( "[ParseLocalizedToken] " + m_mapDict[i] + " => " + szToken + " ," + langs[i]);

                SetLocalizedToken(m_mapDict[i], szToken, langs[i]);
            }
        }

        return true;
    }


    /// <summary>
    /// Time.realtimeSinceStartup is read at the moment of the call and keeps counting while time
    /// scale is changed or zero.
    /// </summary>
    public float getGameStartTime()
    {
        return Time.realtimeSinceStartup;
    }

    // ============================================================
    // Sound Controll          
    // ============================================================
    public void SetSoundObjects(GameObject soundObj, GameObject contSoundObj, GameObject bgmObj, GameObject customerSoundObj)
    {
        // The four objects are passed on unchanged; GameStart hands over its inspector fields, any
        // of which may be null.
        GameController.SetSoundObjects(soundObj, contSoundObj, bgmObj, customerSoundObj);
    }

    /// <summary>
    /// Reads Player without a null check.
    /// </summary>
    public void ShowPlayerProfile()	// for debug
    {
        GMDebug.Log("ID            : " + Player.ID);
        GMDebug.Log("Name          : " + Player.Name);
        GMDebug.Log("Experiences   : " + Player.Experiences.ToString());
        GMDebug.Log("Level         : " + Player.Level.ToString());
    }

    /// <summary>
    /// Any existing file is moved to .backup first, after deleting the older backup, so one earlier
    /// copy is kept; FileMode.CreateNew then succeeds because the path was just freed. If the move
    /// succeeds and the write fails, the only copy left is the .backup file. Every failure is
    /// rethrown as a plain Exception carrying just the message.
    /// </summary>
    public bool Serialize<T>(string szFilePath, T pObject, bool bSecure, string szSecret)
    {
        bool bRetVal = false;
        
        try
        {
			if( File.Exists( szFilePath ) )
			{
				if( File.Exists( szFilePath+".backup" ) )
				{
					File.Delete( szFilePath+".backup" );
				}

				File.Move( szFilePath, szFilePath+".backup" );
			}
			
            if(bSecure)
            {
                // The secure path builds the whole XML text in memory because it is encrypted in
                // one TransformFinalBlock call; the file then holds raw ciphertext bytes, not
                // Base64.
                string contents = string.Empty;
                byte[] cipherData;

                using(StringWriter textWriter = new StringWriter())
                {
                    using(XmlTextWriter xmlWriter = new XmlTextWriter(textWriter))
                    {
                        xmlWriter.Formatting = Formatting.Indented;
                        DataContractSerializer pDataContractSerializer = new DataContractSerializer(typeof(T));
                        pDataContractSerializer.WriteObject(xmlWriter, pObject);
                        contents = textWriter.GetStringBuilder().ToString();
                        cipherData = DoEncrypt(contents, szSecret);
                    }
                }

                using (FileStream fileStream = new FileStream(szFilePath, FileMode.CreateNew))
                {
                    fileStream.Write(cipherData, 0, cipherData.Length);
                    fileStream.Flush();
                    bRetVal = true;
                }
            }
            else
            {
                // The plain path writes indented XML straight to the file through StreamWriter's
                // default UTF-8 encoding, which Deserialize decodes as UTF-8.
                DataContractSerializer pDataContractSerializer = new DataContractSerializer(typeof(T));
                
                using (StreamWriter fileStream = new StreamWriter(szFilePath))
                {
                    using(XmlTextWriter xmlWriter = new XmlTextWriter(fileStream))
                    {
                        xmlWriter.Formatting = Formatting.Indented;
                        pDataContractSerializer.WriteObject(xmlWriter, pObject);
                        xmlWriter.Flush();
                        bRetVal = true;
                    }
                }
            }
		}
		catch(Exception hException)
		{
			throw new Exception("GameInstance::Serialize() Exception found = " + hException.Message);
		}
        
        return bRetVal;
    }

    public bool Deserialize<T>(string szFilePath, out T hObject, bool bSecure, string szSecret)
    {
        bool bRetVal = false;
        // Assigning default first means the out parameter has a value even when an exception
        // leaves the method. True is returned only when the serializer yields a non-null object.
        hObject = default(T);

        try
        {
            string contents = string.Empty;

            using FileStream fileStream = new FileStream(szFilePath, FileMode.Open);

            // The whole file is read into one buffer; Convert.ToInt32 throws for a file longer
            // than int.MaxValue bytes, which ends up in the wrapped exception below.
            int fileLen  = Convert.ToInt32(fileStream.Length);
            byte[] fileContent = new byte[fileLen];

            fileStream.Read (fileContent, 0, fileLen);

            if (bSecure)
            {
                // Decryption needs the secret used at save time; with a different secret the PKCS7
                // padding check almost always fails and throws.
                contents = DoDecrypt(fileContent, szSecret);
            }
            else
            {
                contents = System.Text.Encoding.UTF8.GetString(fileContent);
            }

            fileStream.Close();

            // The text is parsed into an XmlDocument, an XML 1.0 declaration is inserted before
            // the root, and the serializer reads the rebuilt OuterXml instead of the raw contents.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(contents);

            XmlDeclaration decl = doc.CreateXmlDeclaration("1.0", null, null);
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(decl, root);

            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(doc.OuterXml));

            // The decoded profile XML is logged in full on every load.
            GMDebug.Log(doc.InnerXml);

            DataContractSerializer pDataContractSerializer = new DataContractSerializer(typeof(T));
            hObject = (T)pDataContractSerializer.ReadObject(reader);

            if(hObject != null)
            {
                bRetVal = true;
            }
        }
        catch(Exception hException)
        {
            throw new Exception("GameInstance::Deserialize() Exception found = " + hException.Message);
        }
        
        return bRetVal;
    }

    /// <summary>
    /// The key is the 16-byte MD5 hash of the secret's ASCII bytes, which Triple DES takes as a
    /// two-key key; ASCII encoding turns any non-ASCII character of the secret into '?'. PKCS7 pads
    /// to whole 8-byte blocks: 20 bytes of text become 24 bytes, and exactly 16 bytes become 24 as
    /// well.
    /// </summary>
    private byte[] DoEncrypt(string toEncrypt, string key)
    {
        byte[] keyArray;
        // Text is encoded as UTF-8, and DoDecrypt decodes it with UTF-8 too.
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
        keyArray = hashmd5.ComputeHash(Encoding.ASCII.GetBytes(key));
        hashmd5.Clear();

        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
        tdes.Key = keyArray;
        tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
        tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

        ICryptoTransform cTransform = tdes.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        tdes.Clear();

        return resultArray;
    }

    /// <summary>
    /// Same key derivation, mode and padding as DoEncrypt, so it reverses DoEncrypt output made
    /// with the same secret; the plaintext is decoded as UTF-8.
    /// </summary>
    private string DoDecrypt(byte[] toDecryptArray, string key)
    {
        byte[] keyArray;

        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
        keyArray = hashmd5.ComputeHash(Encoding.ASCII.GetBytes(key));
        hashmd5.Clear();

        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
        tdes.Key = keyArray;
        tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
        tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

        ICryptoTransform cTransform = tdes.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        tdes.Clear();

        return Encoding.UTF8.GetString(resultArray);
    }

    /// <summary>
    /// Takes Base64 text and decodes it to bytes first; text that is not valid Base64 throws
    /// FormatException before any decryption.
    /// </summary>
    private string DoDecrypt(string cipherString, string key)
    {
        byte[] keyArray;
        byte[] toDecryptArray = Convert.FromBase64String(cipherString);

        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
        keyArray = hashmd5.ComputeHash(Encoding.ASCII.GetBytes(key));
        hashmd5.Clear();

        TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
        tdes.Key = keyArray;
        tdes.Mode = System.Security.Cryptography.CipherMode.ECB;
        tdes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

        ICryptoTransform cTransform = tdes.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        tdes.Clear();

        return Encoding.UTF8.GetString(resultArray);
    }

    /// <summary>
    /// Finds the changed property on the sender by name through reflection and logs its current
    /// value.
    /// </summary>
    private void OnPlayerProfilePropertyChanged(System.Object sender, PropertyChangedEventArgs e)
    {
        PropertyInfo prop = sender.GetType().GetProperty(e.PropertyName);
        object[] parameter = new object[0];

        GMDebug.Log("PlayerProfile::PropertyChanged(" + e.PropertyName + ") = " + prop.GetValue(sender, parameter));
    }

    /// <summary>
    /// Logs the old and new level, the level text and the experience needed for the next level, and
    /// returns 0.
    /// </summary>
    private int LEVELUP_EVENT(int iOldLevel, int iNewLevel, string szLevelText, int iNextExp)
    {
        GMDebug.Log("Level up !!! From " + iOldLevel.ToString() + " -> " + iNewLevel.ToString() + " (" + szLevelText + ") Exp to next level = " + iNextExp.ToString());

        return 0;
    }

    /// <summary>
    /// This and the panel and advert methods below forward straight to GameController.
    /// </summary>
    public void SpawnSinglePlayerResultPanel(int iScore)
    {
        GameController.SpawnSinglePlayerResultPanel(iScore);
    }

    public void Spawn2PlayersResultPanel(int iP1Score, int iP2Score)
    {
        GameController.Spawn2PlayersResultPanel(iP1Score, iP2Score);
    }

    public void ClosePlayerResultPanel()
    {
        GameController.ClosePlayerResultPanel();
    }
    
    public void SpawnPetManiacAdv()
    {
        GameController.SpawnPetManiacAdv();
    }
    
    public void ClosePetManiacAdv()
    {
        GameController.ClosePetManiacAdv();
    }
    
    /// <summary>
    /// Any system language other than Chinese falls to English. For Chinese, the lowercased device
    /// display name decides: names matching or containing Taiwan or Hong Kong give
    /// "TraditionalChinese", all others "SimplifedChinese". The chosen name is passed to the text
    /// database loader and registered under its index.
    /// </summary>
    private void LoadInGameText()
    {
        SystemLanguage lang = Application.systemLanguage;
        GMDebug.Log("LoadInGameText() - Application System Language = " + lang.ToString());

        switch (lang)
        {
            case SystemLanguage.Chinese:
                {
                    String szDeviceLang = GMEssentials.GetDeviceLanguageDisplayName().ToLower();
                    GMDebug.Log("LoadInGameText() - SystemLanguage.Chinese - " + szDeviceLang);

                    // Chinese (Taiwan), Chinese (Traditional), Chinese (Hong Kong SAR China)
                    // Chinese (Simplified), Chinese (China, PR)
                    if( szDeviceLang.Equals("chinese (taiwan)") ||
                        szDeviceLang.Equals("chinese (traditional)") ||
                        szDeviceLang.Equals("chinese (hong kong sar china)") ||
                        szDeviceLang.Contains("hong kong") ||
                        szDeviceLang.Contains("taiwan") )
                    {
                        m_szDefaultLang = "TraditionalChinese";
                    }
                    else
                    {
                        m_szDefaultLang = "SimplifedChinese";
                    }

                    GameController.LoadInGameTextDB("Text/InGameText", m_szDefaultLang);

                    // Index 1 makes the Chinese variant read the second comma-separated column in
                    // ParseLocalizedToken. Add throws on a repeated key, which holds because this
                    // runs only from the constructor.
                    m_mapDict.Add(1, m_szDefaultLang);
                    m_mapTextDict.Add(m_mapDict[1], new Dictionary<string, string>());

                    break;
                }
            case SystemLanguage.English:
            default:
                {
                    m_szDefaultLang = "English";
                    GameController.LoadInGameTextDB("Text/InGameText", m_szDefaultLang);

                    // Index 0 makes English read the first comma-separated column in
                    // ParseLocalizedToken.
                    m_mapDict.Add(0, m_szDefaultLang);
                    m_mapTextDict.Add(m_mapDict[0], new Dictionary<string, string>());

                    break;
                }
        }
    }
}
