using System;
using UnityEngine;
using System.Runtime.CompilerServices;

// <summary>
// Contains both the settings & startup logic for the UIController.
// Startup expects a GameControllerHelper as it's parameter.
// </summary>
internal static class UIController<T> where T : UIControllerHelper<T>
{
    //<summary>
    //The instance of UIController.
    //</summary>
    private static T uicontrollerHelper;

    //<summary>
    //Startup.
    //</summary>
    //<param name='pParent'>
    //The GameController instance that will be holding this.
    //</param>
    public static void Startup(GameControllerHelper pParent)
    {
		// Only one helper object is kept: any object with this name, from any T, is destroyed
		// first. Destruction waits until the end of the frame, so until then the old and new
		// objects share the name.
		UnityEngine.Object.DestroyObject(GameObject.Find("UIControllerHelper"));
	
        UIController<T>.uicontrollerHelper = new GameObject("UIControllerHelper").AddComponent<T>();
        UIController<T>.uicontrollerHelper.Startup(pParent);
        UnityEngine.Object.DontDestroyOnLoad(UIController<T>.uicontrollerHelper);
    }

    /// <summary>
    /// Startup must have run for this T first. The field exists once per closed generic type, so
    /// each T needs its own Startup.
    /// </summary>
    public static void Init() 
    {
        UIController<T>.uicontrollerHelper.Init();
    }
}
