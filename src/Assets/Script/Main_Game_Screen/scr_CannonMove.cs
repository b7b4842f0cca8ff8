/*
 * Runs the player's cannon during a level: it reads touches, aims the barrel and the aim marker,
 * fires zombie projectiles, and runs the power-up buttons and the scripted bonus and level-skip
 * barrages. Update sends a touch that begins or moves to moveCannon, and a released touch to
 * callActionUpCode. That method either handles a GUI button through powerTouchHandler, removes a
 * weapon for the tap-to-remove power, or fires through calZombiPower or ghostZombieAnim. Both
 * firing paths end in allowForTouch, which counts the shot, loads the next zombie and turns touch
 * back on. Input is gated by the static flags allowTouch and allowCannonMove, which many
 * coroutines change. The static power counters share one encoding: above 0 owned, 0 buyable with
 * gems, -1 locked, and -2 or lower already used this level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class scr_CannonMove : MonoBehaviour {
	
	/// <summary>
	/// goZombi is the zombie loaded in the barrel; it is null between a shot and the reload in
	/// allowForTouch. goAim is the scene object "p_aim", which moveCannon places at the touch and
	/// which calZombiPower uses as the throw target.
	/// </summary>
	GameObject goZombi, goAim;
	/// <summary>
	/// ZPUSED is -1 while the zombie pack is not in use. Once the pack button is pressed it holds
	/// the pack's remaining charges. allowForTouch spends them after TotalZombies reaches 0, and
	/// OnDestroy writes them back to "ZombiePack". allowTouch set to 1 lets a release fire.
	/// TOTALKILLEDZOMBIE is loaded from the PlayerPrefs key "TotalKilledZombie" and saved back to
	/// it.
	/// </summary>
	public static int ZPUSED = -1, allowTouch, TOTALKILLEDZOMBIE;

	/// <summary>
	/// A release can fire only while allowForCalTouch is at least 1, and Cannon3 cannons hold it at
	/// 0 until moveCannon accepts an angle. powGZ is 1 while the ghost power is armed and powTTR is
	/// 1 while tap-to-remove waits for a target. powBtnTouch records that a press began on a GUI
	/// button, so the release acts on the button only in that case. powMgt and powSticky let the
	/// magnet and sticky effects run once per cannon.
	/// </summary>
	int allowForCalTouch = 1, powMgt, powGZ, powSticky, powBtnTouch, powTTR, powerRestriction = 1, checkForZeroVeloStatus = 1;
	/// <summary>
	/// TotalZombies is the count of normal shots left, shown in the "zombieCount" text. Start and
	/// OnDestroy reset it from scr_MC_Play.ALLOWED_ZOMBIE.
	/// </summary>
	public static int allowCannonMove = 1, TotalZombies;

	/// <summary>
	/// Barrel angle in degrees, last set by moveCannon or a bonus routine. setZombiToCannon and the
	/// barrage loops read it to rotate spawned zombies.
	/// </summary>
	float angle = -50;
	// power variables
	int levelNo, zombieType = 1, cannonClipSetting;
	/// <summary>
	/// Distance from the cannon to the current target, recomputed for each zombie in
	/// bonusZombieAnimation1.
	/// </summary>
	float TotalDistance;
	/// <summary>
	/// touchPosition is the touch in world space. cannon3TouchPosition is the last touch that
	/// moveCannon accepted for a Cannon3 cannon. TouchPosition and CanonPosition hold screen or
	/// world throw points. CanonPosition2 is the cannon's local rest position, saved in Start and
	/// restored after recoil tweens.
	/// </summary>
	Vector3 touchPosition, cannon3TouchPosition, CanonPosition, TouchPosition, ThrowDirection, CanonPosition2;
	
	/// <summary>
	/// txtMZombiCount shows TotalZombies and is found in Start. txtZPZombieCount shows the zombie
	/// pack count and is found in power_val.
	/// </summary>
	tk2dTextMesh txtMZombiCount, txtZPZombieCount;
	bool calledRescueVideo;

	/// <summary>
	/// Stores the current level under "AddBulletsLevel" before starting the coroutine, because that
	/// coroutine grants extra shots only when the key matches this level.
	/// </summary>
	public void WatchVideoUpdate() { PlayerPrefs.SetInt("AddBulletsLevel", levelNo); StartCoroutine("UpdateZombie_AfterWatchVideo"); }

	/// <summary>
	/// Grants extra shots after a reward video. Start also runs it, but then the key usually holds
	/// another level, so the run only clears the key. The grant is skipped in "halloween" special
	/// mode.
	/// </summary>
	IEnumerator UpdateZombie_AfterWatchVideo(){
		if(PlayerPrefs.GetInt("AddBulletsLevel",0) == levelNo && SocialHandler.specialMode!="halloween") {
			// Copies the level number to "AddZombieAtLevel" before the grant starts.
			PlayerPrefs.SetInt("AddZombieAtLevel", PlayerPrefs.GetInt("AddBulletsLevel",0));
			allowTouch = 0;
			allowCannonMove =0;
			// Sets both input flags to 0 again on each of 50 waits of 0.01 s. For at least half a
			// second this overrides any other coroutine that turns input back on.
			for(int i=0;i<50;i++){
				allowTouch = 0;
				allowCannonMove =0;
				yield return new WaitForSeconds(0.01f);
			}
			allowTouch = 0;
			allowCannonMove =0;
			// On levels not listed in s_mainCamera.Weapon_LNO, the NewVideoAnimation prefab gets
			// the counter text, and the coroutine waits 3.25 s without changing TotalZombies here.
			// On listed levels the counter counts up here instead.
			if(!s_mainCamera.Weapon_LNO.Contains(int.Parse(LevelEditor.EditLevel_ID))) {
				GameObject setReward = (GameObject)Instantiate(Resources.Load ("UIPrefabs/NewVideoAnimation"));
				setReward.GetComponent<s_NewVideoAnimation>().txtCount = txtMZombiCount;
				yield return new WaitForSeconds(3.25f);
			}
			else {
				// The spinning "Circle" child and the pulsing text mark the count-up of three
				// shots, one each 0.5 s. For example, 2 remaining becomes 3, 4 and then 5.
				GameObject goCircle = txtMZombiCount.transform.FindChild("Circle").gameObject;
				goCircle.SetActive(true);
				iTween.RotateBy(goCircle,iTween.Hash("z", -1, "easeType", "linear", "time",1,"loopType","loop"));
				iTween.ScaleTo (txtMZombiCount.gameObject, iTween.Hash ("x", 1.3, "y", 1.3, "time", 0.3, "looptype", "pingpong", "easeType", "linear"));
				for(int i=1;i<4;i++) {
					TotalZombies ++;
					txtMZombiCount.text = TotalZombies.ToString();
					txtMZombiCount.Commit();
					yield return new WaitForSeconds(0.5f);
				}
				// Hides the circle and stops both tweens so the counter stops animating once the
				// three shots are added.
				goCircle.SetActive(false);
				iTween.Stop(goCircle);
				iTween.Stop (txtMZombiCount.gameObject);
			}
			// Input comes back on only after the grant finishes, so the player cannot fire while
			// the counter is still changing.
			allowTouch = 1;
			allowCannonMove =1;
		}
		// The key is cleared on every run, so a video reward applies to at most one run of this
		// coroutine.
		PlayerPrefs.SetInt("AddBulletsLevel",0);
	}
	
	/// <summary>
	/// animatedSpriteCannon is the cannon's own animated sprite. animatedSpriteCannonStand is found
	/// only for Cannon3 cannons, from the sibling named "stand", so every use checks it for null.
	/// </summary>
	tk2dAnimatedSprite animatedSpriteCannon, animatedSpriteCannonStand;
	tk2dSprite sprHead;
	/// <summary>
	/// Head color saved in Start, so calZombiPower can put it back after its fade.
	/// </summary>
	Color clHead;
	
	/// <summary>
	/// The order of steps matters here. levelNo must be parsed before nextZombieType, which depends
	/// on level ranges. The counter text must be found before the video coroutine writes to it.
	/// getPowerGemsValue must run before power_val so the buttons show prices.
	/// </summary>
	void Start () {
		if(s_mainCamera.isInternetAvailable() && SocialHandler.specialMode!="halloween" && int.Parse(LevelEditor.EditLevel_ID)>4) {
			if(SuperSonicController.instance.IsVideoAvailable(true)) {
			}
			if(PlayerPrefs.GetInt("DoneInapp",0)==0 && GoogleMobieAdController.instance.IsInterstitialAvailable(true)) {
			}
			if(PlayerPrefs.GetInt("DoneInapp",0)==0 && ChartboostAdsController.instance.IsInterstitialAvailable(true)) {
			}
		}
		// int.Parse throws a FormatException if EditLevel_ID is not a whole number. The same parse
		// is repeated in many methods.
		levelNo = int.Parse(LevelEditor.EditLevel_ID);
		
		// Starting shot count. OnDestroy puts the same value back so the next level starts with
		// it.
		TotalZombies = scr_MC_Play.ALLOWED_ZOMBIE;
		
		// Picks the first zombie type from the level's range. Below level 10 the type stays at its
		// initial value of 1.
		nextZombieType();
		// The prefab name is built from the level's CC prefix and the type. For example, CC empty
		// and type 3 gives "Zombie_3", and the object is then named "Zombie3".
		goZombi = PoolManager.Spawn("Zombie_"+ReadFullLevel.CC+zombieType);
		goZombi.name = "Zombie"+zombieType;
		// levelStartTime is static, so other code can read when this level began.
		levelStartTime = Time.time;
		// z is forced to -3 so the cannon draws in front of the level objects.
		transform.position = new Vector3(transform.position.x,transform.position.y,-3);
		// goAim is made visible here because OnDestroy of the previous cannon moved it off-screen.
		goAim = GameObject.Find ("p_aim");
		goAim.renderer.enabled = true;
		// The counter text is found and filled before the video coroutine starts, because that
		// coroutine may write to it.
		txtMZombiCount = GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>();
		txtMZombiCount.text = TotalZombies.ToString();
		txtMZombiCount.Commit();
		StartCoroutine("UpdateZombie_AfterWatchVideo");
		// The "Circle" child is hidden until a count-up or barrage shows it.
		txtMZombiCount.transform.FindChild("Circle").gameObject.SetActive(false);
		animatedSpriteCannon = gameObject.GetComponent<tk2dAnimatedSprite>();
		// With the CC prefix "IND_", a cannon that is not Cannon3 is renamed to "p_Cannon(Clone)".
		if(ReadFullLevel.CC == "IND_" &&  transform.tag!="Cannon3") {transform.name="p_Cannon(Clone)";}
		// The head sprite stands for the loaded zombie in the barrel. It is parented to the cannon
		// at a fixed offset and rotated -90 degrees so it turns with the barrel.
		sprHead = PoolManager.Spawn("p_HeadAlone"+ReadFullLevel.CC).GetComponent<tk2dSprite>();
		sprHead.spriteId = sprHead.GetSpriteIdByName("zombie-head-"+zombieType);
		
		sprHead.transform.parent = transform;
		sprHead.transform.localPosition = new Vector3(1.1f,-0.05f,-0.1f);
		sprHead.transform.localEulerAngles = new Vector3(0,0,-90);
		sprHead.name = "p_HeadAlone";
		// Destroying its MeshCollider takes the head out of physics and raycasts, so touches pass
		// through it.
		Destroy(sprHead.GetComponent<MeshCollider>());
		// Cannon3 variant: the stand is found on the parent, the head sits slightly higher, and
		// firing stays blocked until moveCannon accepts a first angle.
		if(transform.tag == "Cannon3") {
			animatedSpriteCannonStand = transform.parent.FindChild("stand").gameObject.GetComponent<tk2dAnimatedSprite>();
			sprHead.transform.localPosition = new Vector3(1.1f,0.02f,-0.1f);
			allowForCalTouch = 0;
			// With any CC prefix, the grandparent is renamed to "p_Cannon3Root(Clone)".
			if(ReadFullLevel.CC != string.Empty) {
				transform.parent.parent.name = "p_Cannon3Root(Clone)";
			}
		}
		// Saves the head color before any fade.
		clHead = sprHead.color;
		
		// Saved before any tween moves the cannon, so allowForTouch and the barrages can restore
		// it.
		CanonPosition2 = transform.localPosition;
		// The power counters are static, so a value of -2 or lower means the power was already
		// used. Such powers are applied again for this cannon: the magnet and sticky effects rerun
		// and the trajectory line is spawned again.
		if(magnet_power<=-2) {
			StartCoroutine(addMegnetCollider());
		}
		if(sticky_power<=-2) {
			StartCoroutine(stickTargetObjects());
		}
		// TrajectoryStuff decrements trj_power, so -2 becomes -3, which still reads as used.
		if(trj_power<=-2) {
			TrajectoryStuff();
		}
		// Prices must be loaded before power_val, because init_powers shows them on buyable
		// buttons.
		getPowerGemsValue();
		power_val();
		if(int.Parse(LevelEditor.EditLevel_ID)==8) {
			powerRestriction = 0;
		}
		// The running kill total is loaded here and saved on pause and in OnDestroy.
		TOTALKILLEDZOMBIE = PlayerPrefs.GetInt("TotalKilledZombie",0);
		// On levels 20, 32 and 40, powBtnTouch starts at 1, so the first release over a GUI button
		// is handled even if the press did not begin on one.
		if(levelNo==20 || levelNo==32 || levelNo==40) {
			powBtnTouch = 1;
		}
		// Levels 1 and 2 use the tutorial aim sprite and start TutorialStuff. All other levels use
		// "target".
		if(levelNo<3){
			tk2dSprite aim = goAim.GetComponent<tk2dSprite>();
			int spID = goAim.GetComponent<tk2dSprite>().GetSpriteIdByName("target-tutorail");
			goAim.GetComponent<tk2dSprite>().spriteId = spID;
			aim.spriteId = spID;
			StartCoroutine("TutorialStuff");
		}	
		else{
			tk2dSprite aim = goAim.GetComponent<tk2dSprite>();
			int spID = goAim.GetComponent<tk2dSprite>().GetSpriteIdByName("target");
			goAim.GetComponent<tk2dSprite>().spriteId = spID;
			aim.spriteId = spID;
		}
		
	}
	/// <summary>
	/// After 0.35 s, and only when no special mode is set, this loads the tutorial overlay and the
	/// arrow prefab for level 1 or 2. On level 2 it also pulses the shot counter.
	/// </summary>
	IEnumerator TutorialStuff() 
	{
		yield return new WaitForSeconds(0.35f);
		if(SocialHandler.specialMode == string.Empty)
		{
			if(levelNo == 1) 
			{
				Instantiate(Resources.Load("LC_Objects/0_Tutorials/p_TutorialBlacks"));
				Instantiate(Resources.Load("LC_Objects/0_Tutorials/p_Tutorial_Arrow_1"));
			}
			else if(levelNo == 2)
			{
				Instantiate(Resources.Load("LC_Objects/0_Tutorials/p_TutorialBlacks"));
				Instantiate(Resources.Load("LC_Objects/0_Tutorials/p_Tutorial_Arrow_2"));
				iTween.ScaleTo (txtMZombiCount.gameObject, iTween.Hash ("x", 1.5, "y", 1.5, "time", 0.3, "looptype", "pingpong", "easeType", "linear"));
			}
		}
	}
	
	/// <summary>
	/// Update reads only the first touch. A touch that begins or moves aims the cannon while
	/// targets remain and aiming is allowed. A touch that ends or is cancelled fires through
	/// callActionUpCode, but only when allowTouch is 1 and targets remain.
	/// </summary>
	void Update () { 
		if(Input.touchCount>0){
			Touch touch = Input.GetTouch(0);
			// On press, the touch is also raycast to note whether it began on a GUI button, which
			// callActionUpCode checks on release.
			if(touch.phase == TouchPhase.Began){
				touchPosition = PixelManager.ScreenToWorldPoint(touch.position);
				
				// zombiTarget counts the targets still standing; at 0 or below, touches no longer
				// aim the cannon.
				if(scr_MC_Play.zombiTarget>0 && allowCannonMove==1){
				moveCannon ();}
					
				// ray and hit are fields, because callActionUpCode and powerTouchHandler read them
				// later.
				ray = Camera.main.ScreenPointToRay(touch.position);
				if(Physics.Raycast(ray,out hit)){
					if(hit.transform.tag == "GUI_Button") {
						powBtnTouch=1;
					}
				}
			}
			// Dragging re-aims every frame under the same conditions as the press.
			if(touch.phase == TouchPhase.Moved){
				touchPosition = PixelManager.ScreenToWorldPoint(touch.position);
				
				if(scr_MC_Play.zombiTarget>0 && allowCannonMove==1){
				moveCannon ();}
			}
			// On release, the ray is rebuilt from the release point, so the button check uses
			// where the finger lifted.
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
				if(allowTouch==1) {
					if(scr_MC_Play.zombiTarget>0) {
						touchPosition = PixelManager.ScreenToWorldPoint(touch.position);
						
						// This ray is the one callActionUpCode casts against buttons and
						// tap-to-remove targets.
						ray = Camera.main.ScreenPointToRay(touch.position);
						callActionUpCode();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Handles a release in order of priority. First a GUI button, acted on only if the press also
	/// began on a button. Then an armed tap-to-remove, which removes the tapped weapon. Otherwise
	/// it fires when allowed. In every case it stops the idle blink hint, which allowForTouch
	/// restarts after the next shot.
	/// </summary>
	void callActionUpCode () {
		// Physics.Raycast writes the field hit, which powerTouchHandler then reads.
		if(Physics.Raycast(ray,out hit) && hit.transform.tag == "GUI_Button"){
			if(powBtnTouch ==1) {
				powerTouchHandler();
			}
			// Reset so the next button release needs a new press on a button.
			powBtnTouch=0;
		}
		else if(powTTR==1) {
			// The tapped object counts only if it carries scr_KillingWeapons. Any other tap does
			// nothing while the power is armed.
			if(Physics.Raycast(ray,out hit)){
				// The root is passed so TTRPower destroys the whole weapon hierarchy, not just the
				// tapped child.
				if(hit.transform.GetComponent<scr_KillingWeapons>()) {
					StartCoroutine(TTRPower(hit.transform.root.gameObject));
				}
			}
		}
		else if(allowForCalTouch >= 1) {
			// moveCannon runs once more on release so the throw uses the final touch point.
			moveCannon();
			// allowTouch drops to 0 at once so a second release cannot fire before allowForTouch
			// turns it back on. With powGZ at 0 and no zombie loaded, the release fires nothing.
			if(powGZ == 0 && goZombi!=null) {
				allowTouch=0;
				StartCoroutine(calZombiPower());
			}
			else if(powGZ==1) {
				// Started by name, so the level-skip and bonus routines can stop it with
				// StopCoroutine("ghostZombieAnim").
				StartCoroutine("ghostZombieAnim");
			}
			// Cleared so a later button release needs a fresh press on the button.
			powBtnTouch=0;
		}
		// The string form matches how blinkRemainingObjects is started, which is what lets it be
		// stopped here.
		StopCoroutine("blinkRemainingObjects");
	}
	
	/// <summary>
	/// Uses one tap-to-remove charge on the given weapon root. It clears powTTR so the
	/// decreaseAlpha4TTR loops end, refreshes the button, bursts a blast at the weapon, destroys
	/// the weapon, and updates score and targets. The level is completed when the target count
	/// reaches 0.
	/// </summary>
	IEnumerator TTRPower (GameObject goWeapons) {
		// This charge was added when the button was pressed and is spent only here, on a
		// successful tap.
		ttr_power--;
		powTTR=0;
		init_powers(ttr_power,GameObject.Find("btnPowTTR"),ttr_gems);
		audio.PlayOneShot(a_TTRObj);
		string name = goWeapons.name;
		
		// Blast colored and placed at the weapon. It lives for one second, then it is destroyed.
		GameObject goBlast = PoolManager.Spawn("a_BallBlast");
		
		// Finds the instruction prefab that WeaponsPowerBlinkAnim spawned, by its clone name, so
		// it can slide up and be removed.
		GameObject goTTRInst = GameObject.Find("p_TTRInst(Clone)");
		
		goBlast.GetComponent<tk2dSprite>().color = new Color(0.02f,0.88f,0.56f);
		goBlast.transform.position = goWeapons.transform.position;
		goBlast.AddComponent<GamePlayObject>();
		if(goTTRInst!=null) {
			iTween.MoveTo(goTTRInst,iTween.Hash("y",6f,"time",0.7f));
		}
		
		// The name is read before the destroy, because the gear wheel branch uses it afterwards.
		Destroy(goWeapons);
		// For gear wheels, after 0.1 s (once the first destroy has taken effect), another active
		// object with the same name is found and destroyed too.
		if(name.Contains("p_GearWheel")){
			yield return new WaitForSeconds(0.1f);
			var child = GameObject.Find(name);
			Destroy(child);
		}
		
		
		// Each removal scores 500 and clears one target. Moving objects and scissors count as two
		// targets and 1000 points. For example, 3 targets and a scissor leave 1 target and add
		// 1000.
		scr_MC_Play.newScore+=500;	
		if(name.Contains("p_MovingObject") || name.Contains("p_scissor")){
			scr_MC_Play.zombiTarget-=2;
			scr_MC_Play.newScore+=500;	
		}
		else
			scr_MC_Play.zombiTarget-=1;	
		// Target and score texts are committed at once, so the player sees the change before the
		// one-second wait.
		scr_MC_Play.txtMTarget.text = scr_MC_Play.zombiTarget.ToString();
		scr_MC_Play.txtMTarget.Commit();
		// The "#,###0" format groups thousands, so 12500 shows as "12,500" and 0 shows as "0".
		scr_MC_Play.txtMScore.text = scr_MC_Play.newScore.ToString("#,###0");
		scr_MC_Play.txtMScore.Commit();
		// The instruction object is removed here, after its slide-up tween started.
		if(goTTRInst!=null) { Destroy(goTTRInst); }
		// Completion is checked only after one second, so the blast has time to play.
		yield return new WaitForSeconds(1f);
		Destroy(goBlast);
		goBlast = null;
		goTTRInst = null;
		
		// Completion is checked after the wait, so a target cleared by some other means in that
		// second also ends the level here.
		if(scr_MC_Play.zombiTarget == 0) {
			StartCoroutine(scr_MC_Play.levelComplete() );
		}
	}
	
	/// <summary>
	/// Ghost shot. It swaps in a "ZombieGhost" and throws it in a straight line toward the touch at
	/// a fixed speed. After one second it restores the normal head. TotalZombies is raised by one,
	/// so the decrement in allowForTouch leaves the count unchanged. Then it spends one ghost
	/// charge and removes the ghost guide line.
	/// </summary>
	IEnumerator ghostZombieAnim () {
		
		// setZombiToCannon replaces goZombi with the ghost and sets its angle.
		setZombiToCannon();
		animatedSpriteCannon.Play(0+cannonClipSetting);
		audio.PlayOneShot(a_GZFire);
		
		sprHead.renderer.enabled = false;
		// The direction is worked out in screen space, so the world touch is projected first.
		TouchPosition = Camera.main.WorldToScreenPoint(touchPosition);
		
		
		// A Cannon3 cannon aims at the last accepted point, because the raw touch may lie outside
		// its allowed arc.
		if(transform.tag == "Cannon3"){
			if(animatedSpriteCannonStand != null) {
				animatedSpriteCannonStand.Play(0);
			}
			allowForCalTouch = 0;
			// Uses cannon3TouchPosition instead of the raw touch.
			TouchPosition = Camera.main.WorldToScreenPoint(cannon3TouchPosition);
		}
		
		// The ghost's own position projected to the screen is the start of the throw direction.
		CanonPosition = Camera.main.WorldToScreenPoint(new Vector3(goZombi.transform.position.x,goZombi.transform.position.y,goZombi.transform.position.z));
		// For example, a screen target of (800,400) from (400,100) gives (400,300), normalized to
		// (0.8,0.6). The velocity is then (32,24,0), because the normalized vector is scaled by 10
		// and then 4.
		ThrowDirection = TouchPosition - CanonPosition ;
		// The z velocity is zeroed so the throw stays in the play plane.
		goZombi.rigidbody.velocity = new Vector3(ThrowDirection.normalized.x, ThrowDirection.normalized.y,0) * 10 *4;
		
		// powGZ drops to 0 so the next release is a normal shot again.
		allowTouch = 0;
		powGZ = 0;
		// destroyBall(0) is started on the scr_Zombi of the fired ghost. goZombi is cleared so
		// allowForTouch loads a new zombie.
		StartCoroutine(goZombi.GetComponent<scr_Zombi>().destroyBall(0));		
		goZombi = null;
		// The aim marker, hidden when the ghost was armed, returns after one second.
		yield return new WaitForSeconds(1f);
		goAim.renderer.enabled = true;
		audio.Stop();
		// Restores the normal head that powerTouchHandler replaced with "ghost-zombie-half-head".
		sprHead.spriteId = sprHead.GetSpriteIdByName("zombie-head-"+zombieType); 
		sprHead.renderer.enabled = true;
		// Offsets the decrement in allowForTouch, so the ghost shot costs no normal shot.
		TotalZombies++;
		
		
		// allowForTouch reloads and turns touch back on, like after a normal shot.
		StartCoroutine(allowForTouch() );
		// The trajectory line hidden while the ghost was armed is shown again.
		if(trj_power<=-2) {
			transform.FindChild("p_trjLine").gameObject.SetActive(true);
		}
		// Spends the ghost charge only after the shot, so the button count drops by one. At 0 the
		// button becomes buyable again.
		ghost_power--;
		init_powers(ghost_power,GameObject.Find("btnPowGZ"),ghost_gems);
		
		// The ghost guide line must still exist here. It was parented to this cannon when the
		// ghost was armed.
		Destroy(transform.FindChild("a_GhostLine").gameObject);
	}
	
	/// <summary>
	/// After 0.3 s, and once per cannon through powMgt, this calls setMegnetCollider on every
	/// scr_trigger_collider, scr_Stick, scr_Saw and scr_Pumpkin. It calls it only on the first
	/// scr_landmine and scr_GearCollider found. Then it plays the magnet sound, muted when sound is
	/// off, and counts the power toward goals.
	/// </summary>
	IEnumerator addMegnetCollider () {
		yield return new WaitForSeconds(0.3f);
		// powMgt guards against a second run, from Start and the button both firing on the same
		// cannon.
		if(powMgt==0) {
			powMgt++;
			// Each script's setMegnetCollider is called on every instance of that type in the
			// scene.
			scr_trigger_collider[] scrcollider = FindObjectsOfType(typeof(scr_trigger_collider)) as scr_trigger_collider[];
			foreach(scr_trigger_collider script in scrcollider) {
				script.setMegnetCollider();
			}
			scrcollider = null;
			
			scr_Stick[] scrstick = FindObjectsOfType(typeof(scr_Stick)) as scr_Stick[];
			foreach(scr_Stick script in scrstick) {
				script.setMegnetCollider();
			}
			scrstick = null;
			
			scr_Saw[] scrsaw = FindObjectsOfType(typeof(scr_Saw)) as scr_Saw[];
			foreach(scr_Saw saw in scrsaw) {
				saw.setMegnetCollider();
			}
			scrsaw = null;
			
			// FindObjectOfType returns a single instance, so with several landmines only the first
			// found gets the magnet collider.
			scr_landmine scrlandmine = FindObjectOfType(typeof(scr_landmine)) as scr_landmine;
			if(scrlandmine != null){
				scrlandmine.setMegnetCollider();
			}
			scrlandmine = null;
			
			// Like the landmine, only one gear collider, the first found, is set.
			scr_GearCollider scrgearCollider = FindObjectOfType(typeof(scr_GearCollider)) as scr_GearCollider;
			if(scrgearCollider != null){
				scrgearCollider.setMegnetCollider();
			}
			scrgearCollider = null;
			
			// Every pumpkin gets the magnet collider, like the triggers and saws above.
			scr_Pumpkin[] scrPumpkin= FindObjectsOfType(typeof(scr_Pumpkin)) as scr_Pumpkin[];
			foreach(scr_Pumpkin pumpkin in scrPumpkin) {
				pumpkin.setMegnetCollider();
			}
			scrPumpkin = null;
			
				// The sound object is spawned in both cases, but its volume is set to 0 when sound
				// is off.
				if(s_SettingScreen.sound_status==1) {
					PoolManager.Spawn("p_MgtSound");
				}
				else {
					PoolManager.Spawn("p_MgtSound").audio.volume = 0;
				}
			
			// Counts the magnet power toward its goal and the shared power goals in
			// powerGoalCheck.
			powerGoalCheck("GP_Mgt_7");
			// When "power_2_unlocked" is 3 it becomes 4 and the FLURRYHALPER calls are skipped.
			// Otherwise they run.
			if(PlayerPrefs.GetInt("power_2_unlocked",0)==3) {
				PlayerPrefs.SetInt("power_2_unlocked",4);
			}
			else {
				// The episode number is CeilToInt(level/20f). For example, level 20 gives 1 and
				// level 21 gives 2.
				SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "02_Magnet_Boost", "Level-"+LevelEditor.EditLevel_ID);
				SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
			}
			
		}
	}
	
	/// <summary>
	/// Once per cannon through powSticky, this plays the sticky intro, about 2.1 s of animation.
	/// Then it freezes every scr_Stick, scr_trigger_collider and scr_landmine whose root body still
	/// moves under physics. Each freeze makes the body kinematic, turns off gravity, puffs smoke
	/// and waits one second, so five frozen objects add five seconds. After that it unloads unused
	/// assets, runs the garbage collector and counts the power toward goals.
	/// </summary>
	IEnumerator stickTargetObjects () {
		// powSticky is set before the first yield, so a second call during the animation does
		// nothing.
		if(powSticky==0) {
			powSticky=1;
			// The intro prefab is loaded from Resources and destroyed once its animation ends.
			GameObject StickyPower = (GameObject)Instantiate(Resources.Load("Powers/p_StickyPower"));
			GameObject stickySprite = StickyPower.transform.FindChild("a_StickySprite").gameObject;
			GameObject sunRays = StickyPower.transform.FindChild("sticky_Sun").gameObject;
			sunRays.renderer.enabled = false;
			// The sprite slides to x = 0 over 0.55 s, then animates with rotating sun rays, then
			// leaves to x = -15.
			iTween.MoveTo (stickySprite,iTween.Hash("x",0,"time",0.55f,"easeType",iTween.EaseType.linear));
			yield return new WaitForSeconds(0.6f);
			stickySprite.GetComponent<tk2dAnimatedSprite>().Play(0);
			sunRays.renderer.enabled = true;
			iTween.RotateBy(sunRays,iTween.Hash("z",-1,"loopType","loop","easeType","linear","time",1));
			yield return new WaitForSeconds(0.9f);
			iTween.MoveTo (stickySprite,iTween.Hash("x",-15,"time",0.7f,"easeType",iTween.EaseType.linear));
			sunRays.renderer.enabled = false;
			stickySprite.GetComponent<tk2dSprite>().spriteId = 5;
			yield return new WaitForSeconds(0.6f);
			// The whole intro prefab is destroyed before the freezing starts.
			Destroy(StickyPower);
			sunRays =null;
			stickySprite = null;
			StickyPower = null;
			// The lists are gathered after the intro, so objects spawned during it are included.
			scr_Stick[] scrstick = FindObjectsOfType(typeof(scr_Stick)) as scr_Stick[];
			GameObject spSmoke = null;
			int smokeID =0;
			
			foreach(scr_Stick script in scrstick) {
				// The root body is tested, so a root shared by several scripts is frozen once.
				// Later scripts on that root see it is already kinematic and skip the smoke and
				// the wait.
				if(script.transform.root.rigidbody && ! script.transform.root.rigidbody.isKinematic) {
					// Only UnityException is caught and logged; the yield stays outside the try
					// because C# does not allow a yield inside a try that has a catch.
					try {
						script.transform.root.rigidbody.isKinematic = true;
						script.transform.root.rigidbody.useGravity = false;
						spSmoke = PoolManager.Spawn("a_SPSmoke");
						spSmoke.transform.position = script.transform.position;
					}
					catch(UnityException ue) {
						// The error is logged with its stack trace, and the loop goes on with the
						// next object.
						Debug.LogError("Error : "+ue.StackTrace);
					}
					// The wait happens even when the try failed, so each frozen object takes one
					// second.
					yield return new WaitForSeconds(1);
					Destroy(spSmoke);
					spSmoke = null;
				}
			}
			scrstick = null;
			
			// The same freeze is repeated for trigger-collider objects.
			scr_trigger_collider[] scrcollider = FindObjectsOfType(typeof(scr_trigger_collider)) as scr_trigger_collider[];
			foreach(scr_trigger_collider script in scrcollider) {
				if(script.transform.root.rigidbody && ! script.transform.root.rigidbody.isKinematic) {
					try {
						script.transform.root.rigidbody.isKinematic = true;
						script.transform.root.rigidbody.useGravity = false;
						spSmoke = PoolManager.Spawn("a_SPSmoke");
						spSmoke.transform.position = script.transform.position;
					}
					catch(UnityException ue) {
						Debug.LogError("Error : "+ue.StackTrace);
					}
					yield return new WaitForSeconds(1);
					Destroy(spSmoke);
					spSmoke = null;
				}
			}
			scrcollider = null;
			
			// The same freeze is repeated for landmines; unlike the magnet power, every landmine
			// is handled.
			scr_landmine[] scrlandmine = FindObjectsOfType(typeof(scr_landmine)) as scr_landmine[];
			foreach(scr_landmine script in scrlandmine) {
				if(script.transform.root.rigidbody && ! script.transform.root.rigidbody.isKinematic) {
					try {
						script.transform.root.rigidbody.isKinematic = true;
						script.transform.root.rigidbody.useGravity = false;
						spSmoke = PoolManager.Spawn("a_SPSmoke");
						spSmoke.transform.position = script.transform.position;
					}
					catch(UnityException ue) {
						Debug.LogError("Error : "+ue.StackTrace);
					}
					yield return new WaitForSeconds(1);
					Destroy(spSmoke);
					spSmoke = null;
				}
			}
			scrlandmine = null;
			// Frees assets and memory after the effect ends.
			Resources.UnloadUnusedAssets();
			GC.Collect();
			
			// The goal and the unlock key follow the same pattern as the magnet power, with key
			// "power_7_unlocked".
			powerGoalCheck("GP_Sticky_7");
			if(PlayerPrefs.GetInt("power_7_unlocked",0)==3) {
				PlayerPrefs.SetInt("power_7_unlocked",4);
			}
			else {
				SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "07_Sticky_Boost", "Level-"+LevelEditor.EditLevel_ID);
				SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
				SocialHandler.FLURRYHALPER("Sticky Boost", "Level", "Level-"+LevelEditor.EditLevel_ID);
			}
		}
	}
	
	
	/// <summary>
	/// Sets powGZ to 1 and moves every scene GameObject on layer 11 or 12 to layer 13.
	/// </summary>
	void changeLayer () {
		powGZ =1;
		// FindSceneObjectsOfType lists the GameObjects in the scene, so every such object is
		// checked.
		GameObject[] objects = FindSceneObjectsOfType(typeof(GameObject)) as GameObject[];
		for(int x=0;x<objects.Length;x++) {
			// Only objects on layer 11 or 12 move; objects on other layers keep theirs.
			if(objects[x].layer==12 || objects[x].layer == 11) {
				objects[x].layer=13;
			}
		}
		objects=null;
	}
	/// <summary>
	/// Aims from touchPosition. While touch is allowed it swaps the aim marker to its pressed
	/// sprite. It clamps high touches, then rotates the barrel and the loaded zombie. A plain
	/// cannon follows any angle. A Cannon3 cannon accepts only angles in 10 to 170 degrees relative
	/// to its root.
	/// </summary>
	void moveCannon () {
		// The pressed aim sprite shows only while touch is allowed; the tutorial levels below 3
		// use a tutorial version of it.
		if(allowTouch ==1) {
			if(levelNo<3){
				tk2dSprite aim = goAim.GetComponent<tk2dSprite>();
				int spID = goAim.GetComponent<tk2dSprite>().GetSpriteIdByName("target-press-tutorail");
				goAim.GetComponent<tk2dSprite>().spriteId = spID;
				aim.spriteId = spID;
			}else{
				tk2dSprite aim = goAim.GetComponent<tk2dSprite>();
				int spID = goAim.GetComponent<tk2dSprite>().GetSpriteIdByName("target-press");
				goAim.GetComponent<tk2dSprite>().spriteId = spID;
				aim.spriteId = spID;
			}
		}
		// A touch above y = 3.5 is set to y = 3.7. For example, 5.0 becomes 3.7, and 3.6 also
		// becomes 3.7.
		if(touchPosition.y > 3.5f) {
			touchPosition = new Vector3(touchPosition.x,3.7f,touchPosition.z);
		}
		
		// The plain cannon follows any angle, unlike the Cannon3 branch below.
		if(transform.tag != "Cannon3") {
			// atan2 of cannon minus touch, minus 180, points from the cannon toward the touch. For
			// example, with the cannon at (0,0) and the touch at (3,3), atan2(-3,-3) is -135, and
			// -180 gives -315, the same as 45 degrees.
			angle  = Mathf.Atan2(transform.position.y - touchPosition.y, transform.position.x - touchPosition.x )*Mathf.Rad2Deg - 180;
			// realAngle aims at a point 3 units above the touch, so the barrel tilts higher than
			// the straight line to the marker, which suits the arcing normal shot.
			float realAngle = Mathf.Atan2(transform.position.y - (touchPosition.y+3f), transform.position.x - touchPosition.x )*Mathf.Rad2Deg - 180 ;
			
			// The ghost shot flies straight, so its barrel uses the direct angle.
			if(powGZ == 1) {
				realAngle = angle;
			}
			// The marker sits 1 unit above the touch at z = -2.5. calZombiPower aims at the
			// marker, not at the raw touch.
			goAim.transform.position = new Vector3(touchPosition.x,touchPosition.y+1,-2.5f);
			
			// The barrel uses realAngle, while the zombie uses the direct angle below.
			transform.rotation = Quaternion.Euler(new Vector3(0,0,realAngle));
			// The zombie is rotated angle-90 so it lines up with the barrel.
			if(goZombi!=null) {
				goZombi.transform.rotation = Quaternion.Euler(new Vector3(0,0,angle-90));
			}
		}
		else {
			// code inserted to fix actual AIM
			angle  = Mathf.Atan2(transform.position.y - touchPosition.y, transform.position.x - touchPosition.x )*Mathf.Rad2Deg + 180 - transform.root.eulerAngles.z;
			// For Cannon3, both angles are relative to the root's z rotation, so a tilted base
			// still aims true. For example, with the root at 0, the cannon at (0,0) and the touch
			// at (-3,3), the angle is -45+180 = 135, which is accepted. A touch at (3,-1) gives
			// 161.57+180 = 341.57, which is rejected.
			float realAngle = Mathf.Atan2(transform.position.y - (touchPosition.y+3f), transform.position.x - touchPosition.x )*Mathf.Rad2Deg + 180 -  transform.root.eulerAngles.z;
			
			// Only angle is wrapped into [0,360); realAngle is not wrapped.
			if(angle < 0.0f) {
		        angle += 360.0f;
		    }
			// As on the plain cannon, the ghost uses the direct angle.
			if(powGZ == 1) {
				realAngle = angle;
			}
			// Comparing angle to its own Clamp tests 10 ≤ angle ≤ 170. Outside that range the
			// barrel, the marker and cannon3TouchPosition keep their previous values.
			if(angle == Mathf.Clamp (angle,10,170)) {
				goAim.transform.position = new Vector3(touchPosition.x,touchPosition.y+1,-2.5f);
				transform.localEulerAngles = new Vector3(0,0,realAngle);
				if(goZombi!=null) {
					goZombi.transform.eulerAngles = new Vector3(0,0,transform.eulerAngles.z-90);
				}
				// The first accepted angle turns on firing for Cannon3.
				allowForCalTouch=1;
				// Saved so the ghost shot can aim at the last accepted point.
				cannon3TouchPosition = touchPosition;
			}
		} 
	}
	
	/// <summary>
	/// Spawns a pooled "ZombieGhost" at the cannon at z = -2.3 and rotates it along the barrel.
	/// </summary>
	void setZombiToCannon (){
		// The spawned ghost replaces goZombi; powerTouchHandler destroyed the normal zombie when
		// the ghost was armed.
		goZombi = PoolManager.Spawn("ZombieGhost");
		goZombi.name = "ZombieGhost"+zombieType;
		goZombi.transform.position = new Vector3 (transform.position.x,transform.position.y,-2.3f);
		
		// For Cannon3, the angle is rebuilt from cannon3TouchPosition using the root's local z
		// rotation, then the root's world z rotation is added back to turn it into a world angle.
		if(transform.tag == "Cannon3") {
			// This overwrites the field angle, which later code reads.
			angle  = Mathf.Atan2(transform.position.y - cannon3TouchPosition.y, transform.position.x - cannon3TouchPosition.x )*Mathf.Rad2Deg + 180 - transform.root.localEulerAngles.z;
			// The same angle-90 offset as in moveCannon lines the ghost up with the barrel.
			goZombi.transform.rotation = Quaternion.Euler(new Vector3(0,0,angle-90+transform.root.eulerAngles.z));
		}
		else {
			goZombi.transform.rotation = Quaternion.Euler(new Vector3(0,0,angle-90));
		}
	}
	
	/// <summary>
	/// Normal shot. It starts a ping-pong recoil tween and the fire animation and sound. It fades
	/// the head out, puts the zombie at the muzzle, and gives it a velocity toward the aim marker
	/// plus a fixed upward lift and a spin. Then it restores the aim sprite and hands off to
	/// allowForTouch.
	/// </summary>
	IEnumerator calZombiPower() {
		// The recoil loops until allowForTouch stops tweens on this object and restores
		// CanonPosition2.
		iTween.MoveBy(this.gameObject, iTween.Hash("x", -0.5, "loopType", "pingPong","time",0.5));
		animatedSpriteCannon.Play(0+cannonClipSetting);
		audio.PlayOneShot(a_CannonFire);
		
		// TouchPosition is the aim marker projected to the screen.
		TouchPosition = Camera.main.WorldToScreenPoint(new Vector3(goAim.transform.position.x,goAim.transform.position.y,-10));
		
		if(transform.tag == "Cannon3"){
			if(animatedSpriteCannonStand != null) {
				animatedSpriteCannonStand.Play(0);
			}
			allowForCalTouch = 0;
			TouchPosition = Camera.main.WorldToScreenPoint(new Vector3(goAim.transform.position.x,goAim.transform.position.y,-10));
		}
		
		// The head alpha steps down by 0.2 from 0.8 every 0.04 s until it is no longer positive.
		// Then the head is hidden and its color restored for the next load.
		float i = 0.8f;
		while(i>0) {
			sprHead.color = new Color (1f,1f,1f,i);
			yield return new WaitForSeconds(0.04f);
			i -=0.2f;
		}
		
		// The color is restored before the head is hidden, so it shows at full alpha on the next
		// load.
		sprHead.color = clHead;
		sprHead.renderer.enabled = false;
		
		// If the ghost path or another routine cleared goZombi meanwhile, the throw is skipped,
		// but the reload below still runs.
		if(goZombi != null) {
			// With an empty CC and type 2, the zombie is turned 180 degrees from the barrel and
			// placed 0.7 beyond the cannon's first child, and its "Head" animation plays. Other
			// zombies go to the first child's world position at z = -2.1.
			if((ReadFullLevel.CC == string.Empty) && zombieType == 2 ) {
				goZombi.transform.rotation = Quaternion.Euler(0, 0, transform.localEulerAngles.z + 180);
				goZombi.transform.position = transform.TransformPoint(new Vector3(transform.GetChild(0).transform.localPosition.x + 0.7f,transform.GetChild(0).transform.localPosition.y,0.9f));
				goZombi.transform.FindChild("Head").GetComponent<tk2dAnimatedSprite>().Play(0);
			}
			else {
				// z = -2.1 keeps the zombie in front of the cannon.
				goZombi.transform.position = new Vector3 (transform.GetChild(0).transform.position.x,transform.GetChild(0).transform.position.y,-2.1f);
			}
			// Releases the zombie from kinematic hold so the velocity below takes effect.
			goZombi.rigidbody.isKinematic = false;
			
			// CanonPosition is the zombie's position projected to the screen.
			CanonPosition = Camera.main.WorldToScreenPoint(new Vector3(goZombi.transform.position.x,goZombi.transform.position.y,goZombi.transform.position.z));
			// TotalThrowDistance is the straight-line gap from the cannon to the aim marker.
			float TotalThrowDistance = Vector3.Distance (transform.position, goAim.transform.position);
			// TotalThrowDirection points from the marker back to the cannon, so its negation is
			// the throw vector.
			Vector3 TotalThrowDirection = transform.position - goAim.transform.position ;
			
			// The velocity is (aim.x - cannon.x, 3.924 + aim.y - cannon.y) × 3.1; the constant is
			// 2.4540003 + 1.47. For example, with the cannon at (-6,-2) and the aim at (0,1), this
			// gives (6, 6.924) × 3.1 = (18.6, 21.46).
			goZombi.rigidbody.velocity = new Vector3(-TotalThrowDirection.x, 2.4540003f+1.47f-TotalThrowDirection.y,0) * 3.1f;
			//Back flip code goes here
			if(TotalThrowDirection.x <= 0) {
				if((ReadFullLevel.CC == string.Empty) && zombieType == 2 ) {
					goZombi.transform.localEulerAngles = new Vector3(0,180,transform.localEulerAngles.z-90);
					foreach(Transform trfm in goZombi.transform) {
						trfm.transform.localPosition = new Vector3(trfm.localPosition.x,trfm.localPosition.y,-trfm.localPosition.z);
					}
				}
				// Negative z spin for shots thrown to the right.
				goZombi.rigidbody.angularVelocity = new Vector3(0,0,-7);
			}
			else {
				// Positive z spin for shots thrown to the left.
				goZombi.rigidbody.angularVelocity = new Vector3(0,0,7);
			}
			
			// destroyBall(0) is started on the fired zombie's scr_Zombi.
			StartCoroutine(goZombi.GetComponent<scr_Zombi>().destroyBall (0));
		}

		// Puts back the unpressed aim sprite, the tutorial version below level 3.
		if(levelNo<3){
			tk2dSprite aim = goAim.GetComponent<tk2dSprite>();
			int spID = goAim.GetComponent<tk2dSprite>().GetSpriteIdByName("target-tutorail");
			goAim.GetComponent<tk2dSprite>().spriteId = spID;
			aim.spriteId = spID;
		}else{
			tk2dSprite aim = goAim.GetComponent<tk2dSprite>();
			int spID = goAim.GetComponent<tk2dSprite>().GetSpriteIdByName("target");
			goAim.GetComponent<tk2dSprite>().spriteId = spID;
			aim.spriteId = spID;
		}
		
		
		// Reload and re-enabling of touch happen in allowForTouch.
		StartCoroutine(allowForTouch() );
	}

	/// <summary>
	/// Reload after any shot. It stops the recoil and restores position, then takes one shot from
	/// TotalZombies, or from the pack once that count is 0. It updates the goals, picks the next
	/// type and loads a zombie. After about 0.5 s it turns touch back on if shots remain, or starts
	/// checkForZeroVelo when shots run out with targets left. It always restarts the idle blink
	/// hint.
	/// </summary>
	IEnumerator allowForTouch() {
		// changes --  cannon sorting fix
		iTween.Stop(this.gameObject);
		// Snaps back to the rest position, so an interrupted recoil ping-pong cannot leave the
		// cannon offset.
		transform.localPosition = CanonPosition2;
		// The pack is used only after the normal shots are gone.
		if(TotalZombies>0) {
			TotalZombies--;
			// With 5 shots left the counter turns red and pulses. At 0 the pulse stops and the
			// counter returns to white.
			if(TotalZombies == 5) {
				txtMZombiCount.color = new Color(1,0,0,1);
				iTween.ScaleTo (txtMZombiCount.gameObject, iTween.Hash ("x", 1.3, "y", 1.3, "time", 0.5, "looptype", "pingpong", "easeType", "linear"));
			}
			else if(TotalZombies ==0) {
				// At zero shots the pulse started at 5 is stopped and the color reset.
				iTween.Stop(txtMZombiCount.gameObject);
				txtMZombiCount.color = new Color(1,1,1,1);
			}
			txtMZombiCount.text = TotalZombies.ToString();
			txtMZombiCount.Commit();
		}
		else if(ZPUSED>=1) {
			// One pack charge is spent, and the pack counter text is updated.
			ZPUSED--;
			txtZPZombieCount.text = ZPUSED.ToString();
			txtZPZombieCount.Commit();
			
			//Zombie Pack goal counter code
			if(s_mainCamera.mlist_notCompletedGoals.Exists(goal => {
				// Exists is used as a loop with side effects and stops at the first goal whose
				// name matches. So in one call only one of "GP_ZP_USE" (completed at once) and
				// "GP_ZP_20" (counted up) is updated, whichever comes first in the list. The empty
				// braces are there because only the side effects matter.
				if(goal.shortName == "GP_ZP_USE"){
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					return true;
				}
				else if(goal.shortName == "GP_ZP_20"){
					// "GP_ZP_20" counts pack shots up toward its limit.
					goal.currentValue+=1;
					// For example, with a limit of 20, the 20th pack shot completes the goal.
					if(goal.currentValue>=goal.limit) {
						Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
					}
					return true;
				}
				else
					return false;
			})){}
		}
		// Cleared so the reload below spawns a fresh zombie.
		goZombi = null;
		
		// Short wait before the goals and the next type.
		yield return new WaitForSeconds(0.1f);
		
		// Each shot counts toward "GP_SootZ_500". Equality, not ≥, means the completion message is
		// sent once, on the shot that reaches the limit.
		if(s_mainCamera.mlist_notCompletedGoals.Exists(goal => {
			// Only the goal named "GP_SootZ_500" is counted here.
			if(goal.shortName == "GP_SootZ_500"){
				goal.currentValue+=1;
				// Equality sends the completion message once, at the limit.
				if(goal.currentValue == goal.limit) {
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(goal));
				}
				return true;
			}	
			else
				return false;
			})){}
		
		// The next type is drawn before the spawn, so the new zombie and its head sprite match.
		nextZombieType();
		
		// Waits 0.1 s before the barrel is refilled.
		yield return new WaitForSeconds(0.1f);
		// Spawns only if nothing refilled the barrel during the waits.
		if(goZombi == null) {
			goZombi = PoolManager.Spawn("Zombie_"+ReadFullLevel.CC+zombieType);
			goZombi.name = "Zombie"+zombieType;
			sprHead.spriteId = sprHead.GetSpriteIdByName("zombie-head-"+zombieType);
		}
		// Waits a further 0.3 s before touch is turned back on.
		yield return new WaitForSeconds(0.3f);
		// For example, with TotalZombies at 0 and ZPUSED at 3, touch is turned back on and the
		// next shot comes from the pack.
		if((TotalZombies >0 || ZPUSED>0)) {
			// Touch returns only while targets remain, so a cleared level stays locked.
			if(scr_MC_Play.zombiTarget>0){
				allowTouch = 1;
				sprHead.renderer.enabled = true;
			}
		}
		else if(TotalZombies==0 && scr_MC_Play.zombiTarget>0 && allowCannonMove ==1) {
			// Out of shots with targets left: checkForZeroVelo waits for things to settle, then
			// offers the pack or fails the level.
			StartCoroutine(checkForZeroVelo());
		}
		// Restarted after every shot, so the hint appears only after a pause in play.
		StartCoroutine("blinkRemainingObjects");
		// powerRestriction returns to 1 after each shot.
		powerRestriction = 1;
	}
	
	/// <summary>
	/// Bonus barrage. It parents the cannon under a new "BonusSettingObject", removes the loaded
	/// zombie and spawns one of three random bonus prefabs. It loads TotalZombies display zombies
	/// into the barrel while it spins, aims at a target, then fires each one with a throw velocity
	/// while the counter counts down. Afterwards it restores depth and removes everything.
	/// </summary>
	IEnumerator bonusZombieAnimation1 () {
		// The new parent holds the cannon, the bonus weapon and the fired zombies during the
		// sequence.
		GameObject goParent = new GameObject();
		goParent.name = "BonusSettingObject";
		goParent.AddComponent<GamePlayObject>();
		
		// For Cannon3 the whole root is moved under the new parent; for a plain cannon, the cannon
		// itself.
		if(transform.tag == "Cannon3") {
			transform.root.parent = goParent.transform;
		}
		else {
			transform.parent = goParent.transform;
		}
		
		// Destroys the first object tagged "Zombie", the one loaded in the barrel.
		Destroy(GameObject.FindGameObjectWithTag("Zombie"));
		// Random.Range with int bounds excludes the upper bound, so randomNo is 1, 2 or 3.
		int randomNo = UnityEngine.Random.Range(1,4);
		GameObject goBonousWeapon = null;
		// 1 loads the spike bonus, 2 the level-skip prefab and 3 the electric rays bonus.
		if(randomNo == 1) {
			goBonousWeapon = (GameObject)Instantiate(Resources.Load("Powers/p_BonousSpike"));
		}
		else if(randomNo == 2) {
			goBonousWeapon = (GameObject)Instantiate(Resources.Load("Powers/p_LevelSkip_Update"));
		}
		else if(randomNo == 3) {
			goBonousWeapon = (GameObject) Instantiate(Resources.Load("Powers/p_BonusEleRays"));
		}
		// The bonus weapon joins the shared parent, so it is gathered with the rest of the
		// sequence.
		goBonousWeapon.transform.parent = goParent.transform;
		
		// Moving the cannon forward in z draws it in front of the bonus prefab.
		if(transform.tag == "Cannon3") {
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x,transform.parent.localPosition.y,-3.3f);
		}
		else {
			transform.position = new Vector3(transform.position.x,transform.position.y,-5.3f);
		}
		
		// A used trajectory power left a line on the barrel, which is removed here.
		if(trj_power<=-2) {
			Destroy(transform.FindChild("p_trjLine").gameObject);
		}
		// An armed ghost is cancelled. Its line is destroyed, its coroutine stopped, and its
		// button redrawn as state 0.
		if(ghost_power>0) {
			// FindChild returns null when no ghost line is on the barrel, and then nothing is
			// removed.
			Transform goTemp = transform.FindChild("a_GhostLine");
			if(goTemp != null) {
				try {
					Destroy(goTemp.gameObject);
				}
				catch(UnityException ue) {
					Debug.LogError("Error : "+ue.StackTrace);
				}
				// The string form matches how callActionUpCode starts the ghost coroutine.
				StopCoroutine("ghostZombieAnim");
				init_powers(0,GameObject.Find("btnPowGZ"),ghost_gems);
			}
			goTemp = null;
		}
		
		// One slot per remaining shot.
		GameObject[] zombieArray = new GameObject[TotalZombies];
		
		
		// The cannon spins by -7 units of RotateBy's z amount over 1.2 s while it fills.
		iTween.RotateBy(gameObject,iTween.Hash("z"
					,-7,"easeType","linear","time",1.2));
		
		// The rotating cannon sound plays once as the fill begins.
		audio.PlayOneShot(a_RotatingCannon);
		// Each zombie joins the barrel as a child, turned 270 degrees.
		for(int i=0;i<zombieArray.Length;i++) {
			// Type 2 is swapped for type 1 before each spawn, so this barrage never loads type 2.
			if(zombieType == 2)  { zombieType = 1; }
			// Spawns the zombie for this slot from the pool.
			zombieArray[i] = PoolManager.Spawn("Zombie_"+ReadFullLevel.CC+zombieType);
			nextZombieType();
			zombieArray[i].transform.parent = transform;
			zombieArray[i].transform.localEulerAngles = new Vector3(0,0,270);
			// Layer 8, no tag and kinematic children keep the loaded zombies riding in the barrel
			// without physics.
			zombieArray[i].layer = 8;
			zombieArray[i].tag = "Untagged";
			foreach(Transform trfm in zombieArray[i].transform) {
				trfm.gameObject.layer =8;
				trfm.rigidbody.isKinematic = true;
			}
			// Spawns are spread over about one second. For example, 10 zombies arrive 0.1 s apart.
			yield return new WaitForSeconds(1f/TotalZombies);
		}
		
		// The cannon shows its "cannon-1" sprite while loaded.
		animatedSpriteCannon.spriteId = GetComponent<tk2dSprite>().GetSpriteIdByName("cannon-1");
		
		// The head sprite becomes the "cannon-bg-1" backdrop, placed behind the loaded zombies.
		sprHead.spriteId = sprHead.GetSpriteIdByName("cannon-bg-1");
		sprHead.transform.localEulerAngles = Vector3.zero;
		sprHead.transform.localPosition = new Vector3(0,0,0.3f);
		sprHead.renderer.enabled =  true;
		// Slots 0 to 4 get fixed spots in the barrel.
		zombieArray[0].transform.localPosition = new Vector3(1.15f,0.4f,0.2f);
		zombieArray[1].transform.localPosition = new Vector3(1.6f,0.3f,0.4f);
		zombieArray[2].transform.localPosition = new Vector3(0.9f,0f,0.2f);
		zombieArray[3].transform.localPosition = new Vector3(1.55f,-0.2f,0.4f);
		zombieArray[4].transform.localPosition = new Vector3(1f,-0.4f,0.2f);
		
		// Slots from 5 up reuse the spot of the slot five places earlier. For example, slot 7
		// takes slot 2's spot.
		for(int i=0;i<zombieArray.Length - 5;i++) {
			zombieArray[5+i].transform.localPosition = zombieArray[i].transform.localPosition;
		}
		
		// Short pause before the cannon aims.
		yield return new WaitForSeconds(0.2f);
		
		// xPoint is the target x. For a cannon at x = -2 it is -|3| = -3. For x < -5, say -7, it
		// is |-2| = 2. For x > 4.5 it is -9.
		float xPoint = -Mathf.Abs(transform.position.x+5f);
		// Cannons left of x = -5 aim right instead.
		if(transform.position.x < -5f) {
			xPoint = Mathf.Abs(xPoint);
		}
		else if(transform.position.x > 4.5f) {
			xPoint = -9;
		}
		
		// Types 1 and 3 aim at (xPoint, 3); type 2 aims at (0, 3).
		if(randomNo == 1 || randomNo == 3) {
			angle  = Mathf.Atan2(transform.position.y-3, transform.position.x - xPoint )*Mathf.Rad2Deg - 180;
		}
		else if(randomNo ==2) {
			angle  = Mathf.Atan2(transform.position.y-3, transform.position.x )*Mathf.Rad2Deg - 180;
		}
		
		// The barrel turns to that angle before the two-second hold.
		transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
		
		// The loaded barrel holds for two seconds before firing.
		yield return new WaitForSeconds(2f);
		
		// The circle spins while firing.
		animatedSpriteCannon.Play(2+cannonClipSetting);
		GameObject goCircle = txtMZombiCount.transform.FindChild("Circle").gameObject;
		goCircle.SetActive(true);
		iTween.RotateBy(goCircle,iTween.Hash("z", -1, "easeType", "linear", "time",1,"loopType","loop"));
		
		// Fewer zombies play the clip faster: 6 or fewer at 4 fps, 7–8 at 3, 9–10 at 2, more at 1.
		if(TotalZombies <= 6) {
			animatedSpriteCannon.ClipFps = 4;
		}

		else if(TotalZombies >6 && TotalZombies<=8) {
			animatedSpriteCannon.ClipFps = 3;
		}

		else if(TotalZombies >8 && TotalZombies<=10) {
			animatedSpriteCannon.ClipFps = 2;
		}

		else {
			animatedSpriteCannon.ClipFps = 1;
		}
		
		
		// A fast ping-pong recoil runs during the whole barrage.
		iTween.MoveBy(this.gameObject, iTween.Hash("x", -0.7, "loopType", "pingPong","time",0.2f));
		iTween.ScaleTo (txtMZombiCount.gameObject, iTween.Hash ("x", 1.3, "y", 1.3, "time", 0.3, "looptype", "pingpong", "easeType", "linear"));
		yield return new WaitForSeconds(0.3f);
		
		// Each zombie is freed to physics, re-parented to the shared parent and thrown, 0.35 s
		// apart.
		for(int i=0;i<zombieArray.Length;i++) {
		
			audio.PlayOneShot(a_CannonFire);
			// The body and each child are made dynamic with gravity, undoing the kinematic hold
			// from loading.
			zombieArray[i].rigidbody.isKinematic = false;
			zombieArray[i].rigidbody.useGravity = true;
			zombieArray[i].transform.parent = goParent.transform;
			foreach(Transform trfm in zombieArray[i].transform) {
				trfm.rigidbody.isKinematic = false;
				trfm.rigidbody.useGravity = true;
			}
			
			// For types 1 and 3, each target moves one unit right per zombie, (xPoint+i, 3.5), so
			// the shots fan out. Type 2 always aims at (0, 3.3).
			if(randomNo==1 || randomNo ==3 ) {
				TouchPosition = new Vector3(xPoint+i,3.5f,-5);
			}
			else if(randomNo ==2) {
				TouchPosition = new Vector3(0,3.3f,-5);
				if(transform.tag == "Cannon3") {
					angle  = Mathf.Atan2(transform.position.y-3, transform.position.x )*Mathf.Rad2Deg - 180;
					transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
				}
			}
			
			// The distance to the target is kept in TotalDistance.
			TotalDistance = Vector3.Distance (transform.position, TouchPosition);
			ThrowDirection = TouchPosition - transform.position ;
			// The velocity is (dx, 6.54 + dy) × 4. For example, with the cannon at (-6,-2) and the
			// target at (-1,3.5), dx = 5 and dy = 5.5, giving (20, 48.16).
			zombieArray[i].rigidbody.velocity = new Vector3(ThrowDirection.x, 6.5400004f+ThrowDirection.y,0) * 4f;
			// Shots to the right spin at -7 and shots to the left at +7.
			if(ThrowDirection.x >= 0) {
				zombieArray[i].rigidbody.angularVelocity = new Vector3(0,0,-7);
			}
			else {
				zombieArray[i].rigidbody.angularVelocity = new Vector3(0,0,7);
			}
			
			// z = -5.3 keeps the fired zombie at the cannon's raised depth.
			zombieArray[i].transform.position = new Vector3(zombieArray[i].transform.position.x,zombieArray[i].transform.position.y,-5.3f);
			
			// The barrel follows the fanning target for the next shot.
			if(randomNo == 1 || randomNo == 3) {
				angle  = Mathf.Atan2(transform.position.y-3.5f, transform.position.x - (xPoint+i) )*Mathf.Rad2Deg - 180;
			}
			
			// Applies the angle for this shot.
			transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
			
			
			// The counter shows what remains. For example, with 8 zombies it reads 7 after the
			// first shot.
			txtMZombiCount.text = (TotalZombies-(i+1)).ToString();
			txtMZombiCount.Commit();
			
			// After the last zombie, the recoil and animation stop, and x and y are restored while
			// z stays raised.
			if(i==zombieArray.Length-1) {
				iTween.Stop (transform.gameObject);
				animatedSpriteCannon.Stop();
				animatedSpriteCannon.spriteId = GetComponent<tk2dSprite>().GetSpriteIdByName("cannon-1");
				transform.localPosition = new Vector3(CanonPosition2.x,CanonPosition2.y,transform.localPosition.z);
			}
			
			// 0.35 s between barrage shots.
			yield return new WaitForSeconds(0.35f);
		}
		// Hides the circle and stops the counter tweens.
		goCircle.SetActive(false);
		iTween.Stop(goCircle);
		iTween.Stop (txtMZombiCount.gameObject);
		txtMZombiCount.transform.localScale = Vector3.one;
		// Fired zombies fly for 1.5 s before cleanup.
		yield return new WaitForSeconds(1.5f);
		
		// Depth goes back to normal: z = 0 for a Cannon3 parent and -2 for the cannon itself.
		if (transform.tag=="Cannon3") {
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x,transform.parent.localPosition.y,0);
			transform.position = new Vector3(transform.position.x,transform.position.y,-2);
		}
		else {
			transform.position = new Vector3(transform.position.x,transform.position.y,-2);
		}
		
		// Every barrage zombie is destroyed and its slot cleared.
		for(int i=0;i<zombieArray.Length;i++) {
			Destroy(zombieArray[i]);
			zombieArray[i] =null;
		}
		// The bonus prefab is moved forward, then slides up to y = 9 (type 2) or y = 5, and is
		// destroyed after one second.
		goBonousWeapon.transform.position = new Vector3(goBonousWeapon.transform.position.x,goBonousWeapon.transform.position.y,-2.8f);
		
		// Type 2 slides higher, to y = 9.
		if(randomNo == 2) {
			iTween.MoveTo(goBonousWeapon,iTween.Hash("y",9,"time",1));
		}
		else {
			iTween.MoveTo(goBonousWeapon,iTween.Hash("y",5,"time",1));
		}
		
		// The prefab is destroyed once its slide ends.
		yield return new WaitForSeconds(1f);
		Destroy(goBonousWeapon);
		goBonousWeapon=null;
		zombieArray =null;
		goCircle = null;
		goParent = null;
	}
	
	/// <summary>
	/// A display-only tick that adds 50 every 0.05 s from the current score and never ends by
	/// itself. It must be stopped by the name "scoreAnimation", and it does not change
	/// scr_MC_Play.newScore.
	/// </summary>
	IEnumerator scoreAnimation () {
		// Starts from the real score so the ticking display begins where the score stands.
		int tempScore = scr_MC_Play.newScore;
		while(true) {
			tempScore += 50;
			scr_MC_Play.txtMScore.text = tempScore.ToString("#,###0");
			scr_MC_Play.txtMScore.Commit();
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	/// <summary>
	/// Bonus round that fires each remaining shot along the barrel with rotating rays and a ticking
	/// score. Each shot is worth 3000 + TotalZombies × 100, and TotalZombies stays the same during
	/// the loop. For example, 4 shots at 3400 each add 13600, which is written to the score text at
	/// the end.
	/// </summary>
	IEnumerator bonusZombieAnimation2 () {
		// currentScore adds up the bonus and is written to the score text at the end.
		int currentScore = scr_MC_Play.newScore;
		
		// Same shared parent setup as bonusZombieAnimation1.
		GameObject goParent = new GameObject();
		goParent.name = "BonusSettingObject";
		goParent.AddComponent<GamePlayObject>();
		if(transform.tag == "Cannon3") {
			transform.root.parent = goParent.transform;
		}
		else {
			transform.parent = goParent.transform;
		}
		// Removes the loaded zombie before the round.
		Destroy(GameObject.FindGameObjectWithTag("Zombie"));
		// The rays are parented to the cannon, one unit behind it, and spin every two seconds.
		GameObject goRays = (GameObject)Instantiate(Resources.Load("LC_Objects/Others/p_BonusRays"));
		goRays.transform.parent = transform;
		goRays.transform.localPosition = new Vector3(0,0,1);
		
		// The cannon moves forward to z = -3.6 (Cannon3 parent) or -6.3.
		if(transform.tag == "Cannon3") {
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x,transform.parent.localPosition.y,-3.6f);
		}
		else {
			transform.position = new Vector3(transform.position.x,transform.position.y,-6.3f);
		}
		
		// A trajectory line left on the barrel is removed.
		if(trj_power<=-2) {
			Destroy(transform.FindChild("p_trjLine").gameObject);
		}
		// The ghost line exists only while the ghost is armed, and is removed then.
		if(powGZ == 1) {
			Destroy(transform.FindChild("a_GhostLine").gameObject);
		}
		// Aims the barrel at (0,1).
		angle  = Mathf.Atan2(transform.position.y-1, transform.position.x )*Mathf.Rad2Deg - 180;
		
		transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
		
		
		// The circle and pulse mark the counter while it counts down.
		GameObject goCircle = txtMZombiCount.transform.FindChild("Circle").gameObject;
		goCircle.SetActive(true);
		iTween.RotateBy(goCircle,iTween.Hash("z", -1, "easeType", "linear", "time",1,"loopType","loop"));
		
		iTween.ScaleTo (txtMZombiCount.gameObject, iTween.Hash ("x", 1.3, "y", 1.3, "time", 0.3, "looptype", "pingpong", "easeType", "linear"));
		iTween.RotateBy(goRays,iTween.Hash("z",-1,"easeType",iTween.EaseType.linear,"time",2,"loopType",iTween.LoopType.loop));
		
		// Counter reset to white in case the 5-shot warning had turned it red.
		txtMZombiCount.color = new Color(1,1,1,1);
		
		// Started by name so it can be stopped after the loop.
		StartCoroutine("scoreAnimation");
		
		// Type 2 is swapped for type 1 for this round.
		if(zombieType==2) {
			zombieType = 1;
		}
		sprHead.spriteId = sprHead.GetSpriteIdByName("zombie-head-"+zombieType);
		// One shot per remaining zombie, counting i down from TotalZombies to 1.
		for(int i=TotalZombies;i>0;i--) {
			audio.PlayOneShot(a_CannonFire);
			animatedSpriteCannon.Play(0+cannonClipSetting);
			animatedSpriteCannon.ClipFps = 20;
			
			goZombi=null;
			
			if(transform.tag == "Cannon3" && animatedSpriteCannonStand != null) {
				animatedSpriteCannonStand.Play(0);
			}
			// goZombi is re-spawned for each shot and then replaced, so only the last one is
			// destroyed at the end.
			goZombi = PoolManager.Spawn("Zombie_"+ReadFullLevel.CC+zombieType);
			goZombi.name = "Zombie";
			sprHead.renderer.enabled = false;
			goZombi.transform.position = new Vector3 (transform.position.x+0.1f,transform.position.y,-6f);
			goZombi.transform.rotation = Quaternion.Euler(new Vector3(0,0,angle-90));
			goZombi.rigidbody.isKinematic = false;
			// The impulse of 80 pushes along local up. The angle-90 rotation turns local up toward
			// the barrel angle, so the shot leaves along the barrel.
			goZombi.rigidbody.AddRelativeForce(80 * Vector3.up,ForceMode.Impulse);
			goZombi.rigidbody.angularVelocity = new Vector3 (0,0,-35);
			StartCoroutine(goZombi.GetComponent<scr_Zombi>().destroyBall(0));
			
			// A floating score label above the cannon shows the bonus for this shot.
			GameObject score = PoolManager.Spawn("p_AnimScore");
			score.transform.position = new Vector3(transform.position.x,transform.position.y + 1,-7);
			score.SendMessage("bonusScoreAnimationStuff","+"+(3000+TotalZombies*100));
			score= null;
			// Adds this shot's bonus to the running total.
			currentScore+=3000 + TotalZombies*100;
			// The head hides for 0.3 s after each shot, then shows again.
			yield return new WaitForSeconds(0.3f);
			sprHead.renderer.enabled = true;
			// i-1 is the number left after this shot, e.g. 0 after the last one.
			txtMZombiCount.text = (i-1).ToString();
			txtMZombiCount.Commit();
			yield return new WaitForSeconds(0.2f);
		}
		
		// Stopping the ticker and then writing currentScore replaces the ticked display with the
		// true total.
		StopCoroutine("scoreAnimation");
		scr_MC_Play.txtMScore.text = currentScore.ToString("#,###0");
		scr_MC_Play.txtMScore.Commit();
		sprHead.renderer.enabled = false;
		
		// Depth goes back to normal.
		if (transform.tag=="Cannon3") {
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x,transform.parent.localPosition.y,0);
		}
		else {
			transform.position = new Vector3(transform.position.x,transform.position.y,-2);
		}
		goCircle.SetActive(false);
		iTween.Stop(goCircle);
		iTween.Stop (txtMZombiCount.gameObject);
		txtMZombiCount.transform.localScale = Vector3.one;
		yield return new WaitForSeconds(0.3f);
		
		// Only the last spawned zombie is destroyed here.
		Destroy(goZombi);
		goZombi = null;

		goCircle = null;
		goRays = null;
		goParent = null;
	}
	
	/// <summary>
	/// Draws a random type from a pool that grows with the level, since Random.Range excludes its
	/// upper bound. Levels 10–21 give 1–2, 22–35 give 1–3, 36–48 give 1–4, 49–61 give 1–5, 62–74
	/// give 1–6, and 75 or higher give 1–7. Below 10 the type is left as it was.
	/// </summary>
	void nextZombieType() {
		// Levels 10 to 21 draw type 1 or 2.
		if(levelNo >=10 && levelNo<22) {
				zombieType = UnityEngine.Random.Range(1,3);
		}
		else if(levelNo >=22 && levelNo<36) {
				zombieType = UnityEngine.Random.Range(1,4);
		}
		
		else if(levelNo >=36 && levelNo<49) {
				zombieType = UnityEngine.Random.Range(1,5);
		}
		else if(levelNo >=49 && levelNo<62) {
				zombieType = UnityEngine.Random.Range(1,6);
		}
		else if(levelNo >=62 && levelNo<75) {
				zombieType = UnityEngine.Random.Range(1,7);
		}
		else if(levelNo >=75) {
				zombieType = UnityEngine.Random.Range(1,8);
		}
	}
	
	/// <summary>
	/// Idle hint. It notes the shot count and waits 4 s (level 15 or lower) or 8 s. If no shot was
	/// taken, it pulses every sprite under each scr_KillingWeapons root three times, then starts
	/// itself again. It repeats until a release stops it in callActionUpCode or the count changes.
	/// </summary>
	IEnumerator blinkRemainingObjects () {
		// The snapshot lets the check after the wait tell whether a shot was taken.
		int cout = TotalZombies;
		// Levels 15 and below wait 4 s; later levels wait 8 s.
		if(levelNo <=15) {
			yield return new WaitForSeconds(4f);
		}
		else {
			yield return new WaitForSeconds(8f);
		}
		
		// Any shot in the wait changes TotalZombies, and then the hint does not appear.
		if(cout == TotalZombies) {
			// Every scr_KillingWeapons in the scene is gathered, then all sprites under each root.
			scr_KillingWeapons[] scrWeapons = FindObjectsOfType(typeof(scr_KillingWeapons)) as scr_KillingWeapons[];
			List<tk2dSprite[]> allWeaponsSprite = new List<tk2dSprite[]>();
			
			foreach(scr_KillingWeapons killingWeapons in scrWeapons) {
				allWeaponsSprite.Add(killingWeapons.transform.root.GetComponentsInChildren<tk2dSprite>());
			}
			
			// decreaseAlpha pulses each sprite by lowering green and blue, so it flashes red.
			for(int j=0;j<allWeaponsSprite.Count;j++) {
				foreach(tk2dSprite sprite in allWeaponsSprite[j]) {
					StartCoroutine(decreaseAlpha(sprite));
				}
			}
			
			// Waits 1.3 s, a little longer than one pulse cycle, before restarting; the pulses it
			// started keep running.
			yield return new WaitForSeconds(1.3f);
			allWeaponsSprite.Clear();
			allWeaponsSprite = null;
			scrWeapons = null;
			// Stopping and restarting by name begins a fresh wait-and-check cycle.
			StopCoroutine("blinkRemainingObjects");
			StartCoroutine("blinkRemainingObjects");
		}
	}
	
	/// <summary>
	/// Runs when normal shots run out. It blocks aiming and waits 3 s. If the pack is not in use,
	/// and it either has charges or was never introduced, it polls until the dynamic bodies settle.
	/// Then it either introduces the pack or opens the rescue popup. If the pack is already in use,
	/// or empty after being introduced, it shows the failed screen instead.
	/// </summary>
	IEnumerator checkForZeroVelo(){
		// Aiming stays blocked from here on. A popup or the next level must turn it back on.
		allowCannonMove = 0;
		yield return new WaitForSeconds(3);
		// ZPUSED = -1 means the pack has not been turned on in this level.
		if(ZPUSED==-1) {
			// "ZombiePack" defaults to 10 and "ZPReload" to 0, so a player with neither key set
			// passes this check.
			if (PlayerPrefs.GetInt("ZombiePack",10) > 0 || PlayerPrefs.GetInt("ZPReload",0) == 0) {
				// The list holds the bodies whose settling is awaited.
				List<Rigidbody> lstRigidBody = new List<Rigidbody>();
				int objCount =0;
				// Collects bodies with gravity, skipping those whose root is tagged "Obj_Chain"
				// and those whose parent's name contains "Zombie".
				foreach(Rigidbody goRigid in FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[])
				{
					// Only gravity bodies are watched, and chain roots are skipped.
					if(goRigid.transform.root.tag != "Obj_Chain" && goRigid.useGravity == true)
					{
						lstRigidBody.Add(goRigid);
						// A body is added, then removed again if its parent is a zombie, so only
						// non-zombie bodies stay.
						if(goRigid.transform.parent && goRigid.transform.parent.name.Contains("Zombie")){
							lstRigidBody.Remove(goRigid);
						}
					}
				}
				// The loop checks once, then once a second. It proceeds when every body is slow or
				// after the fourth check (callNextStep ≥ 3), and it stops if the targets reach 0
				// meanwhile.
				int callNextStep = 0;
				// The loop ends early if the level is cleared while bodies settle.
				while(scr_MC_Play.zombiTarget>0) {
					for(int i=0;i<lstRigidBody.Count;i++)
					{
						try {
							// sqrMagnitude ≤ 1 means a speed of at most 1. Such a body counts as
							// settled and its velocity is set to zero.
							if(lstRigidBody[i] != null && lstRigidBody[i].velocity.sqrMagnitude <= 1)
							{
								objCount+=1;
								// Settled bodies are stopped outright so they cannot drift on.
								lstRigidBody[i].velocity = Vector3.zero;
							}
						}
						catch(UnityException ue) {
							Debug.LogError("Error : "+ue.StackTrace);
							// A body that throws a UnityException is counted as settled.
							objCount+=1;
						}
					}
					// objCount is reset each pass, so all bodies must be slow in the same pass.
					if( objCount == lstRigidBody.Count || callNextStep >=3 )
					{	
						// Two seconds more, then the targets are checked again.
						yield return new WaitForSeconds(2f);
						// Targets may have fallen during the wait, and then no popup opens.
						if(scr_MC_Play.zombiTarget > 0) {
							// First time only: shows the "zombieReloaded" popup and sets
							// "ZPReload" to 1 and "ZombiePack" to 10. It also shows the head again
							// and draws the pack button at full color.
							if(PlayerPrefs.GetInt("ZPReload",0) == 0)
							{
								// The reload popup is loaded from Resources, then slid in by
								// callZr.
								GameObject goZR = (GameObject)Instantiate (Resources.Load("prefab/zombieReloaded"));
								s_touch_handler.openPopupTime =0.7f;
								StartCoroutine(callZr(goZR));
								if(s_SettingScreen.sound_status == 1) {
									goZR.audio.Play();
								}
								// Setting "ZPReload" to 1 makes this introduction a one-time
								// event.
								PlayerPrefs.SetInt("ZPReload",1);
								PlayerPrefs.SetInt("ZombiePack",10);
								sprHead.renderer.enabled=true;
								txtZPZombieCount.transform.parent.GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
								SocialHandler.FLURRYHALPER("Zombie Pack","09_Zombie_Pack_Introduced_At_Level","Level-"+LevelEditor.EditLevel_ID);
							}
							else if(PlayerPrefs.GetInt("ZPReload",10)!=0)
							{
								// After the introduction, this branch opens the "zombieRescue"
								// popup.
								GameObject temp = (GameObject)Instantiate(Resources.Load("prefab/zombieRescue"));
								temp = null;
								sprHead.renderer.enabled=true;
							}
						}
						// Stops polling once a popup has opened or the targets are gone.
						break;
					}
					// The counter resets each pass, so every body must be slow in the same pass.
					objCount=0;
					// One-second interval between polls.
					yield return new WaitForSeconds(1);
					callNextStep++;
				}
				// Clears the body list before leaving.
				lstRigidBody.Clear();
				lstRigidBody =null;
				yield break;
			}
		}
		// Reached when the pack is in use, or empty after its introduction.
		yield return new WaitForSeconds(2f);
		if(scr_MC_Play.zombiTarget>0) {
			// Shows the failed screen if targets still remain.
			Instantiate(Resources.Load("prefab/level_failed"));
			scr_MC_Play.zombiTarget = -1;
		}
	}
		
	/// <summary>
	/// Presents the reload popup. It slides the popup from x = 20 to 0 in one second and fades in
	/// the black backdrop, both ignoring time scale. If music is on, it picks the menu clip for the
	/// mode and then disables the menu's AudioSource. After 0.2 s in gameplay mode with sound on,
	/// it mutes every other AudioSource except "menu", popup-tagged ones and MainCamera-tagged
	/// ones.
	/// </summary>
	IEnumerator callZr(GameObject t){
		// The popup starts off-screen to the right at x = 20.
		t.transform.position = new Vector3(20,0.15f,t.transform.position.z);
		iTween.MoveTo(t,iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",1f));
		// The backdrop starts fully transparent, then fades to full alpha in 0.7 s.
		GameObject black_back = GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject;
		black_back.SetActive(true);
		black_back.renderer.material.color = new Color(1,1,1,0f);
		iTween.FadeTo(black_back,iTween.Hash("a",1,"time",0.7f,"ignoretimescale",true,"easeType","linear"));
		GameObject menu = GameObject.Find("menu");
		// The clip is changed only while music is on and the menu's AudioSource is enabled.
		if(s_SettingScreen.music_status ==1){
			if(menu.audio.enabled) {
				if(scr_MC_Play.game_mode == 1) {
					// In gameplay mode, country code "in" selects "IndianBG1" and others select
					// "GameplayBG-ZR", unless one of them is already set.
					if(!menu.audio.clip.name.Contains("GameplayBG-ZR") && !menu.audio.clip.name.Contains("IndianBG1"))
					{
						// The country code picks which gameplay track is loaded.
						if(SocialHandler.CountryCode == "in") {
							menu.audio.clip =  (AudioClip)Resources.Load ("IndianBG1");
						}
						else {
							menu.audio.clip = (AudioClip)Resources.Load ("GameplayBG-ZR");
						}
					}
				}
				// In gameplay with a special mode set, "halloweenBG" replaces the clip chosen
				// above.
				if(SocialHandler.specialMode!=string.Empty && scr_MC_Play.game_mode == 1) {
					if(!menu.audio.clip.name.Contains("halloweenBG")){
						menu.audio.clip = (AudioClip)Resources.Load ("halloweenBG");
					}
				}
				// In mode 0 the main-screen track is loaded instead.
				if(scr_MC_Play.game_mode == 0) {
					if(!menu.audio.clip.name.Contains("MainScreenBG"))
					{
						menu.audio.clip = (AudioClip)Resources.Load ("MainScreenBG");
					}
				}
			}
			// The clip is only set up here; the menu's AudioSource is left disabled.
			menu.audio.enabled=false;
		}
		
		// Short wait before muting.
		yield return new WaitForSeconds(0.2f);
		// Gameplay sounds are muted only in mode 1 with sound on.
		if(scr_MC_Play.game_mode == 1 && s_SettingScreen.sound_status==1) {
			foreach(AudioSource aGo in FindObjectsOfType(typeof(AudioSource)) as AudioSource[])
			{
				// Sources named "menu" or tagged "popup" or "MainCamera" keep their volume.
				if(aGo.name !="menu" && aGo.tag != "popup" && aGo.tag != "MainCamera") {
					aGo.volume = 0;
				}
			}
		}
		
	}
	/// <summary>
	/// Opens the failed screen and sets zombiTarget to -1, the same end as the failure path of
	/// checkForZeroVelo.
	/// </summary>
	void askForSecondChance() {
		Instantiate(Resources.Load("prefab/level_failed"));
		scr_MC_Play.zombiTarget = -1;
	}
	
	/// <summary>
	/// Clips assigned on the component; OnDestroy clears all but score_counter.
	/// </summary>
	public AudioClip a_CannonFire, a_GZIntiate, a_GZFire, a_MagnetTap, a_BtnTap, a_RotatingCannon, a_TTRObj, score_counter;
	
	/// <summary>
	/// Level teardown. It returns the shared statics to their level-start values, saves pack and
	/// kill counts, and moves the aim marker to (50,50) off-screen. It resets the counter text and
	/// clears the object references before running the garbage collector.
	/// </summary>
	void OnDestroy () {
		// Stops any looping ghost sound on this cannon's AudioSource.
		audio.Stop();
		// The aim marker is moved off-screen, not destroyed, so the next cannon's Start can show
		// it again.
		if(goAim!=null) {
			goAim.transform.position = new Vector3(50,50, goAim.transform.position.z);
		}
		// A ZPUSED of 0 or more means the pack was used this level. Its remaining charges are
		// saved, and it returns to -1.
		if(ZPUSED >= 0) {
			PlayerPrefs.SetInt("ZombiePack",ZPUSED); ZPUSED = -1;
		}
		if(txtMZombiCount!=null) {
			iTween.Stop (txtMZombiCount.gameObject);
		}
		// With fewer than 6 shots, or on level 2, the counter's color, scale and tween are reset,
		// because the 5-shot warning or the tutorial pulse may have changed them.
		if(TotalZombies < 6 || levelNo == 2) {
			if(txtMZombiCount!=null){
				iTween.Stop (txtMZombiCount.gameObject);
				txtMZombiCount.color = new Color(1,1,1,1);
				txtMZombiCount.Commit();
				txtMZombiCount.transform.localScale = Vector3.one;
			}
		}
		// Restores the static shot count for the next level.
		TotalZombies = scr_MC_Play.ALLOWED_ZOMBIE;
		// Saves the kill total.
		PlayerPrefs.SetInt("TotalKilledZombie",TOTALKILLEDZOMBIE);
		// Destroying and Unloading game objects here  
		goAim = goZombi = null;
		// References are cleared so nothing outlives the level.
		animatedSpriteCannon = animatedSpriteCannonStand = null;
		sprHead =null;
		txtMZombiCount = txtZPZombieCount = null;
		// Clears the zombie type list if it exists.
		if(scr_MC_Play.zombieTypes != null)
		{
			scr_MC_Play.zombieTypes.Clear();
		}
		a_CannonFire = a_GZIntiate = a_GZFire = a_MagnetTap = a_BtnTap = a_RotatingCannon = a_TTRObj =  null;
		// Aiming is turned back on, since checkForZeroVelo or a power may have left it off.
		allowCannonMove = 1;
		// Obstacle count reset for the next level.
		scr_MC_Play.TOTALOBSTACLES = 0;
		powerCut = 0;
		GC.Collect();
	}

	/// <summary>
	/// Sets up the power buttons under main/gameplay_top/BtnPowers. Each button is brought forward
	/// to z = -1 except TRJ on level 8, magnet on 14, ghost on 32 and TTR on 40. Each button is
	/// drawn from its counter. Skip is blocked on the last level and on specialModeLevel+20.
	/// Finally the pack button is set up.
	/// </summary>
	void power_val () { //main btn power setting
		// The scene must contain this button hierarchy; FindChild on a missing name returns null,
		// and reading gameObject from it would fail.
		GameObject btnPower = GameObject.Find("main").transform.FindChild("gameplay_top").transform.FindChild("BtnPowers").gameObject;
		GameObject btnPowTRJ = btnPower.transform.FindChild("btnPowTRJ").gameObject;
		GameObject btnPowMgt = btnPower.transform.FindChild("btnPowMgt").gameObject;
		GameObject btnPowSkip = btnPower.transform.FindChild("btnPowSKIP").gameObject;
		GameObject btnPowGZ = btnPower.transform.FindChild("btnPowGZ").gameObject;
		GameObject btnPowTTR = btnPower.transform.FindChild("btnPowTTR").gameObject;
		
		// Buttons not brought forward keep their prefab depth on their special level.
		if(levelNo !=8  ) {
			btnPowTRJ.transform.localPosition = new Vector3(btnPowTRJ.transform.localPosition.x,btnPowTRJ.transform.localPosition.y,-1);
		}
		if(levelNo !=14) {
			btnPowMgt.transform.localPosition = new Vector3(btnPowMgt.transform.localPosition.x,btnPowMgt.transform.localPosition.y,-1);
		}
		btnPowSkip.transform.localPosition = new Vector3(btnPowSkip.transform.localPosition.x,btnPowSkip.transform.localPosition.y,-1);
		if(levelNo != 32) {
			btnPowGZ.transform.localPosition = new Vector3(btnPowGZ.transform.localPosition.x,btnPowGZ.transform.localPosition.y,-1);
		}
		if(levelNo != 40) {
			btnPowTTR.transform.localPosition = new Vector3(btnPowTTR.transform.localPosition.x,btnPowTTR.transform.localPosition.y,-1);
		}	
		
		// Each button is drawn from its counter and price.
		init_powers(magnet_power,btnPowMgt,magnet_gems);
		init_powers(ttr_power,btnPowTTR,ttr_gems);
		init_powers(trj_power,btnPowTRJ,trj_gems);
		init_powers(ghost_power,btnPowGZ,ghost_gems);
		
	    // Skip is offered except on the last level and on specialModeLevel+20.
	    if(levelNo != s_mainCamera.lastLevel && levelNo != SocialHandler.specialModeLevel+20) {
			init_powers(skip_power,btnPowSkip,skip_gems);
		}
		else {
			// 5 matches none of the 0, -1 or 1 tests in the touch handlers, so taps on a blocked
			// skip do nothing. The button is drawn at half alpha with no label or count.
			skip_power = 5;
			tk2dSprite skip = btnPowSkip.GetComponent<tk2dSprite>();
			skip.color = new Color(1,1,1,0.5f);
			skip.transform.FindChild("label").gameObject.SetActive(false);
			skip.transform.FindChild("qty_text").gameObject.SetActive(false);
			skip = null;
		}
		btnPowSkip = null;
		btnPowTRJ = null;
		btnPowGZ = null;
		btnPowTTR = null;
		btnPowMgt = null;
		btnPower = null;
		
		// txtZPZombieCount is found here, so anything using it must run after Start.
		txtZPZombieCount =  GameObject.Find ("txtZPZombies").GetComponent<tk2dTextMesh>();
		
		// "ZPReload" read without a default gives 0 when missing. Then the pack shows as locked
		// with empty text. Otherwise it shows the "ZombiePack" count (default 10) and the disabled
		// sprite until pressed.
		if(PlayerPrefs.GetInt("ZPReload") == 0 )
		{	txtZPZombieCount.text = string.Empty;
			tk2dSprite txtParent =  txtZPZombieCount.transform.parent.GetComponent<tk2dSprite>();
			txtParent.spriteId = txtParent.GetSpriteIdByName("zombie-pack-locked");
			txtParent = null;
		}
		else{
			// Shows the stored pack count, 10 if the key is missing.
			txtZPZombieCount.text = PlayerPrefs.GetInt("ZombiePack",10).ToString();
			tk2dSprite txtParent =  txtZPZombieCount.transform.parent.GetComponent<tk2dSprite>();
			txtParent.spriteId = txtParent.GetSpriteIdByName("zombie-pack-button-disable");
			txtParent = null;
		}
		// The pack button is brought forward to z = -1 as well.
		txtZPZombieCount.transform.parent.localPosition = new Vector3 (txtZPZombieCount.transform.parent.localPosition.x,txtZPZombieCount.transform.parent.localPosition.y, -1);
		txtZPZombieCount.Commit();
	}
	
	/// <summary>
	/// Draws one power button from its counter. Above 0 it shows the count and hides the label. At
	/// 0 it shows the gem price on a "daimond-value" label. At -1 it shows "power-locked". At -2 or
	/// lower, -5 included, it shows the "sml-done-icon" label.
	/// </summary>
	void init_powers (int power_val, GameObject power, int gems) {
		// Above 0 the count replaces the price label.
		if(power_val>0) {
			power.transform.FindChild("label").transform.gameObject.SetActiveRecursively(false);
			
			power.transform.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f,1f);
			tk2dSprite sprPower = power.transform.GetComponent<tk2dSprite>();
			// The sprite is looked up by the button's own object name, e.g. "btnPowMgt".
			sprPower.spriteId = sprPower.GetSpriteIdByName(power.name);
			sprPower = null;
			tk2dTextMesh t_qty = power.transform.FindChild("qty_text").GetComponent<tk2dTextMesh>();
			t_qty.gameObject.SetActive(true);
			t_qty.text = power_val.ToString();
			t_qty.Commit();
			t_qty = null;
		}
		else if(power_val == 0) {
			// At 0 the price label replaces the count.
			tk2dSprite sprPower = power.transform.GetComponent<tk2dSprite>();
			sprPower.color = new Color(1f,1f,1f,1f);
			sprPower.spriteId = sprPower.GetSpriteIdByName(power.name);
			sprPower = null;
			power.transform.FindChild("qty_text").transform.gameObject.SetActive(false);
			GameObject powerLabel = power.transform.FindChild("label").gameObject;
			// At 0 the label shows the gem price from the gems argument.
			powerLabel.GetComponent<tk2dSprite>().spriteId = powerLabel.GetComponent<tk2dSprite>().GetSpriteIdByName("daimond-value");
			powerLabel.SetActiveRecursively(true);
			tk2dTextMesh t_qty = powerLabel.transform.FindChild("qty_text").GetComponent<tk2dTextMesh>();
			t_qty.text = gems.ToString();
			t_qty.Commit();
			t_qty = null;
			powerLabel = null;
		}
		else if(power_val == -1) {
			// At -1 the button shows the locked sprite and hides the label and count.
			tk2dSprite sprPower = power.transform.GetComponent<tk2dSprite>();
			sprPower.color = new Color(1f,1f,1f,1f);
			sprPower.spriteId = sprPower.GetSpriteIdByName("power-locked");
			sprPower = null;
			power.transform.FindChild("label").transform.gameObject.SetActiveRecursively(false);
			power.transform.FindChild("qty_text").transform.gameObject.SetActiveRecursively(false);
		}
		else if(power_val <= -2) {
			// At -2 or lower, the state after use or a purchase request, the button shows the done
			// icon.
			tk2dSprite sprPower= power.transform.GetComponent<tk2dSprite>();
			sprPower.color = new Color(1f,1f,1f,1f);
			sprPower.spriteId = sprPower.GetSpriteIdByName(power.name);
			sprPower = null;
			GameObject powerLabel = power.transform.FindChild("label").gameObject;
			// The done icon replaces the price on the label.
			powerLabel.GetComponent<tk2dSprite>().spriteId = powerLabel.GetComponent<tk2dSprite>().GetSpriteIdByName("sml-done-icon");
			powerLabel.SetActive(true);
			powerLabel.transform.FindChild("qty_text").gameObject.SetActive(false);
			power.transform.FindChild("qty_text").gameObject.SetActive(false);
			powerLabel = null;
		}
	}
	
	/// <summary>
	/// Copies gem prices from s_levelPower.mlist_power by power_id: 1 trajectory, 2 magnet, 4
	/// ghost, 5 tap-to-remove, 6 sticky, 7 skip. Id 3 is ignored. A missing id leaves the price at
	/// 0, and a later entry with the same id overrides an earlier one.
	/// </summary>
	void getPowerGemsValue() {
		// With no list loaded, every price stays 0.
		if(s_levelPower.mlist_power!=null) {
			// Every entry is checked.
			for(int i=0;i<=s_levelPower.mlist_power.Count-1;i++) {
				if(s_levelPower.mlist_power[i].power_id==1) {
					trj_gems=s_levelPower.mlist_power[i].gamePrice;
				}
				if(s_levelPower.mlist_power[i].power_id==2) {
					magnet_gems=s_levelPower.mlist_power[i].gamePrice;
				}
				// Entries with id 3 change nothing.
				if(s_levelPower.mlist_power[i].power_id==3) { }
				if(s_levelPower.mlist_power[i].power_id==4) {
					ghost_gems=s_levelPower.mlist_power[i].gamePrice;
				}
				if(s_levelPower.mlist_power[i].power_id==5) {
					ttr_gems=s_levelPower.mlist_power[i].gamePrice;
				}
				if(s_levelPower.mlist_power[i].power_id==6) {
					sticky_gems=s_levelPower.mlist_power[i].gamePrice;
				} 
				if(s_levelPower.mlist_power[i].power_id==7) {
					skip_gems=s_levelPower.mlist_power[i].gamePrice;
				}
			}
		}
	}
	
	//power stuff from here
	public static int magnet_power, sticky_power, trj_power, ghost_power, skip_power, ttr_power, powerCut;
	/// <summary>
	/// Gem prices filled by getPowerGemsValue and shown on buyable buttons.
	/// </summary>
	int magnet_gems, sticky_gems, trj_gems, ghost_gems, skip_gems, ttr_gems;
	
	// Power Button Touch Method
	public static float levelStartTime;
	/// <summary>
	/// flurry_Ghost and flurry_TTR are set from 0 to -2 the first time the ghost or tap-to-remove
	/// power is armed.
	/// </summary>
	public static int flurry_Ghost, flurry_TTR;
	/// <summary>
	/// ray and hit are shared between Update, callActionUpCode and the touch handlers.
	/// </summary>
	Ray ray;
	RaycastHit hit;
	/// <summary>
	/// Acts on the button named by hit. Each power follows the same steps. At 0 with enough gems it
	/// pays and raises the count. At 0 without enough gems it sends gpBuyPower and sets -5. At -1
	/// it shows the locked alert and blocks input. Then, in the same call, a positive count
	/// activates the power. The pause check runs after the button chain and on its own.
	/// </summary>
	void powerTouchHandler () {
		// Trajectory button.
		if(hit.transform.name == "btnPowTRJ" ) {
			// For example, 50 gems and a price of 20 leave 30 gems and trj_power at 1, and the
			// activation block below runs in the same tap.
			if(trj_power==0 && s_mainCamera.Gems >= trj_gems) {
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				s_mainCamera.Gems -=trj_gems;
				trj_power++;
				// spendGems is sent to the main camera with the price.
				Camera.main.SendMessage("spendGems",trj_gems);
				SocialHandler.FLURRYHALPER("Power Boosts","02_Boost_Selected_Play_Screen","Trajectory");
			}
			else if(trj_power==0) {
				// Not enough gems: buying is handed to gpBuyPower, and -5 blocks further taps
				// until something else changes the state.
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				Debug.LogError("inside GP Buy power");
				// The tapped button object is passed with gpBuyPower.
				Camera.main.SendMessage("gpBuyPower",hit.transform.gameObject);
				// -5 matches no branch, so taps do nothing after the purchase request.
				trj_power =-5;
			}
			else if(trj_power==-1) {
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				// The locked alert blocks input while it is open.
				allowTouch =0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			// Activates the owned trajectory: spawns the line, marks it used and counts it for
			// goals.
			if(trj_power >0) {
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				// TrajectoryStuff decrements trj_power, but the next line sets it to -2 anyway.
				TrajectoryStuff();
				// -2 marks the trajectory as used for this level; further taps match no branch.
				trj_power = -2;
				init_powers (trj_power,hit.transform.gameObject, trj_gems);
				powerGoalCheck("GP_TRJ_5");
				// Same unlock-key pattern as the other powers, with "power_3_unlocked".
				if(PlayerPrefs.GetInt("power_3_unlocked",0)==3) {
					PlayerPrefs.SetInt("power_3_unlocked",4);
				}
				else {
					if(int.Parse(LevelEditor.EditLevel_ID)!=8){
					SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "01_Trajectory_Boost", "Level-"+LevelEditor.EditLevel_ID);
					}
					SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID) /20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);	
				}
			}
		}
		else if(hit.transform.name == "btnPowSticky" ) {
			// Sticky button: it gives feedback on every tap and has no separate sound in the
			// activation branch.
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
			
			audio.PlayOneShot(a_BtnTap);
			// Same buy steps as the trajectory button, for sticky.
			if(sticky_power==0 && s_mainCamera.Gems >= sticky_gems) {
				s_mainCamera.Gems -=sticky_gems;
				sticky_power +=1;
				Camera.main.SendMessage("spendGems",sticky_gems);
			}
			else if(sticky_power==0) {
				Camera.main.SendMessage("gpBuyPower",hit.transform.gameObject);
				// -5 after the buy request blocks further taps.
				sticky_power = -5;
			}
			else if(sticky_power==-1) {
				allowTouch = 0;
				allowCannonMove= 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			// Activation starts the freeze coroutine and marks the power used.
			if(sticky_power >0) {
				StartCoroutine(stickTargetObjects());
				sticky_power = -2;
				init_powers (sticky_power,hit.transform.gameObject,sticky_gems);
			} 
		}
		else if(hit.transform.name == "btnPowMgt") {
			// Magnet button, with the same steps as trajectory.
			if(magnet_power==0 && s_mainCamera.Gems >= magnet_gems) {
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				s_mainCamera.Gems -=magnet_gems;
				magnet_power++;
				Camera.main.SendMessage("spendGems",magnet_gems);
				SocialHandler.FLURRYHALPER("Power Boosts","04_Boost_Selected_Play_Screen","Magnet");
			}
			else if(magnet_power==0) {
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				Camera.main.SendMessage("gpBuyPower",hit.transform.gameObject);
				magnet_power = -5;
			}
			else if(magnet_power==-1) {
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				allowTouch =0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			// Activation applies the magnet colliders and marks the power used.
			if(magnet_power >0) {
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				audio.PlayOneShot(a_BtnTap);
				StartCoroutine(addMegnetCollider() );
				// -2 marks the magnet as used.
				magnet_power=-2;
				init_powers(magnet_power,hit.transform.gameObject,magnet_gems);
			}
		}
		else if(hit.transform.name== "btnPowGZ" && powGZ == 0) {
			// The ghost button reacts only while no ghost is armed.
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
			audio.PlayOneShot(a_BtnTap);
			// Same buy steps as the other powers, for the ghost.
			if(ghost_power==0 && s_mainCamera.Gems >= ghost_gems) {
				s_mainCamera.Gems -=ghost_gems;
				ghost_power++;
				Camera.main.SendMessage("spendGems",ghost_gems);
				SocialHandler.FLURRYHALPER("Power Boosts","08_Boost_Selected_Play_Screen","Ghost");
			}
			else if(ghost_power==0) {
				Camera.main.SendMessage("gpBuyPower",hit.transform.gameObject);
				ghost_power = -5;
			}
			else if(ghost_power <0) {
				// Any negative state, not just -1, opens the locked alert for the ghost.
				allowTouch =0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			// Arming leaves ghost_power unchanged; ghostZombieAnim spends the charge when the
			// ghost fires. The armed state is marked by powGZ = 1.
			if(ghost_power >0) {
				// The intro sound plays once, then loops as the AudioSource's clip until
				// ghostZombieAnim stops it.
				audio.PlayOneShot(a_GZIntiate);
				audio.clip = a_GZIntiate;
				audio.loop=true;
				audio.Play();
				
				// The guide line is a child of the barrel at local (12.3,0,2), with the barrel's
				// angle, so it turns with aiming.
				GameObject goTrjLine = (GameObject) Instantiate ( Resources.Load("Powers/a_GhostLine"));
				goTrjLine.name = "a_GhostLine";
				goTrjLine.transform.parent = transform;
				goTrjLine.transform.eulerAngles = transform.eulerAngles;
				// Local offset of the guide line on the barrel.
				goTrjLine.transform.localPosition = new Vector3 (12.3f,0,2);
				
				// The aim marker hides while the ghost is armed and returns after it fires.
				goAim.renderer.enabled = false;
				goTrjLine = null;
				// The half-head sprite marks the armed ghost in the barrel.
				sprHead.spriteId = sprHead.GetSpriteIdByName("ghost-zombie-half-head"); 
				if(trj_power<=-2) {
					transform.FindChild("p_trjLine").gameObject.SetActive(false);
				}
				// With powGZ set, the next release goes to ghostZombieAnim.
				powGZ = 1;
				init_powers(ghost_power,hit.transform.gameObject,ghost_gems);
				// The loaded normal zombie is destroyed; setZombiToCannon will spawn the ghost at
				// fire time.
				if(goZombi!=null) {
					Destroy(goZombi);goZombi = null;
				}
				if(PlayerPrefs.GetInt("power_4_unlocked",0)==3) {
					PlayerPrefs.SetInt("power_4_unlocked",4);
				}
				else {
					SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "05_Ghost_Boost", "Level-"+LevelEditor.EditLevel_ID);
					SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
				}
				// Marks that the ghost was armed at least once.
				if(flurry_Ghost == 0) {
					flurry_Ghost = -2;
				}
				powerGoalCheck("GP_Ghost_10");
				// powerCut is set to 1, and OnDestroy clears it.
				powerCut = 1;
			}
		} 
		else if(hit.transform.name=="btnPowSKIP") {
			// Skip activates only at exactly 1, and 5 (blocked) matches nothing.
			if(skip_power == 0 && s_mainCamera.Gems>=skip_gems) {
				audio.PlayOneShot(a_BtnTap);
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				s_mainCamera.Gems -=skip_gems;
				Camera.main.SendMessage("spendGems",skip_gems);
				skip_power ++;
			}
			else if(skip_power == 0) {
				audio.PlayOneShot(a_BtnTap);
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				Camera.main.SendMessage("gpBuyPower",hit.transform.gameObject);
				skip_power = -5;
			}
			else if(skip_power == -1){
				audio.PlayOneShot(a_BtnTap);
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				allowTouch = 0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			// Activation blocks input, removes any tap-to-remove instruction and spawns the
			// level-skip prefab with its saw script swapped. It then starts levelSkipStuff and
			// marks skip used.
			if(skip_power == 1) {
				allowTouch = 0;
				allowCannonMove = 0;
				audio.PlayOneShot(a_BtnTap);
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
				// A leftover tap-to-remove instruction is removed so it does not overlap the skip.
				if(GameObject.Find ("p_TTRInst(Clone)")) {
					Destroy(GameObject.Find ("p_TTRInst(Clone)"));
				}
				// The "Powers/p_LevelSkip_Update" prefab is instantiated for the skip.
				GameObject goLevelSkip = (GameObject) Instantiate (Resources.Load("Powers/p_LevelSkip_Update"));
				// scr_BonusSaw_Update is removed from the prefab's children, and scr_LevelSkipSaw
				// is added to its "saw" child.
				Destroy(goLevelSkip.GetComponentInChildren<scr_BonusSaw_Update>());
				goLevelSkip.transform.FindChild("saw").gameObject.AddComponent<scr_LevelSkipSaw>();
				goLevelSkip = null;
				// levelSkipStuff fires until the targets are cleared.
				StartCoroutine(levelSkipStuff());
				// -2 marks skip as used.
				skip_power = -2;
				
				init_powers(skip_power,hit.transform.gameObject,skip_gems);
				// Aiming is blocked again after the button is redrawn.
				allowCannonMove = 0;
				powerGoalCheck("GP_Skip_3");
				// On level 20 the FLURRYHALPER calls are skipped.
				if(int.Parse(LevelEditor.EditLevel_ID)!=20) {
					SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "03_Skip_Boost", "Level-"+LevelEditor.EditLevel_ID);
					SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
					SocialHandler.FLURRYHALPER("Levels Skip", "Level", "Level-"+LevelEditor.EditLevel_ID);
				}
			}
		}
		else if(hit.transform.name == "btnPowTTR" && powTTR==0) {
			// Tap-to-remove reacts only while not armed, and only if some scr_KillingWeapons
			// exists; otherwise it shows the "TTRAlert" popup.
			scr_KillingWeapons[] scrWeapons = FindObjectsOfType(typeof(scr_KillingWeapons)) as scr_KillingWeapons[];
			
			// With no weapons in the scene, the TTRAlert branch below runs instead.
			if(scrWeapons.Length>0) {
				if(ttr_power==0 && s_mainCamera.Gems >= ttr_gems) {
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
					audio.PlayOneShot(a_BtnTap);
					s_mainCamera.Gems -=ttr_gems;
					ttr_power++;
					Camera.main.SendMessage("spendGems",ttr_gems);
					SocialHandler.FLURRYHALPER("Power Boosts","10_Boost_Selected_Play_Screen","Tap To Remove");
				}
				else if(ttr_power==0) {
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
					audio.PlayOneShot(a_BtnTap);
					Camera.main.SendMessage("gpBuyPower",hit.transform.gameObject);
					ttr_power =-5;
				}
				else if(ttr_power<0) {
					// Any negative state opens the locked alert.
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
					audio.PlayOneShot(a_BtnTap);
					allowTouch = 0;
					allowCannonMove = 0;
					GameObject alertPopUp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
					alertPopUp.AddComponent<s_notEnoughNote>();
					alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
					alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
				}
				
				// Arming starts WeaponsPowerBlinkAnim, which sets powTTR to 1. The charge is spent
				// in TTRPower when a weapon is tapped.
				if(ttr_power >0) {
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
					audio.PlayOneShot(a_BtnTap);
					// The weapons list found above is passed on for blinking.
					StartCoroutine(WeaponsPowerBlinkAnim(scrWeapons));
					
					// The button shows the current count, which drops when a weapon is tapped.
					init_powers(ttr_power,hit.transform.gameObject,ttr_gems);
					if(flurry_TTR == 0) {
						flurry_TTR = -2;
					}
					if(PlayerPrefs.GetInt("power_5_unlocked",0)==3) {
						PlayerPrefs.SetInt("power_5_unlocked",4);
					}
					else {
						SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "06_TapToRemove_Boost", "Level-"+LevelEditor.EditLevel_ID);
						SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
					}
					powerGoalCheck("GP_TTR_7");
					powerCut = 1;
				}
			}
			else if(scrWeapons.Length == 0) {
				// Only feedback and a popup; no state changes.
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				
				// The alert is opened through the main camera's OpenPopUps.
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>().unit = "TTRAlert";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "GamePlay";
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps",alertPopUp);
				alertPopUp = null;
			}
			
		}
		
		else if(hit.transform.name == "btnzombiePack") {
			// The zombie pack button is handled in a coroutine because two of its cases wait 0.5
			// s.
			StartCoroutine(zombiePackButtonClickStuff(hit));
		}
		
		// Pause opens only while targets remain, no pause is already active, and shots or pack
		// shots are left. It also saves the kill total.
		if(hit.transform.name == "pause" && scr_MC_Play.zombiTarget > 0 && scr_MC_Play.Pause_active == 0) {
			// No pause once all shots, normal and pack, are spent.
			if(TotalZombies > 0 || ZPUSED >0) {
				scr_MC_Play.Pause_active = 1;
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
				allowTouch = 0;
				GameObject goPause= (GameObject)Instantiate (Resources.Load ("prefab/pause"));
				if(s_SettingScreen.sound_status == 1) {
					goPause.audio.Play();
				}
				s_touch_handler.openPopupTime = 0.7f;
				Camera.main.SendMessage("OpenPopUps",goPause);
				// The kill total is saved when pausing.
				PlayerPrefs.SetInt("TotalKilledZombie",TOTALKILLEDZOMBIE);
				goPause = null;
			}
		}
	}
	
	/// <summary>
	/// Three cases. If the pack was never introduced, input is blocked and a locked alert opens
	/// after 0.5 s. If there are charges and the button is not yet active, ZPUSED takes the charges
	/// and the button turns active. With 0 charges, the game is paused, zombie velocities are
	/// saved, every rigidbody sleeps, and the shop opens after 0.5 s.
	/// </summary>
	IEnumerator zombiePackButtonClickStuff (RaycastHit hit) {
		// "ZPReload" 0 means the pack was never introduced.
		if (PlayerPrefs.GetInt("ZPReload",0) == 0) {
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
			audio.PlayOneShot(a_BtnTap);
			allowTouch = 0;
			allowCannonMove = 0;
			yield return new WaitForSeconds(0.5f);
			GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
			alertPopUp.AddComponent<s_notEnoughNote>();
			alertPopUp.GetComponent<s_notEnoughNote>().unit = "zombiePack";
			alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
		}
		else if(PlayerPrefs.GetInt("ZombiePack",10) > 0 && hit.transform.GetComponent<tk2dSprite>().GetCurrentSpriteDef().name != "zombie-pack-button-active") {
			// The check on "zombie-pack-button-active" stops a second press from loading the
			// charges again.
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
			audio.PlayOneShot(a_BtnTap);
			// From here allowForTouch draws shots from ZPUSED once TotalZombies reaches 0.
			ZPUSED = PlayerPrefs.GetInt("ZombiePack",10);
			// The active sprite marks the pack as loaded.
			hit.transform.GetComponent<tk2dSprite>().spriteId = hit.transform.GetComponent<tk2dSprite>().GetSpriteIdByName("zombie-pack-button-active");
			SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"7_Zombie_Pack_Used","Level-"+LevelEditor.EditLevel_ID);
		}
		else if(PlayerPrefs.GetInt("ZombiePack",10) == 0) {
			// With no charges left, this branch pauses and opens the shop.
			iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1));
			audio.PlayOneShot(a_BtnTap);
			allowTouch = 0;
			// Pause_active = 1 blocks the pause button while the shop is open.
			scr_MC_Play.Pause_active = 1;
			// Every GameObject with a Rigidbody is put to sleep. For zombies, the velocity is
			// first saved in SleepVelocity.
			foreach(GameObject GPO in FindObjectsOfType(typeof(GameObject)) as GameObject[])
			{
				if(GPO.GetComponent<Rigidbody>() != null)
				{
					// A zombie's velocity is saved before its body sleeps.
					if(GPO.gameObject.GetComponent<scr_Zombi>() != null) {
						GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity = GPO.gameObject.rigidbody.velocity;
					}
					// Sleeping bodies stop moving while the shop is open.
					GPO.rigidbody.Sleep();
				}
			}
			
			// Waits 0.5 s before the shop opens.
			yield return new WaitForSeconds(0.5f);
			// offerCheck is sent to the shop before it opens through OpenPopUps.
			GameObject zombie_shop = (GameObject)Instantiate(Resources.Load("prefab/zombie_shop"));
			// The pack count is written as 0 before the shop opens.
			PlayerPrefs.SetInt("ZombiePack",0);
			zombie_shop.SendMessage("offerCheck");
			Camera.main.SendMessage("OpenPopUps", zombie_shop);
			zombie_shop = null;
			ShopDetails_Weapon.last_Screen = "active_gameplay";
			SocialHandler.FLURRYHALPER("Zombie Pack","01_Clicked_Level_No","Level-"+LevelEditor.EditLevel_ID);
		}
	}
	
	/// <summary>
	/// Spawns the pooled trajectory line as a barrel child at local (0.5,-0.05,0.1), rotated 270
	/// degrees so it turns with the barrel. It decrements trj_power and hides the line while a
	/// ghost is armed.
	/// </summary>
	void TrajectoryStuff () {
		// The line comes from the pool, not from Resources.
		GameObject goTrjLine = (GameObject) PoolManager.Spawn ( "p_trjLine").gameObject;
		goTrjLine.transform.parent = transform;
		// 270 degrees lines the line up with the barrel.
		goTrjLine.transform.localEulerAngles = new Vector3(0,0,270);
		goTrjLine.transform.localPosition = new Vector3 (0.5f,-0.05f,0.1f);
		goTrjLine.name = "p_trjLine";
		// From the button, 1 becomes 0 just before the handler sets -2. From Start, -2 becomes -3,
		// which still reads as used.
		trj_power--;
		// The line stays hidden while the ghost is armed; ghostZombieAnim shows it again.
		if(powGZ == 1) {
			goTrjLine.SetActive(false);
		}
		goTrjLine = null;
	}
	
	/// <summary>
	/// Level skip. It blocks every input path and removes any trajectory or ghost line, then aims
	/// at (0,5) at z = -6.3. It fires a zombie about every 0.5 s until both the target count taken
	/// after one second and scr_MC_Play.zombiTarget are 0. Then it adds 3000 per remaining shot if
	/// more than 5 remain, otherwise 1000. For example, 8 shots give 24000 and 4 give 4000.
	/// </summary>
	IEnumerator levelSkipStuff () {
		allowTouch =0;
		allowCannonMove =0;
		allowForCalTouch = 0;
		// A used trajectory leaves a line that is removed; a UnityException during this is logged.
		if(trj_power <=-2) {
			try {
				GameObject goTrjLine = transform.FindChild("p_trjLine").gameObject;
				if(goTrjLine != null) {
					Destroy(goTrjLine);
				}
				goTrjLine = null;
			}
			catch(UnityException ue) {
				Debug.LogError("Error : "+ue.StackTrace);
			}
		}
		// An armed ghost is cancelled and its button and head sprite restored.
		if(ghost_power>0) {
			Transform goTemp = transform.FindChild("a_GhostLine");
			if(goTemp != null) {
				Destroy(goTemp.gameObject);
				StopCoroutine("ghostZombieAnim");
				init_powers(0,GameObject.Find("btnPowGZ"),ghost_gems);
				sprHead.spriteId = sprHead.GetSpriteIdByName("zombie-head-"+zombieType);
			}
			goTemp = null;
		}
		
		// atan2 of the cannon minus (0,5), minus 180, points the barrel at (0,5).
		angle  = Mathf.Atan2(transform.position.y-5, transform.position.x )*Mathf.Rad2Deg - 180;
		
		transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
		// The cannon moves to z = -6.3 before firing.
		transform.position = new Vector3(transform.position.x,transform.position.y,-6.3f);
		
		// Waits one second before firing starts.
		yield return new WaitForSeconds(1);
		
		// The count is taken after one second, so targets cleared in that second are not counted.
		int count = scr_MC_Play.zombiTarget;
		// The loop runs while either the count or the targets are above 0. It fires at least count
		// shots and goes on while targets remain.
		while(count >0 ||  scr_MC_Play.zombiTarget > 0) {
		
			// Input is blocked again on every pass, in case another routine turned it on.
			allowTouch =0;
			allowCannonMove =0;
			angle  = Mathf.Atan2(transform.position.y-5, transform.position.x )*Mathf.Rad2Deg - 180;
			transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
			transform.position = new Vector3(transform.position.x,transform.position.y,-6.3f);
			audio.PlayOneShot(a_CannonFire);
			animatedSpriteCannon.Play(0+cannonClipSetting);
			
			if(transform.tag == "Cannon3" && animatedSpriteCannonStand != null) {
				animatedSpriteCannonStand.Play(0);
			}
			
			// Type 2 is swapped for 1, and the next type is drawn after each spawn.
			if(goZombi == null) {
				// Type 2 is never fired during the skip.
				if(zombieType == 2) { zombieType =1; }
				goZombi = PoolManager.Spawn("Zombie_"+ReadFullLevel.CC+zombieType);
				goZombi.name = "Zombie";
				sprHead.spriteId = sprHead.GetSpriteIdByName("zombie-head-"+zombieType);
				nextZombieType();
			}
			sprHead.renderer.enabled = true;
			// The head shows for 0.2 s before each shot.
			yield return new WaitForSeconds(0.2f);
			sprHead.renderer.enabled = false;
			goZombi.transform.position = new Vector3 (transform.position.x+0.1f,transform.position.y,-6f);
			goZombi.transform.rotation = Quaternion.Euler(new Vector3(0,0,angle-90));
			// The zombie is released to physics before the push.
			goZombi.rigidbody.isKinematic = false;
			
			// Cannon3 re-aims before each push.
			if(transform.tag == "Cannon3") {
				angle  = Mathf.Atan2(transform.position.y-5, transform.position.x )*Mathf.Rad2Deg - 180;
				transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));	
			}
			// An impulse of 70 along local up, which the angle-90 rotation turns along the barrel.
			goZombi.rigidbody.AddRelativeForce(70 * Vector3.up,ForceMode.Impulse);
			goZombi.rigidbody.angularVelocity = new Vector3 (0,0,-35);
			StartCoroutine(goZombi.GetComponent<scr_Zombi>().destroyBall(0) );
			// 0.3 s after each shot before the next.
			yield return new WaitForSeconds(0.3f);
			// Cleared so the next pass spawns a new zombie.
			goZombi = null;
			count--;
		}
		sprHead.renderer.enabled = false;
		
		// The shot count is not reduced by the skip shots, so the bonus uses the count left before
		// the skip.
		if(TotalZombies>5) {
			scr_MC_Play.newScore += 3000*TotalZombies;
		}
		else {
			scr_MC_Play.newScore += 1000*TotalZombies;
		}
	}
	
	/// <summary>
	/// Arms tap-to-remove. It collects every tk2dSprite under each weapon's root and turns on each
	/// weapon's BoxCollider so a tap can hit it. It sets powTTR to 1 and slides the instruction
	/// prefab to y = 4.7. It starts a red pulse on each sprite, and the pulses run until TTRPower
	/// clears powTTR.
	/// </summary>
	IEnumerator WeaponsPowerBlinkAnim(scr_KillingWeapons[] scrWeapons) {
		List<tk2dSprite[]> allWeaponsSprite = new List<tk2dSprite[]>();
		
		foreach(scr_KillingWeapons killingWeapons in scrWeapons) {
			// GetComponentsInChildren on the root collects sprites across the whole weapon.
			allWeaponsSprite.Add(killingWeapons.transform.root.GetComponentsInChildren<tk2dSprite>());
			// The collider is turned on here, so the raycast in callActionUpCode can hit the
			// weapon.
			killingWeapons.GetComponent<BoxCollider>().enabled = true;
		}
		
		// powTTR = 1 routes the next non-button release to the weapon check in callActionUpCode.
		powTTR=1;
		// The instruction prefab slides to y = 4.7 in 1.7 s; TTRPower later finds it by name.
		iTween.MoveTo(((GameObject) Instantiate(Resources.Load("Powers/p_TTRInst"))),iTween.Hash("y",4.7f,"time",1.7f));
		for(int j=0;j<allWeaponsSprite.Count;j++) {
			foreach(tk2dSprite sprite in allWeaponsSprite[j]) {
				// Started by name, one pulse per sprite.
				StartCoroutine("decreaseAlpha4TTR",sprite);
			}
		}
		
		// Waits 1.3 s before clearing the list; the pulses keep running.
		yield return new WaitForSeconds(1.3f);
		allWeaponsSprite.Clear();
		allWeaponsSprite = null;
		scrWeapons = null;
	}
	
	
	/// <summary>
	/// Pulses one sprite red until powTTR is 0. Green and blue fall from 1 to about 0 in 0.2 steps
	/// every 0.1 s, then rise back, so a cycle takes about 1.2 s. Null checks keep it running after
	/// TTRPower destroys the sprite.
	/// </summary>
	IEnumerator decreaseAlpha4TTR(tk2dSprite sprite) {
		// powTTR is checked only between cycles, so a pulse finishes before it stops.
		while(powTTR != 0) {
			float ic = 1;
			// Falling half of the pulse.
			while(ic >= 0) {
				// A destroyed sprite compares equal to null, so it is skipped.
				if(sprite !=null) {
					sprite.color = new Color(1f,ic,ic,1f);
				}
				yield return new WaitForSeconds(0.1f);
				ic-=0.2f;
			}
			float dc = 0;
			while(dc <= 1) {
				if(sprite !=null) {
					sprite.color = new Color(1f,dc,dc,1f);
				}
				yield return new WaitForSeconds(0.1f);
				dc+=0.2f;
			}
			if(sprite != null) {
				sprite.color = new Color(1f,1f,1f,1f);
			}
		}
	}
	
	/// <summary>
	/// Pulses one sprite red three times, about 3.6 s in total, with the same color steps as
	/// decreaseAlpha4TTR but without null checks.
	/// </summary>
	IEnumerator decreaseAlpha(tk2dSprite sprite) {
		// Three cycles, then the sprite returns to white.
		for(int i=0;i<3;i++) {
			float ic = 1;
			while(ic >= 0) {
				sprite.color = new Color(1f,ic,ic,1f);
				yield return new WaitForSeconds(0.1f);
				ic-=0.2f;
			}
			float dc = 0;
			while(dc <= 1) {
				sprite.color = new Color(1f,dc,dc,1f);
				yield return new WaitForSeconds(0.1f);
				dc+=0.2f;
			}
			sprite.color = new Color(1f,1f,1f,1f);
		}
	}
	
	/// <summary>
	/// Counts one use of a power. In episode 1 (levels 1–20) it adds to "TotalBoost". A goal with
	/// the given name is counted up and completed at its limit. "GP_Any_Power_2" counts when this
	/// power differs from previousPower. "GP_LC_Exact_Power_2" counts and records previousPower. If
	/// that goal sits before "GP_Any_Power_2" in the list, the Any goal sees the updated name and
	/// skips the count.
	/// </summary>
	void powerGoalCheck(string goalName){
		// CeilToInt(level/20f) equals 1 for levels 1 to 20.
		if(Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f)==1) {
				int totalPower_1_Boost = PlayerPrefs.GetInt("TotalBoost",0);
				totalPower_1_Boost+=1;
				PlayerPrefs.SetInt("TotalBoost",totalPower_1_Boost);
		}

		// Each not-yet-completed goal is checked against the power used.
		foreach(goals eGoal in s_mainCamera.mlist_notCompletedGoals) {
			// The goal named for this power counts up by one.
			if(eGoal.shortName == goalName) {
				eGoal.currentValue+=1;
				if(eGoal.currentValue>=eGoal.limit) {
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(eGoal));
				}
			}
			else if(eGoal.shortName == "GP_Any_Power_2" && previousPower!=goalName) {
				// "GP_Any_Power_2" counts a power only if it differs from the last one recorded.
				eGoal.currentValue+=1;
				if(eGoal.currentValue>=eGoal.limit) {
					Camera.main.SendMessage("goal_Complete",s_mainCamera.mlist_notCompletedGoals.IndexOf(eGoal));
				}
			}
			else if(eGoal.shortName == "GP_LC_Exact_Power_2" && previousPower!=goalName) {
				// Only this branch updates previousPower.
				previousPower = goalName;
				eGoal.currentValue+=1;
			}
		}	
	}
	
	/// <summary>
	/// Name of the last power counted for "GP_LC_Exact_Power_2". It starts null, so the first power
	/// always counts as different.
	/// </summary>
	string previousPower;
	
	// Power Button Touch Method
	void powerTouchHandler_manual (string buttonName) {
		// Handles a named button the same way as powerTouchHandler. It fills hit by casting a ray
		// from the camera to the center of the button's collider, so the later uses of
		// hit.transform work. Gem purchases here send no spendGems message. The ghost line sits at
		// 7.7, and the aim marker stays visible. Skip uses "p_LevelSkip" with scr_BonusSaw
		// swapped. powerCut is not set, and pause does not save the kill total.
		GameObject goManualButton = GameObject.Find(buttonName);
		// If the button or its collider is missing, hit keeps its previous value.
		if(goManualButton != null && goManualButton.collider != null) {
			Vector3 camPos = Camera.main.transform.position;
			// collider.Raycast tests only this collider. The ray runs from the camera toward the
			// collider's bounds center with unlimited length.
			goManualButton.collider.Raycast(new Ray(camPos, goManualButton.collider.bounds.center - camPos), out hit, Mathf.Infinity);
		}
		// Trajectory by name, with the same steps as the tap handler.
		if(buttonName == "btnPowTRJ" ) {
			// The same gem check and payment as the tap handler, but with no spendGems message.
			if(trj_power==0 && s_mainCamera.Gems >= trj_gems) {
				audio.PlayOneShot(a_BtnTap);
				s_mainCamera.Gems -=trj_gems;
				trj_power++;
				SocialHandler.FLURRYHALPER("Power Boosts","02_Boost_Selected_Play_Screen","Trajectory");
			}
			else if(trj_power==0) {
				audio.PlayOneShot(a_BtnTap);
				// gpBuyPower receives the object found by the ray above.
				Camera.mainCamera.SendMessage("gpBuyPower",hit.transform.gameObject);
				trj_power =-5;
			}
			else if(trj_power==-1) {
				audio.PlayOneShot(a_BtnTap);
				allowTouch =0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			if(trj_power >0) {
				audio.PlayOneShot(a_BtnTap);
				TrajectoryStuff();
				trj_power = -2;
				// hit.transform must come from the raycast above.
				init_powers (trj_power,hit.transform.gameObject, trj_gems);
				powerGoalCheck("GP_TRJ_5");
				if(PlayerPrefs.GetInt("power_3_unlocked",0)==3) {
					PlayerPrefs.SetInt("power_3_unlocked",4);
				}
				else {
					if(int.Parse(LevelEditor.EditLevel_ID)!=8){
					SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "01_Trajectory_Boost", "Level-"+LevelEditor.EditLevel_ID);
					}
					SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID) /20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);	
				}
			}
		}
		else if(buttonName == "btnPowSticky" ) {
			audio.PlayOneShot(a_BtnTap);
			// Sticky by name.
			if(sticky_power==0 && s_mainCamera.Gems >= sticky_gems) {
				s_mainCamera.Gems -=sticky_gems;
				sticky_power +=1;
			}
			else if(sticky_power==0) {
				Camera.mainCamera.SendMessage("gpBuyPower",hit.transform.gameObject);
				sticky_power = -5;
			}
			else if(sticky_power==-1) {
				allowTouch = 0;
				allowCannonMove= 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			if(sticky_power >0) {
				StartCoroutine(stickTargetObjects());
				sticky_power = -2;
				init_powers (sticky_power,hit.transform.gameObject,sticky_gems);
			} 
		}
		else if(buttonName == "btnPowMgt") {
			// Magnet by name.
			if(magnet_power==0 && s_mainCamera.Gems >= magnet_gems) {
				audio.PlayOneShot(a_BtnTap);
				s_mainCamera.Gems -=magnet_gems;
				magnet_power++;
				SocialHandler.FLURRYHALPER("Power Boosts","04_Boost_Selected_Play_Screen","Magnet");
			}
			else if(magnet_power==0) {
				audio.PlayOneShot(a_BtnTap);
				Camera.mainCamera.SendMessage("gpBuyPower",hit.transform.gameObject);
				magnet_power =-5;
			}
			else if(magnet_power==-1) {
				audio.PlayOneShot(a_BtnTap);
				allowTouch =0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			if(magnet_power >0) {
				audio.PlayOneShot(a_BtnTap);
				StartCoroutine(addMegnetCollider() );
				magnet_power=-2;
				init_powers(magnet_power,hit.transform.gameObject,magnet_gems);
			}
		}
		else if(buttonName== "btnPowGZ" && powGZ == 0) {
			// Ghost by name, only while not armed.
			audio.PlayOneShot(a_BtnTap);
			if(ghost_power==0 && s_mainCamera.Gems >= ghost_gems) {
				s_mainCamera.Gems -=ghost_gems;
				ghost_power++;
				SocialHandler.FLURRYHALPER("Power Boosts","08_Boost_Selected_Play_Screen","Ghost");
			}
			else if(ghost_power==0) {
				Camera.mainCamera.SendMessage("gpBuyPower",hit.transform.gameObject);
				ghost_power = -5;
			}
			else if(ghost_power <0) {
				allowTouch =0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			// Arms the ghost like the tap handler, with the line at a shorter local offset.
			if(ghost_power >0) {
				audio.PlayOneShot(a_GZIntiate);
				audio.clip = a_GZIntiate;
				audio.loop=true;
				audio.Play();
				
				GameObject goTrjLine = (GameObject) Instantiate ( Resources.Load("Powers/a_GhostLine"));
				goTrjLine.name = "a_GhostLine";
				goTrjLine.transform.parent = transform;
				goTrjLine.transform.eulerAngles = transform.eulerAngles;
				// The ghost line sits at local x = 7.7 here, not 12.3.
				goTrjLine.transform.localPosition = new Vector3 (7.7f,0,2);
				goTrjLine = null;
				sprHead.spriteId = sprHead.GetSpriteIdByName("ghost-zombie-half-head"); 
				if(trj_power<=-2) {
					transform.FindChild("p_trjLine").gameObject.SetActive(false);
				}
				// The next release goes to ghostZombieAnim.
				powGZ = 1;
				init_powers(ghost_power,hit.transform.gameObject,ghost_gems);
				if(goZombi!=null) {
					Destroy(goZombi);goZombi = null;
				}
				if(PlayerPrefs.GetInt("power_4_unlocked",0)==3) {
					PlayerPrefs.SetInt("power_4_unlocked",4);
				}
				else {
					SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "05_Ghost_Boost", "Level-"+LevelEditor.EditLevel_ID);
					SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
				}
				if(flurry_Ghost == 0) {
					flurry_Ghost = -2;
				}
				powerGoalCheck("GP_Ghost_10");
			}
		} 
		else if(buttonName=="btnPowSKIP") {
			// Skip by name, with a smaller punch scale on the button.
			if(skip_power == 0 && s_mainCamera.Gems>=skip_gems) {
				audio.PlayOneShot(a_BtnTap);
				// Punch of 0.5 on x and y.
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.5f,"y",0.5f,"easeType","linear","time",1));
				s_mainCamera.Gems -=skip_gems;
				skip_power ++;
			}
			else if(skip_power == 0) {
				audio.PlayOneShot(a_BtnTap);
				iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.5f,"y",0.5f,"easeType","linear","time",1));
				Camera.mainCamera.SendMessage("gpBuyPower",hit.transform.gameObject);
				skip_power = -5;
			}
			else if(skip_power == -1){
				audio.PlayOneShot(a_BtnTap);
				allowTouch = 0;
				allowCannonMove = 0;
				GameObject alertPopUp = (GameObject) Instantiate ( Resources.Load ("prefab/alertPopup"));
				alertPopUp.AddComponent<s_notEnoughNote>();
				alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
				alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
			}
			
			// Activation goes straight to the prefab; no tap-to-remove instruction is removed
			// here.
			if(skip_power == 1) {
				audio.PlayOneShot(a_BtnTap);
				// The "Powers/p_LevelSkip" prefab is instantiated for the skip.
				GameObject goLevelSkip = (GameObject) Instantiate (Resources.Load("Powers/p_LevelSkip"));
				// scr_BonusSaw is removed from the prefab's children, and scr_LevelSkipSaw is
				// added to its "saw" child.
				Destroy(goLevelSkip.GetComponentInChildren<scr_BonusSaw>());
				goLevelSkip.transform.FindChild("saw").gameObject.AddComponent<scr_LevelSkipSaw>();
				goLevelSkip = null;
				StartCoroutine(levelSkipStuff());
				skip_power = -2;
				init_powers(skip_power,hit.transform.gameObject,skip_gems);
				allowCannonMove = 0;
				powerGoalCheck("GP_Skip_3");
				// Level 20 skips the FLURRYHALPER calls, as in the tap handler.
				if(int.Parse(LevelEditor.EditLevel_ID)!=20) {
					SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "03_Skip_Boost", "Level-"+LevelEditor.EditLevel_ID);
					SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
					SocialHandler.FLURRYHALPER("Levels Skip", "Level", "Level-"+LevelEditor.EditLevel_ID);
				}
			}
		}
		else if(buttonName == "btnPowTTR" && powTTR==0) {
			// Tap-to-remove by name; with no weapons in the scene nothing happens here.
			scr_KillingWeapons[] scrWeapons = FindObjectsOfType(typeof(scr_KillingWeapons)) as scr_KillingWeapons[];
			// Runs only when at least one weapon exists.
			if(scrWeapons.Length>0) {
				if(ttr_power==0 && s_mainCamera.Gems >= ttr_gems) {
					audio.PlayOneShot(a_BtnTap);
					s_mainCamera.Gems -=ttr_gems;
					ttr_power++;	
					SocialHandler.FLURRYHALPER("Power Boosts","10_Boost_Selected_Play_Screen","Tap To Remove");
				}
				else if(ttr_power==0) {
					audio.PlayOneShot(a_BtnTap);
					Camera.mainCamera.SendMessage("gpBuyPower",hit.transform.gameObject);
					ttr_power =-5;
				}
				else if(ttr_power<0) {
					iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x",0.5f,"y",0.5f,"easeType","linear","time",1));
					audio.PlayOneShot(a_BtnTap);
					allowTouch = 0;
					allowCannonMove = 0;
					GameObject alertPopUp = (GameObject) Instantiate (Resources.Load("prefab/alertPopup"));
					alertPopUp.AddComponent<s_notEnoughNote>();
					alertPopUp.GetComponent<s_notEnoughNote>().unit = "lockedPower";
					alertPopUp.GetComponent<s_notEnoughNote>().location = "lockedPower";
				}
				
				if(ttr_power >0) {
					audio.PlayOneShot(a_BtnTap);
					// Arms through the same blink routine as the tap handler.
					StartCoroutine(WeaponsPowerBlinkAnim(scrWeapons));	
					init_powers(ttr_power,hit.transform.gameObject,ttr_gems);
					if(flurry_TTR == 0) {
						flurry_TTR = -2;
					}
					if(PlayerPrefs.GetInt("power_5_unlocked",0)==3) {
						PlayerPrefs.SetInt("power_5_unlocked",4);
					}
					else {
						SocialHandler.FLURRYHALPER("Max Power Boosts Used By Level", "06_TapToRemove_Boost", "Level-"+LevelEditor.EditLevel_ID);
						SocialHandler.FLURRYHALPER("Levels - Episode "+Mathf.CeilToInt(int.Parse(LevelEditor.EditLevel_ID)/20f),"6_Power_Boost_Selected","Level-"+LevelEditor.EditLevel_ID);
					}
					powerGoalCheck("GP_TTR_7");
				}
			}
		}
		else if(buttonName == "btnzombiePack") {
			StartCoroutine(zombiePackButtonClickStuff(hit));
		}
		// code to handle the PAUSE button
		if(buttonName == "pause" && scr_MC_Play.zombiTarget > 0 && scr_MC_Play.Pause_active == 0) {
			// Pause requires shots or pack shots left.
			if(TotalZombies > 0 || ZPUSED >0) {
				scr_MC_Play.Pause_active = 1;
				allowTouch = 0;
				// The pause popup opens through the main camera's OpenPopUps.
				GameObject goPause= (GameObject)Instantiate (Resources.Load ("prefab/pause"));
				if(s_SettingScreen.sound_status == 1) {
					goPause.audio.Play();
				}
				s_touch_handler.openPopupTime = 0.7f;
				Camera.mainCamera.SendMessage("OpenPopUps",goPause);
				goPause = null;
			}
		}
	}
}
