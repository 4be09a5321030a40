/*
 * Entry MonoBehaviour that starts the game from its Start call. The first read of
 * GameInstance.Instance builds the singleton, then the default language index is resolved, the
 * sound objects are handed over, the assigned inspector objects are kept alive across scene loads
 * and achievements are started. LoadAssetData runs last, after all of these.
 */
using UnityEngine;
using IxvoRo.Platform_All;


/// 
/// This is First Script Start Up the game.Add it to any "initialize" prefabs that
/// you want to start at the beginning of your game.
/// 

public class GameStart : MonoBehaviour
{
	public GameObject SoundEffect;
	public GameObject ContSoundEffect;
	public GameObject BGM;
	public GameObject CustomerSoundEffect;
    public GameObject IAPpopup;
    public GameObject SocialNetworkManager;

	public TextAsset ingameText;
	
	void Start()
	{
        GMDebug.Log("GameStart::Start() - GameInstance Start");
        GameInstance.Instance.Start();
		
        GMDebug.Log("GameStart::Start() - SetDataDefaultLang");
        GameInstance.Instance.SetDataDefaultLang();
		
        GMDebug.Log("GameStart::Start() - SetSoundObjects");
        GameInstance.Instance.SetSoundObjects(SoundEffect,ContSoundEffect,BGM,CustomerSoundEffect);
		
		GMDebug.Log("GameStart::Start() - Set DontDestroyOnLoad");
		
        // Each object is marked only when assigned in the inspector; DontDestroyOnLoad keeps it
        // when a new scene loads.
        if (SoundEffect != null) {
            DontDestroyOnLoad(SoundEffect);
        }

        if (ContSoundEffect != null) {
            DontDestroyOnLoad(ContSoundEffect);
        }

        if (BGM != null) {	
            DontDestroyOnLoad(BGM);
        }

        if (CustomerSoundEffect != null) {
            DontDestroyOnLoad(CustomerSoundEffect);
        }
        if (IAPpopup != null) {
            DontDestroyOnLoad(IAPpopup);
        }
        if (SocialNetworkManager != null) {
            DontDestroyOnLoad(SocialNetworkManager);
        }
        
        AchievementManager.Start();
        
        GMDebug.Log("GameStart::Start() - LoadAssetData");
        GameInstance.Instance.LoadAssetData();
    }

    void Update()
    {
	}
}
