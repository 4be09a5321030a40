/*
 * Drives one pop-up target on a player's side of the screen, from rising out of the mud to being
 * hit, pulled or retracted. CreateObj sets the target's point values, rise tween, facing and
 * owner, then starts MudUp, which plays the mud animation before revealing the picture and
 * allowing hits. CustomUpdate counts down the time the target stays up, and Clicked, Dragging and
 * DragFinish handle input. Hits and pulls write score, combo, fever and time-bonus flags into
 * MainGameController.Instance. A target leaves either through DestroyObj after its retract tween
 * or through EndCarrot after a pull, and both take it off the controller's target count and list.
 */
using UnityEngine;
using System.Collections;

public class TargetObject:MonoBehaviour {

	public enum ObjType {bear,Tiger,Shiba,Carrot,Hamester,Bombs,Mouse,Boss};
	public ObjType type;
	
	public int[] RecievePoint;  //0 hammer , 1 stick, 2 carrot
	
	public bool AddTime;    
	
	public int	player;	   	 //0 top player,  1 bottom player
	/// <summary>
	/// Seconds the target stays up; CreateObj adds one second to the requested value, and a value
	/// of zero or less starts the retraction.
	/// </summary>
	public float	Timer;
	
	public bool isHit;       //hit or not
	
	public Rect rect;        //for detecting click position area
	public BoxCollider2D ThisCollider;
	public bool CanHit;		 //can't click npc until it completely erect

	public SpriteRenderer MudFront;
	public SpriteRenderer MudBack;
	public Transform Pic;
	public TweenPosition PicTween;
	public TweenPosition TimerPic;
	public TweenPosition Bomb;
	
	public GameObject NormalFace;
	public GameObject Hittedface;
	
	// Carrots pulled in this round by every carrot; MainGameController.Start resets it.
	public static int totalCarrot;

	public void CreateObj(int player, float Timer){

		ThisCollider = Pic.GetComponent<BoxCollider2D>();
		// rect starts as the sprite's pixel rectangle; ChangePosition later overwrites its x and y
		// with a screen position, while width and height stay in sprite pixels.
		rect = Pic.GetComponent<SpriteRenderer>().sprite.rect;
		TimerPic.gameObject.SetActive(true);
		TimerPic.duration = 0.1f;
		TimerPic.ResetToBeginning();
		TimerPic.gameObject.SetActive(false);
		
		PicTween.to = Pic.localPosition;
		// The rise starts one sprite height lower, in world units: a 200-pixel-high sprite at 100
		// pixels per unit starts 2 units below its resting spot.
		PicTween.from = Pic.localPosition - rect.height/Pic.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit*Vector3.up;
		
		// Vector3.back points along negative z, so the back mud ends up 0.001 behind the picture's
		// resting point and the front mud 0.003 in front of it.
		MudBack.transform.localPosition += (PicTween.to - Vector3.back*0.001f);
		MudFront.transform.localPosition += (PicTween.to + Vector3.back*0.003f);
		
		switch (type){							// setting the point for corresponding NPC
			case ObjType.bear: 
				RecievePoint = new int[3]{10, 15, 20};	
				break;
			case ObjType.Tiger:
				RecievePoint = new int[3]{3, 8, 13};
				break;
			case ObjType.Mouse:
				RecievePoint = new int[3]{4, 9, 14};
				break;
			case ObjType.Shiba:
				RecievePoint = new int[3]{1, 6, 10};
				break;
			case ObjType.Hamester:
				RecievePoint = new int[3]{-3, -8, -13};
				break;
			case ObjType.Carrot:
				// Carrot values scale with x, which runs from 8 to 14: x = 9 gives 9, 13 and 18
				// points for the three tools.
				int x = Random.Range(8,15);
				transform.position += Vector3.back;
				RecievePoint = new int[3]{1*x, Mathf.FloorToInt(1.5f*x), Mathf.FloorToInt(2*x)};
				break;
			case ObjType.Bombs:
				RecievePoint =  new int[3]{-6,-16,-25};
				break;
			case ObjType.Boss:
				// A boss gives the same 10 to 14 points whatever the tool, and Clicked draws a new
				// value on every hit.
				RecievePoint = new int[3];
				RecievePoint[0]=  Random.Range(10,15);
				RecievePoint[1]=  RecievePoint[0];
				RecievePoint[2]=  RecievePoint[0];
				break;
		}		
		
		this.player = player;
		this.Timer = Timer+1;
		AddTime = false;
		isHit 	 = false;

		if(type == ObjType.Carrot){
			// For carrots the rise target becomes the picture tween's start position scaled by one
			// half.
			PicTween.to = Pic.GetComponent<TweenPosition>().from*.5f;
		}
		else if(type == ObjType.Hamester){
			// Hamster faces stay hidden until MudUp reveals the target.
			NormalFace.SetActive(false);
			Hittedface.SetActive(false);
		}
		else{
			NormalFace.SetActive(true);
			Hittedface.SetActive(false);		
		}
		// Player 1's target is mirrored vertically (scale y is -1), while player 0's stays
		// upright.
		transform.localScale = new Vector3(1,Mathf.Pow(-1,player),1);
		Pic.GetComponent<TweenPosition>().ResetToBeginning();
		StartCoroutine(MudUp());
		// The back mud appears, and hits are accepted, only once MudUp reaches its reveal step.
		MudBack.gameObject.SetActive(false);
		CanHit = false;
	}
	/// <summary>
	/// Switches the front mud between its first two sprites twice, 0.15 s each, and holds while the
	/// game is not Running. It then reveals the target and moves on to the last two mud sprites.
	/// </summary>
	public IEnumerator MudUp(){
		int i=0;
		while (i<2){
			MudFront.sprite= MainGameController.Instance.MudFrontSprite[0];
			yield return new WaitForSeconds(0.15f);
			while(MainGameController.Instance.gameState != MainGameController.GameState.Running){
				yield return new WaitForEndOfFrame();
			}
			MudFront.sprite= MainGameController.Instance.MudFrontSprite[1];
			yield return new WaitForSeconds(0.15f);
			while(MainGameController.Instance.gameState != MainGameController.GameState.Running){
				yield return new WaitForEndOfFrame();
			}
			i++;
		}
	
		
		// Only one reveal tween plays: the time-bonus picture comes first, then the bomb tween for
		// bombs and hamsters, and otherwise the normal rise.
		if(AddTime) {
			GameController.ToggleContinuesSoundEffect( "time add", GameControllerHelper.AudioPlaybackOperation.Play );
			TimerPic.PlayForward();
		}
		else if(type == ObjType.Bombs || type == ObjType.Hamester){
			Bomb.PlayForward();
		}
		else {
			PicTween.PlayForward();
		}
		
		if(type==ObjType.Hamester ){
			NormalFace.SetActive(true);
		}
		CanHit = true;
		MudFront.sprite = MainGameController.Instance.MudFrontSprite[2];
		MudBack.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		while (MainGameController.Instance.gameState != MainGameController.GameState.Running){
			yield return new WaitForEndOfFrame();
		}
		MudFront.sprite = MainGameController.Instance.MudFrontSprite[3];
		GameController.ToggleSoundEffect( "up", GameControllerHelper.AudioPlaybackOperation.Play );

		yield return new WaitForSeconds(0.1f);
	}

	public void ChangePosition(Vector2 pos){
		rect.x = pos.x;rect.y = pos.y;
		// The distance passed to ScreenToWorldPoint depends on height. With
		// MainGameController.Instance.player at 1 and player 0, pos.y at the top of the screen
		// gives 50 and at the bottom gives 0, before the extra 10 along world z; player 1 reverses
		// the slope (50 at the top, 100 at the bottom).
		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(pos.x,pos.y,50/MainGameController.Instance.player - Mathf.Pow(-1,player)*(Screen.height/MainGameController.Instance.player-pos.y)/Screen.height*50/MainGameController.Instance.player)+Vector3.forward*10);
	}
	
	public void addTimeBonus(){
		// Bombs, carrots and hamsters never carry a time bonus.
		if(type != ObjType.Bombs && type != ObjType.Carrot && type != ObjType.Hamester){
			AddTime = true;
			TimerPic.gameObject.SetActive(true);
		}
	}
	
	public Rect   PrintScreenRect(){  	//	rect of the npc
		float pixelUnit = PicTween.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
		// Converts the sprite's pixel size to screen pixels through world units. The camera shows
		// 2 * orthographicSize world units vertically and that times aspect horizontally, and the
		// width gets 10 pixels of padding.
		Rect tmp = new Rect(rect.x, rect.y, rect.width/pixelUnit * Screen.width / Camera.main.orthographicSize / 2 / Camera.main.aspect+10, rect.height/pixelUnit * Screen.height / Camera.main.orthographicSize / 2);
		// For player 0 the area extends below rect.y, and for player 1 it starts 10 pixels above
		// it; both lose 10 pixels of height.
		if(player == 0){
			tmp.y -= tmp.height;
		}
		else {
			tmp.y += 10;
		}
		tmp.height -= 10;
		return tmp;
	}
	public Rect ColliderRect(){    //  larger area than printscreenrect(rect of the collider)
		Rect tmp = PrintScreenRect();
		tmp.height *= 2;
		tmp.width += 10;
		return tmp;
	}
	
	public void SetMask(Sprite mask){
		Transform childTransform = transform.FindChild("Mask");
		childTransform.GetComponent<SpriteRenderer>().sprite = mask;
		childTransform.localPosition += 0.002f*Vector3.back;
		// Scales the mask so its sprite, taken as 10 pixels narrower and 10 pixels taller, spans
		// the target's rect. The y scale takes the player's sign, and player 1's mask is also
		// offset along y by its own scaled height.
		childTransform.localScale = new Vector3 (
			rect.width*100/(Pic.GetComponent<TweenPosition>().GetComponent<SpriteRenderer>().sprite.pixelsPerUnit*(mask.rect.width-10)), 
			Mathf.Pow(-1,player)*rect.height*100/(Pic.GetComponent<TweenPosition>().GetComponent<SpriteRenderer>().sprite.pixelsPerUnit*(mask.rect.height + 10)),
			1);
		if(player == 0){
			childTransform.localPosition += Pic.GetComponent<TweenPosition>().from;
		}
		else{
			childTransform.localPosition += Pic.GetComponent<TweenPosition>().from - mask.rect.height * childTransform.localScale.y/mask.pixelsPerUnit * Vector3.up;
		}
	}
	
	public void DestroyObj(){
		// Only a missed ordinary target breaks the combo; a bomb or hamster that retracts without
		// being hit costs nothing.
		if(!isHit && type != ObjType.Bombs && type != ObjType.Hamester){
			MainGameController.Instance.Combo[player]=0;
			MainGameController.Instance.ComboText[player].text = MainGameController.Instance.Combo[player].ToString();
			MainGameController.Instance.ComboText[player].gameObject.SetActive(false);		
			
		}
		
		// EndCarrot makes the same two updates for pulled carrots.
		MainGameController.Instance.TargetNow[player]--;
		MainGameController.Instance.targetObj.Remove(this);
		Destroy(this.gameObject);
		Destroy(this);
	}	
	
	public void CustomUpdate(){
		Timer -= Time.deltaTime;
		// Once the time runs out, the picture sinks back along its rise tween, and DestroyObj runs
		// when that tween finishes.
		if (Timer <=0){
			PicTween.PlayReverse();
			PicTween.AddOnFinished(new EventDelegate.Callback(DestroyObj));
		}
	}
    /// <summary>
    /// Besides counting up, pops the combo label and reports the new combo count for achievements.
    /// </summary>
    private void incCombo () {
        MainGameController.Instance.Combo[player]++;
        MainGameController.Instance.ComboText[player].text = MainGameController.Instance.Combo[player].ToString();
        MainGameController.Instance.ComboText[player].GetComponent<TweenScale>().ResetToBeginning();
        MainGameController.Instance.ComboText[player].GetComponent<TweenScale>().PlayForward();
        MainGameController.Instance.ComboText[player].gameObject.SetActive(true);
        AchievementManager.CheckIsAchieve("combo", MainGameController.Instance.Combo[player]);
    }
	public void Clicked(){    // change the pic when it's clicked
		// A boss is not retracted by a hit, because Timer is left alone. It can be hit again and
		// again, each time with freshly drawn points, and gives no fever or time bonus.
		if(type == ObjType.Boss){
			isHit = true;
			RecievePoint[0]=  Random.Range(10,15);
			RecievePoint[1]=  RecievePoint[0];
			RecievePoint[2]=  RecievePoint[0];

            MainGameController.Instance.Score[player] += RecievePoint[0];
            MainGameController.Instance.ScoreText[player].text = MainGameController.Instance.Score[player].ToString();
            incCombo();
			
			Hittedface.SetActive(true);		
			NormalFace.SetActive(false);		
		}
		else{
			// Zero time makes the next CustomUpdate retract the target, using the delay and
			// duration set at the end of this branch.
			Timer = 0;
			isHit = true;
								
			// A time bonus is earned when the points cross a multiple of 500: 490 + 15 gives
			// 505/500 - 490/500 = 1. Losing points never qualifies, since the difference is then
			// zero or less.
			if((MainGameController.Instance.Score[player]+RecievePoint[MainGameController.Instance.getHammer(player)])/500 - MainGameController.Instance.Score[player]/500 >= 1){
				MainGameController.Instance.AddTime[player] = true;
			}
			MainGameController.Instance.Score[player] += RecievePoint[MainGameController.Instance.getHammer(player)];
			MainGameController.Instance.ScoreText[player].text = MainGameController.Instance.Score[player].ToString();

			// Bombs and hamsters reset the combo, block further hits, swap the bomb graphic for an
			// explosion effect and add fever twice; an ordinary hit adds one combo and one fever.
			if (type == ObjType.Bombs){
                MainGameController.Instance.Combo[player] = 0;
                CanHit = false;
                MainGameController.Instance.ComboText[player].gameObject.SetActive(false);
                GameObject obj = Instantiate(MainGameController.Instance.ParticleEffect[3]) as GameObject;
                obj.transform.position = new Vector3(Pic.FindChild("Bomb").position.x +.5f,Bomb.transform.position.y, -9);
                Bomb.gameObject.SetActive(false);
				GameController.ToggleContinuesSoundEffect( "bomb", GameControllerHelper.AudioPlaybackOperation.Play );
                MainGameController.Instance.addFever(player);
                MainGameController.Instance.addFever (player);
			}
			else if (type == ObjType.Hamester){
                MainGameController.Instance.Combo[player] = 0;
                CanHit = false;
                MainGameController.Instance.ComboText[player].gameObject.SetActive(false);
                Bomb.gameObject.SetActive(false);
				GameController.ToggleContinuesSoundEffect( "bomb", GameControllerHelper.AudioPlaybackOperation.Play );
				GameObject obj = Instantiate(MainGameController.Instance.ParticleEffect[3]) as GameObject;
                obj.transform.position = new Vector3(Bomb.transform.position.x+.5f,Bomb.transform.position.y, -9);
                MainGameController.Instance.addFever(player);
                MainGameController.Instance.addFever (player);
			}
			else{
                incCombo();
                MainGameController.Instance.addFever(player);
			}
			MainGameController.Instance.ComboText[player].text = MainGameController.Instance.Combo[player].ToString();
			// Every hundredth combo, such as 100 or 200 but not 0, also earns a time bonus.
			if (MainGameController.Instance.Combo[player]/100 != 0 && (MainGameController.Instance.Combo[player] % 100)==0){
				MainGameController.Instance.AddTime[player] = true;
			}
			// The target's own bonus changes the shared timer only when
			// MainGameController.Instance.player is 1: hamsters take 3 seconds away and all others
			// give 3.
			if(AddTime &&MainGameController.Instance.player == 1){
				AddTime = false;
				if(type == ObjType.Hamester ){
					MainGameController.Instance.Timer -= 3;
				}
				else{
					MainGameController.Instance.Timer += 3;
				}
				StartCoroutine(ClickTimer());
			}
			
			Hittedface.SetActive(true);		
			NormalFace.SetActive(false);
			// These slow the retraction that CustomUpdate starts on the next frame.
			PicTween.delay = 0.3f;
			PicTween.duration = 0.8f;
		}
	}
	
	public IEnumerator ClickTimer(){
		// Floating label for the time change, placed from the timer picture's world position
		// scaled into UI-camera units and lifted by 100.
		Transform timerAddLabel = NGUITools.AddChild(MainGameController.Instance.LabelPanel.gameObject,MainGameController.Instance.ScoreAddprefab).transform;
		timerAddLabel.GetComponent<TweenPosition>().from = new Vector3(	TimerPic.transform.position.x*Screen.width/Camera.main.orthographicSize* MainGameController.Instance.UICam.orthographicSize,
																			TimerPic.transform.position.y*Screen.height/Camera.main.orthographicSize* MainGameController.Instance.UICam.orthographicSize, 
																			0)+Vector3.up*100;
		// The label's prefab holds "to" as an offset, which becomes absolute by adding "from".
		timerAddLabel.GetComponent<TweenPosition>().to += timerAddLabel.GetComponent<TweenPosition>().from;
		if(type == ObjType.Hamester){
			timerAddLabel.GetComponent<UILabel>().text= "-";
		}
		else {
			timerAddLabel.GetComponent<UILabel>().text= "+";
			
		}
		timerAddLabel.GetComponent<UILabel>().text+="3 Sec";
		timerAddLabel.GetComponent<TweenPosition>().ResetToBeginning();
		SpriteRenderer SR = TimerPic.GetComponent<SpriteRenderer>();
		// Reparenting keeps the timer picture under this target while it drifts upward.
		SR.transform.parent = this.transform;
		// The fade-out is frame-rate dependent and ends once alpha drops below 0.1; it waits
		// while the game is paused.
		while(SR.color.a > 0.1f){
			SR.color = Color.Lerp(SR.color,new Color(SR.color.r,SR.color.g,SR.color.b,0),Time.deltaTime*2);
			SR.transform.localPosition += Vector3.up*0.03f;
			while (MainGameController.Instance.gameState == MainGameController.GameState.Pause){
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}
	}
	
	public bool Dragging (Vector3 Pos){
		// Only the picture's y follows the pointer; x and z stay fixed.
		Pic.transform.position = new Vector3(Pic.transform.position.x, Camera.main.ScreenToWorldPoint(Pos).y, Pic.transform.position.z);
		// A pull counts once the picture is more than 2 units above its rise target; smaller drags
		// return false and leave the score untouched.
		if(Pic.transform.localPosition.y - Pic.GetComponent<TweenPosition>().to.y >2){
			
            isHit = false;
            if((MainGameController.Instance.Score[player]+RecievePoint[MainGameController.Instance.getHammer(player)])/500 - MainGameController.Instance.Score[player]/500 >= 1){
                MainGameController.Instance.AddTime[player] = true;
            }
            MainGameController.Instance.Score[player] += RecievePoint[MainGameController.Instance.getHammer(player)];
            MainGameController.Instance.ScoreText[player].text = MainGameController.Instance.Score[player].ToString();


            incCombo();
            
            MainGameController.Instance.ComboText[player].text = MainGameController.Instance.Combo[player].ToString();
            // A pull adds fever three times, against once for an ordinary hit.
            MainGameController.Instance.addFever(player);
            MainGameController.Instance.addFever(player);
            MainGameController.Instance.addFever(player);
            if (MainGameController.Instance.Combo[player]/100 != 0 && (MainGameController.Instance.Combo[player] % 100)==0){
                MainGameController.Instance.AddTime[player] = true;
            }
			// A large Timer keeps CustomUpdate from retracting the carrot while EndCarrot fades
			// it.
			Timer = 100;
			StartCoroutine(EndCarrot());
			return true;
		}
		return false;
	}
	
	public IEnumerator EndCarrot(){
		// totalCarrot counts pulls across all carrots for the carrots achievement.
		totalCarrot++;
		transform.FindChild("ParticleEffect").gameObject.SetActive(true);
		SpriteRenderer SR = Pic.GetComponent<SpriteRenderer>();     //  fade out sprite
		// The carrot leaves the controller's count and list before the fade starts, not when it
		// ends.
		MainGameController.Instance.TargetNow[player]--;
		MainGameController.Instance.targetObj.Remove(this);
		while(SR.color.a > 0.1f){
			SR.color = Color.Lerp(SR.color,new Color(SR.color.r,SR.color.g,SR.color.b,0),Time.deltaTime*2);
			Pic.localPosition += Vector3.up*0.03f;
			while (MainGameController.Instance.gameState == MainGameController.GameState.Pause){
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}
		// Destroy takes effect at the end of the frame, so the achievement check below still runs.
		Destroy(this.gameObject);
		Destroy(this);
		AchievementManager.CheckIsAchieve("carrots", totalCarrot);
	}
	
	public void DragFinish(){
		// Releasing before the pull threshold snaps the picture back to its rise target.
		Pic.transform.localPosition = Pic.GetComponent<TweenPosition>().to;
		isHit = false;
	}
}
