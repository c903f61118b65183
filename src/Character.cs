using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;
using Sirenix.OdinInspector;
/// <summary>
/// This script defines a base class for a common character.
/// This class manage all the possible behaviour that an character on the game can do, from patrolling to attack etc...
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Hotspot))]
[SelectionBase]
public class Character : MonoBehaviour {
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public bool canAttack = true;
	#region Variables

	[Title("Variables")]
	public static List<Character> allCharacters; //All the characters currently in the level
	public static Dictionary<int, GridElement> occupiedPositions; //Grid positions occupied by each character

	[Required, PropertyOrder(1), OnValueChanged("SetPersonMesh")] public Person person;
	[Required, PropertyOrder(2)] public Brain brain;
	[PropertyOrder(3)] public Faction faction; //Character faction
	[PropertyOrder(4), LabelText("Custom Vision Range?"), OnValueChanged("SetVisionRange")] public bool hasCustomVisionRange;
	[PropertyOrder(4), ShowIf("hasCustomVisionRange"), OnValueChanged("SetVisionRange")] public float customVisionRange;
	[UnityEngine.Space, PropertyOrder(5)]
	public List<Target> targets; //Targets inside Enemy's vision cone
	public Dialogue dialogue; //Start dialogue of the character
	[InfoBox("if 'faceTargetWhenHit' is true, it needs RotateToAttackerWhenHit script")]
	public bool faceTargetWhenHit; //if it's true the character rotates to face the attacker when hit occours
	[PropertyOrder(8), UnityEngine.Space]public Inventory inventory;
	public Coroutine offLinkAnimations; //Running OffMeshLink animation coroutine
	public bool hasMovementBlocked; //If true the character ignores move requests

	[UnityEngine.Space, NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Cover cover; //Cover where the characte is covering
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Status status; //Current Status of the character.
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Hotspot hisHotspot;
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Hotspot storedHotspot; //Stored Hotspot. It will activate as soon as the character can.
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public bool wasAttacked; //Check if the character was attacked or not
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public float timeForFlee; //Time elapsed for fleeing
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public float timeForBackstab; //Time elapsed for backstab
 	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public float timeForExplorationAttack; //Time elapsed for exploration attack
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public float timeForKnockedout; // Time in KO
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public bool isRecoiling; // If this character is currently recoiling
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Knife equippedKnife;
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Firearm equippedFirearm;
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public bool canMove; //If the character can move or not
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Character blockingCharacter; //The character that blocks the monster when he try to attack
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Target currentTarget; //Current Target
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public SphereCollider sphereCollider; //Sensorial collider
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public float characterInputZOffset;
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public int attackCount;
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public float startAttackPauseTime;
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public Character attackedCharacter;
	[NonSerialized, ShowInInspector, ReadOnly,  HideInEditorMode]
	public float thinkTimer = 0.0f;

	private Vector3 lastSteeringAgent; //Last point where the NavMeshAgent was going
	private Vector3 lastDestination; //Last point of destination
	private Vector3 lastPosition; //Last position of the character
	private OffMeshLinkData lastOffMeshLinkData; //Last OffMeshLinkData
	private Coroutine coverCoroutine;
	private float triggerStayFramesInterval = 15; //For how many frames the player gonna be targeted
	#endregion
	#region Animator Hashes
	[HideInInspector]
	public static int isExplorationHash = Animator.StringToHash("isExploration");
	[HideInInspector]
	public static int isMercyHash = Animator.StringToHash("isMercy");
	[HideInInspector]
	public static int isKnockoutHash = Animator.StringToHash("isKnockout");
	[HideInInspector]
	public static int isStunHash = Animator.StringToHash("isStun");
	[HideInInspector]
	public static int attackHash = Animator.StringToHash("Attack");
	[HideInInspector]
	public static int attackKnockoutHash = Animator.StringToHash("AttackKnockout");
	[HideInInspector]
	public static int dodgeHash = Animator.StringToHash("Dodge");
	[HideInInspector]
	public static int isDeadFrontHash = Animator.StringToHash("isDeadFront");
	[HideInInspector]
	public static int hitHash = Animator.StringToHash("Hit");
	[HideInInspector]
	public static int hitValueHash = Animator.StringToHash("HitValue");
	[HideInInspector]
	public static int attackValueHash = Animator.StringToHash("AttackValue");
	[HideInInspector]
	public static int dieHash = Animator.StringToHash("Die");
	[HideInInspector]
	public static int isCoverHash = Animator.StringToHash("isCover");
	[HideInInspector]
	public static int equipFistsHash = Animator.StringToHash("EquipFists");
	[HideInInspector]
	public static int equipKnifeHash = Animator.StringToHash("EquipKnife");
	[HideInInspector]
	public static int equipPistolHash = Animator.StringToHash("EquipPistol");
	[HideInInspector]
	public static int equipHash = Animator.StringToHash("Equip");

	//OffMeshLink Animations
	[HideInInspector]
	public static int jumpObstacleHash = Animator.StringToHash("JumpObstacle");
	[HideInInspector]
	public static int obstacleClimbDownHash = Animator.StringToHash("ObstacleClimbDown");
	[HideInInspector]
	public static int climbObstacleHash = Animator.StringToHash("ClimbObstacle");
	[HideInInspector]
	public static int jumpDownToObstacleHash = Animator.StringToHash("JumpDownToObstacle");
	[HideInInspector]
	public static int jumpToClimbHash = Animator.StringToHash("JumpToClimb");
	[HideInInspector]
	public static int attackAirHash = Animator.StringToHash("AttackAir");
	[HideInInspector]
	public static int jumpDownToFloorHash = Animator.StringToHash("JumpDownToFloor");
	[HideInInspector]
	public static int stairsClimbDownHash = Animator.StringToHash("StairsClimbDOWN");
	#endregion
	#region Actions
	/// <summary>
	/// This event is called when the character stops the path
	/// </summary>
	public event Action FinishedPath;

	/// <summary>
	/// This event is called when the attack goes wrong
	/// </summary>
	private event Action MissEvent;

	/// <summary>
	/// This event is called when the character mode change
	/// </summary>
	public event Action ModeChanged;

	/// <summary>
	/// This event is called when the character direction change
	/// </summary>
	public event Action<Direction> DirectionChanged;

	/// <summary>
	/// This event is called when the character equip a weapon
	/// </summary>
	public event Action<Item, Item> WeaponEquipped;

	/// <summary>
	/// This event is called when the character starts to loot
	/// </summary>
	public event Action<Character> Looting;

	/// <summary>
	/// This event is called when the character stops to loot
	/// </summary>
	public event Action StopLooting;

	/// <summary>
	/// This event is called when the character dies
	/// </summary>
	public event Action Died;

	/// <summary>
	/// This event is called when the character is hidden
	/// </summary>
	public event Action Hidden;

	/// <summary>
	/// This event is called when the character is moving
	/// </summary>
	public event Action StartedMoving;

	/// <summary>
	/// This event is called when the character health changes
	/// </summary>
	public event Action<float> HealthChanged;

	/// <summary>
	/// This event is called when the character receive an hit.
	/// This event usually contains what the character has to do when the hit occours
	/// </summary>
	private event Action HitEvent;

	/// <summary>
	/// This event is called when some animation event are called
	/// </summary>
	public event Action AnimationEvent;

	/// <summary>
	/// This event is called when a new character spawn on the level
	/// </summary>
	public static event Action<Character> CharacterAdded;
	#endregion
	#region Variables with SET and GET
	[NonSerialized, ShowInInspector, ReadOnly, HideInEditorMode]
	private bool isAskingForMercy;
	[NonSerialized, ShowInInspector, ReadOnly, HideInEditorMode]
	public bool isKnockedout;
	[NonSerialized, ShowInInspector, ReadOnly, HideInEditorMode]
	public bool isStunned;
	/// <summary>
	/// Current character health
	/// </summary>
	[SerializeField, ShowInInspector, DisableInPlayMode, PropertyOrder(4)]
	public int currentHealth;
	[UnityEngine.HideInInspector, ReadOnly]
	public NavMeshAgent agent;
	[UnityEngine.HideInInspector, ReadOnly]
	public Animator animator;
	[NonSerialized]
	public Vector3 transformVelocity;
	private Rigidbody rigidbody;
	/// <summary>
	/// Character's collider
	/// </summary>
	private Collider capsuleCollider;
	/// <summary>
	/// Patrol FSM of the character, if any
	/// </summary>
	private PlayMakerFSM patrolFSM;
	/// <summary>
	/// // Character's current direction
	/// </summary>
	[SerializeField, ShowInInspector, DisableInPlayMode, PropertyOrder(4)]
	private Direction currentDirection;
	/// <summary>
	/// Character's current mode
	/// </summary>
	[NonSerialized, ShowInInspector, ReadOnly, HideInEditorMode]
	private Mode currentMode;
	/// <summary>
	/// Character's equipped weapon
	/// </summary>
	[NonSerialized, ShowInInspector, ReadOnly, HideInEditorMode]
	private Weapon heldWeapon;

	[Title("Debug hit variables"), UnityEngine.SerializeField, HideInEditorMode, PropertyOrder(8)] private float lastHitChance;
	[UnityEngine.SerializeField, HideInEditorMode, PropertyOrder(9)] private float lastRoll;
	[UnityEngine.SerializeField, HideInEditorMode, PropertyOrder(10)] private Target lastTarget;
	[UnityEngine.SerializeField, HideInEditorMode, PropertyOrder(11)] private int lastDamage;
	[UnityEngine.SerializeField, HideInEditorMode, PropertyOrder(12)] private string lastResult;
	#region GetSet

	/// <summary>
	/// Get/Set the Character ScriptableObject . Once a ScriptableObject is setted it will change the mesh available on the object base
	/// </summary>
	public Person Person{
		get { return person; }
		set{
			person = value;
			SetPersonMesh();
		}
	}

	/// <summary>
	/// Get/Set Character's health
	/// </summary>
	public int CurrentHealth{
		get { return currentHealth; }
		set {
			currentHealth = value;
			//If changing value is different from null and also different from 0
			//send an event to the HealthChanged subscriber with the new health value
			if (HealthChanged != null){HealthChanged((float)value / person.maxHealth);}
		}
	}

	/// <summary>
	/// Get/Set Character's direction
	/// </summary>
	public Direction CurrentDirection{
		get { return currentDirection; }
		set {
			if (!agent.isOnOffMeshLink && currentDirection != value){
				currentDirection = value;
				if (DirectionChanged != null){ DirectionChanged(currentDirection); }
			}
		}
	}

	/// <summary>
	/// Get/Set Character's mode
	/// </summary>
	public Mode CurrentMode{
		get { return currentMode; }
		set {
			if (IsCivilian()) return;
			animator.SetBool(Character.isExplorationHash, value != Mode.Action);
			if (currentMode != value){
				currentMode = value;
				//check if there is another character inside the stored hotspot. If not remove stored hotspot
				if (storedHotspot != null && Hotspot.storedHotspots.ContainsKey(storedHotspot) && Hotspot.storedHotspots[storedHotspot] == this){ Hotspot.storedHotspots.Remove(storedHotspot); }
				HitEvent = null;
				storedHotspot = null;
				Target.ResetAimingTime(targets);
				if (value == Mode.Action){
					if(patrolFSM != null){ patrolFSM.enabled = false;}
					Halt();
				}
				if (ModeChanged != null){ModeChanged();}
			}
		}
	}

	/// <summary>
	/// Get/Set the weapon held in the character's hands
	/// </summary>
	public Weapon HeldWeapon{
		get { return heldWeapon; }
		set {
			//If phisical weapon is setted. Otherwise if WeaponEquippedList !=null it will be triggered WeaponEquipped event
			if(heldWeapon != value){
				Item prevWeapon = heldWeapon;
				heldWeapon = value;
				Target.ResetAimingTime(targets);
				if (WeaponEquipped != null){ WeaponEquipped(prevWeapon, value); }
			}
		}
	}

	/// <summary>
	/// Get/Set IsAskingForMercy
	/// </summary>
	public bool IsAskingForMercy{
		get { return isAskingForMercy; }
		set {
			animator.SetBool(Character.isMercyHash, value);
			isAskingForMercy = value;
		}
	}

	/// <summary>
	/// Get/Set IsKnockedout
	/// </summary>
	public bool IsKnockedout{
		get { return isKnockedout; }
		set {
			animator.SetBool(Character.isKnockoutHash, value);
			isKnockedout = value;
		}
	}

	/// <summary>
	/// Get/Set IsStunned
	/// </summary>
	public bool IsStunned{
		get { return isStunned; }
		set {
			animator.SetBool(Character.isStunHash, value);
			isStunned = value;
		}
	}
	#endregion
	#endregion
	#region Methods

	public static Character GetPlayer() {
		return allCharacters?.Find(x => x.brain is Player);
	}

	/// <summary>
	/// Called when the current character player instance begin to exist. Add this character to 'allCharacters' list
	/// </summary>
	void Awake(){
		AddToAllCharacters();
		if (occupiedPositions == null){
			occupiedPositions = new Dictionary<int, GridElement>();
		}
		inventory.WeaponRemoved += ReloadWeapon;
		WeaponEquipped += AnimationLayerManager;
		ModeChanged += AnimationLayerManager;
	}

	/// <summary>
	/// Called When the character is created. Initialize all common variables
	/// </summary>
	void Start(){
		agent = GetComponent<NavMeshAgent>();
		animator = GetComponent<Animator>();
		hisHotspot = GetComponent<Hotspot>();
		rigidbody = GetComponent<Rigidbody>();
		capsuleCollider = GetComponent<CapsuleCollider>();

		if(inventory.items.Exists(f => f is Firearm)){
			equippedFirearm = (Firearm)inventory.items.Find(x => x is Firearm);
		}
		if(inventory.items.Exists(f => f is Knife)){
			equippedKnife = (Knife)inventory.items.Find(x => x is Knife);
		}

		if (!(brain is Player)){
			if(equippedFirearm){
				equippedFirearm.Use(this);
			}else if(equippedKnife){
				equippedKnife.Use(this);
			}
			if(HeldWeapon is Firearm hisFirearm){
				for(int i = inventory.Count(HeldWeapon); i < hisFirearm.startingAmmo; i++){
					inventory.Add(HeldWeapon);
				}
			}
		}
		// Initialize health value, unless set before Start (AllyStart hands in the saved health)
		if (CurrentHealth == 0)
			CurrentHealth = this.Person ? this.Person.maxHealth : 0;

		SetVisionRange();
		// If there is a patrol fsm available on the list of components, enable it and initialize the lastpoint variable
		foreach(PlayMakerFSM pFSM in GetComponents<PlayMakerFSM>()){
			if(pFSM.FsmName == "PatrolFSM"){
				patrolFSM = pFSM;
				patrolFSM.enabled = true;
				break;
			}
		}

		// Initialize variables
		lastSteeringAgent = transform.position;
		IsAskingForMercy = false;
		wasAttacked = false;
		canMove = true;
		status = CharacterSettings.Instance.idleStatus;
		agent.updateRotation = false;
		agent.updatePosition = true;
		animator.applyRootMotion = false;
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if(meshRenderer != null){
			material = meshRenderer.material;
		}
		targets = new List<Target>();

		//Initialize brain with his properties
		brain.Initialize(this);
		if(CurrentHealth <= 0) Die();

		if(CurrentDirection != Direction.Any){
			SetRotation(transform.position + (new Vector3((CurrentDirection == Direction.Left) ? -0.5f : 0.5f, 0f, 0f)));
		}
		//Instantiate element on hand patch
		GameObject.Instantiate(CharacterSettings.Instance.weaponSelector, animator.GetBoneTransform(HumanBodyBones.RightHand));
	}

	/// <summary>
	/// Called every frame. Update the current values
	/// </summary>
	void Update(){
		if(UIManager.instance.ARMode && brain is Player){ return;}
		debugStatus = (CurrentMode == Mode.Exploration) ? "Exploration" : "Action";
		debugStatus = (cover != null) ? "Covering" : debugStatus;
		debugStatus = (storedHotspot != null && storedHotspot.GetCurrentEffect(CurrentMode) is Attack) ? "Attacking " + storedHotspot.name : debugStatus;
		debugStatus = (storedHotspot != null && !(storedHotspot.GetCurrentEffect(CurrentMode) is Attack)) ? "Activating " + storedHotspot.name : debugStatus;
		debugStatus = (IsAskingForMercy) ? "Mercy" : debugStatus;
		debugStatus = (IsKnockedout) ? "KO" : debugStatus;
		if(CurrentHealth > 0 && !IsKnockedout && !IsStunned && offLinkAnimations == null){
			//Update the Vector3 lastSteeringAgent everytime is changed
			if(agent.steeringTarget != lastSteeringAgent && cover == null && agent.enabled && agent.updatePosition){
				lastSteeringAgent = agent.steeringTarget;
			}

			// if the character has a Stored Hotspot, try again to activate it
			if(storedHotspot != null){TryToActivate();}

			// If the thinkTimer is out, make the brain think and reset the timer
			// If the brain is an Player brain, it will always think.
			if (thinkTimer <= 0.0f || brain.GetType() == typeof (Player)){
				brain.Think(this);
				thinkTimer = CharacterSettings.Instance.thinkTime;
			} else {
				thinkTimer -= Time.deltaTime;
			}


			// If this character has a stored hotspot and it doesn't correspond to his, he has to halt
			if(storedHotspot != null && Hotspot.storedHotspots.ContainsKey(storedHotspot) && Hotspot.storedHotspots[storedHotspot] != this){
				Halt();
			}
			//if the character can move, rotate the character, set his direction solving the offMesh if it's necessary
			if(!IsKnockedout && canMove && agent.enabled){
				//Check is the character has to face the destination or the target
				Vector3 facingPoint = (agent.remainingDistance > agent.radius) ? agent.velocity : lastSteeringAgent - transform.position;

				float signedAngles = Vector3.SignedAngle(transform.forward, facingPoint, transform.up);
				transform.Rotate(Vector3.up, signedAngles * Time.deltaTime * 10f);

				SetDirection(lastSteeringAgent);
			}
			//Check if the character is using an Off Mesh Link and then starts the coroutine for different movement switching for different type of off mesh
			//At the end of the coroutine it calls the AnimationOffMeshLinkComplete() and the character starts to move normaly
			CheckAnimation();
			//if the character can't move, it's finished to follow the path (so it's grated to halt) or recieve an hit
			if(!canMove || (agent.isOnNavMesh && !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance && storedHotspot == null && (!agent.hasPath || agent.velocity.sqrMagnitude == 0f))){
				Halt();
				if(FinishedPath != null){FinishedPath();}
			}
		} else if(CurrentHealth > 0){
			Halt();
		}
	}

	void FixedUpdate(){
		if(CurrentHealth > 0 && canMove && !isRecoiling){
			agent.velocity = agent.desiredVelocity.normalized * agent.speed;
		}
		//Scale the Hotspot if the mode and the state are ok.
		Character player = GetPlayer();
		if(player && hisHotspot && hisHotspot.GetCurrentEffect(player.CurrentMode) && currentHealth > 0){
			if(hisHotspot.GetCurrentEffect(player.CurrentMode) is Attack || hisHotspot.GetCurrentEffect(player.CurrentMode).name.ToLower().Contains("talk")){
				hisHotspot.UpdateAttackIconSize(Mathf.InverseLerp(CharacterSettings.Instance.walkingSpeed, CharacterSettings.Instance.runningSpeed, agent.velocity.magnitude).Remap(0f, 1f, 1f, 2f));
			}
		}
	}

	/// <summary>
	/// Called when the Collider stay. Give him a Target if the character is an enemy of if the character is targetable
	/// </summary>
	/// <param name="other">The other character collider</param>
	void OnTriggerStay(Collider other){
		brain.Targeting(this, other);
	}
	
	void OnTriggerExit(Collider other){
		Brain.LostTargeting(this, other);
	}

	/// <summary>
	/// Called when the game object is destroyed. Remove this character to all characters.
	/// </summary>
	void OnDestroy(){
		RemoveFromAllCharacters();
		if (Died != null) {Died();}
	}

	/// <summary>
	/// Called when the game object is Enable. Add this character to all characters.
	/// </summary>

	void OnEnable () {
		AddToAllCharacters();
	}

	/// <summary>
	/// Called when the game object is Disabled. Remove this character to all characters. 
	/// </summary>
	void OnDisable () {
		RemoveFromAllCharacters();
	}


	/// <summary>
	/// Attack a selected target Character with the equipped weapon or with fists
	/// </summary>
	/// <param name="target">The Target character that would be attacked</param>
	/// <param name="canBeCountered">If the attack can be countered.</param>
	/// <returns>The character's hit chance.</returns>
	public int Attack(Target target, bool canBeCountered = true, int customRoll = -1, int customTargetChance = -1){
		//Turn the character behind the target
		SetRotation(target.character.transform.position);
		// Roll a number and chance to hit the target for debugging
		int roll = (customRoll != -1) ? customRoll : UnityEngine.Random.Range(Person.minRoll, Person.maxRoll);
		float targetChance = (customTargetChance != -1) ? customTargetChance : target.hitChance;
		lastHitChance = targetChance;
		lastRoll = roll;
		lastTarget = target;
		attackedCharacter = target.character;
		if(DebugSettings.Instance.combatDebugLogs){
			Debug.Log("COMB: "+ this.name + " Attacks " + target.character.name + ": Rolls " + roll + " over " + targetChance);
		}
		// Shoting if the user has a weapon
		if(HeldWeapon != null && HeldWeapon is Firearm){
			StartCoroutine(FirearmAim(target.character.transform));
			if((brain is Player) || (!(brain is Player) && inventory.Count(HeldWeapon) > 1)){
				inventory.Remove(HeldWeapon);
			}
			if(brain is Player && inventory.Count(HeldWeapon) <= 0){
				if(inventory.GetWeaponsOfType<Firearm>().Count > 0){
					inventory.GetWeaponsOfType<Firearm>()[0].Use(this);
				}else{
					HeldWeapon = null;
				}
			}
		}
		// Get the attack damage using the weapone equiped or the fists damage
		int weaponDamage = ((HeldWeapon != null) ? HeldWeapon.damage : this.Person.fistDamage);
		lastDamage = weaponDamage;
		// Find attack damage
		float damageRangeValue = (brain.GetType() == typeof(Player)) ? ((int)targetChance - roll) : ((100 - roll));
		damageRangeValue *= 0.01f;
		DamageRange damageRange = CombatSettings.Instance.damageRanges.Find(damage => damage.range.Within(person.damageRangeCurve.Evaluate(damageRangeValue)*100, true));
		int rangeIndex = CombatSettings.Instance.damageRanges.IndexOf(damageRange);

		Target.AddToOrUpdate(target.character, this, true);
		NotifyNearbyCharacters(target);
		target.character.GetAttacked(this);
		int animatorValue = SetAnimatorAttackValues(rangeIndex, HeldWeapon);
		target.character.SetAnimatorHitValues(animatorValue);
		if(target.character.IsKnockedout == false || ((HeldWeapon is Firearm) && Vector3.Distance(transform.position, target.character.transform.position) - target.character.transformVelocity.magnitude * Time.deltaTime < CombatSettings.Instance.meleeStopDistance)){
			animator.SetTrigger(Character.attackHash);
		}else{
			animator.SetTrigger(Character.attackKnockoutHash);
		}

		// If roll succeeds the attack will hit. Otherwise if attack can be counteratteck it will be countered, otherwise it will be missed
		if((brain.GetType() == typeof(Player) && roll <= targetChance) || (brain.GetType() != typeof(Player) && UnityEngine.Random.Range(0, 100) > person.missPercentage)){
			lastResult = "HIT";
			HitEvent = null;
			HitEvent += delegate () {OnStrike(roll, target, (int)(weaponDamage * damageRange.damageModifier), rangeIndex, damageRange.pushModifier, damageRange.knockout, damageRange.stun);};
		}else{
			lastResult = "MISS";
			if(heldWeapon == null && !target.character.IsKnockedout && !target.character.IsAskingForMercy){
				target.character.animator.SetTrigger(Character.dodgeHash);
			}
			HitEvent = null;
			HitEvent += delegate () {OnMiss(target, canBeCountered);};
		}
		return (int)targetChance - roll;
	}

	private IEnumerator FirearmAim(Transform target){
		Transform chest = animator.GetBoneTransform(HumanBodyBones.Chest);
		Quaternion targetRotation = Quaternion.LookRotation(target.transform.position - chest.position + Vector3.up) * Quaternion.Euler(-90f, 0f, 0f);

		float t = 0;
		float tLerp = 0.5f;
		while(t < tLerp){
			// Return at the next frame
			yield return new WaitForEndOfFrame();
			float alpha = t/tLerp;
			chest.rotation = Quaternion.Lerp(chest.rotation, targetRotation, alpha);
			t += Time.deltaTime;
		}
	}

	/// <summary>
	/// Checks the position of all the characters in the path. If there is a enemy nearby, send a message that you are attacked
	/// If there is a target, set ask the target as the target, otherwise use itself as target
	/// </summary>
	/// <param name="target">The target character to check</param>
	public void NotifyNearbyCharacters(Target target = null){
		//Check each living character
		foreach(Character character in allCharacters){
			//Set a character to notify of his attack the other characters. If they are from the same faction, use the target as attacker
			Character attacker = (character.faction == faction && target != null) ? target.character : this;
			float notificationRange = CombatSettings.Instance.meleeNotificationDistance;
			if((character.CurrentMode == Mode.Exploration) && character != this){
				if(target == null || character != target.character){
					if(character.brain.GetType() != typeof(Player)){
						if(Mathf.Floor(attacker.transform.position.y) == Mathf.Floor(character.transform.position.y) && CharacterSettings.Distance(attacker.transform.position, character.transform.position) < notificationRange){
							Target.AddToOrUpdate(character, attacker, true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Instead of using Raycast for the cone of view of the character, using raycast from one character to the other
	/// </summary>
	/// <param name="searchCharacter">The Character to find</param>
	/// <returns>The Character if found, null otherweise</returns>
	public Character LookForCharacter(Character searchCharacter){
		Vector3 start = transform.position;
		start += Vector3.up * 1.6f;
		Vector3 end = searchCharacter.transform.position;
		end += Vector3.up;
		if (DebugSettings.Instance.visionRaycast) {
			Debug.DrawRay(start, (end - start), DebugSettings.Instance.secondVisionRaycastColor);
		}
		RaycastHit hitInfo;
		bool isHit = Physics.Raycast(start, (end - start), out hitInfo, Mathf.Infinity, ~(LayerMask.GetMask("Cone Collider") | LayerMask.GetMask("Cover")), QueryTriggerInteraction.Ignore);
		return (isHit) ? hitInfo.transform.gameObject.GetComponent<Character>() : null;
	}

	/// <summary>
	/// Hit the target
	/// </summary>
	/// <param name="target">The Target character that would be hitted</param>
	/// <param name="damage">The damage to apply</param>
	private void Hit(Target target, int damage, float pushback = 0f, bool knockout = false, int damageRangeIndex = 0 ,bool stun = false, Weapon weapon = null, bool isLeft = false){
		if(DebugSettings.Instance.killMode && brain is Player){	//Kill mode: the player's hit takes the target's whole health
			damage = target.character.CurrentHealth;
		}
		if(DebugSettings.Instance.combatDebugLogs){
			Debug.Log("COMB: Success! Hitting for " + (damage));
		}
		if(debugDamageObject != null && DebugSettings.Instance.combatDebugLogs){
			target.character.DebugSpawnDamageObject(damage, ((DamageRangeInfo)damageRangeIndex).ToString());
		}
		target.character.GetHit(damage, CurrentDirection, pushback, null, false);

		if(!target.character.IsAskingForMercy){
			if(stun && !target.character.IsKnockedout){
				target.character.GetStunned();
			}else if((knockout) && (!((target.character.brain) is Player)) && (!target.character.IsKnockedout)){
				target.character.GetKnockedout();
			}
		}
	}

	/// <summary>
	/// Checks if the hit event is not null. Then calls the event
	/// </summary>
	public void CallHitEvent(){
		Target.ResetAimingTime(targets);
		if(HitEvent != null){ HitEvent();}
	}

	public void CallFootStepLeftEvent(){
		FXManager.Instance.Play(this, "FootStepLeft", animator.GetBoneTransform(HumanBodyBones.LeftFoot).position, 0);
	}

	public void CallFootStepRightEvent(){
		FXManager.Instance.Play(this, "FootStepRight", animator.GetBoneTransform(HumanBodyBones.RightFoot).position, 0);
	}

	public void CallPistolFireEvent(){
		if(equippedFirearm == null){ return; }
		FXManager.Instance.Play(this, equippedFirearm.fireFXEventName, animator.GetBoneTransform(HumanBodyBones.RightHand).position, 0);
	}

	public void CallKnifeEvent(){
		FXManager.Instance.Play(this, "Knife", animator.GetBoneTransform(HumanBodyBones.RightHand));
	}
	public void CallPunchRightEvent(){
		FXManager.Instance.Play(this, "PunchRight", animator.GetBoneTransform(HumanBodyBones.RightHand));
	}

	public void CallPunchLeftEvent(){
		FXManager.Instance.Play(this, "PunchLeft", animator.GetBoneTransform(HumanBodyBones.LeftHand));
	}

	public void CallSimpleFx(string fxName){
		FXManager.Instance.Play(this, fxName, transform);
	}

	/// <summary>
	/// Checks if the hit event is not null. Then calls the event
	/// </summary>
	public void CallMissEvent(){
		if(MissEvent != null){ MissEvent();}
	}

	/// <summary>
	/// Checks if the Animation event is not null. Then calls the event
	/// </summary>
	public void CallAnimationEvent(){
		if(AnimationEvent != null){ AnimationEvent();}
	}

	/// <summary>
	/// Check the distance of the character from target and decide if it hit or not
	/// </summary>
	/// <param name="target">The target character of the attack</param>
	public void OnStrike(int roll, Target target, int damage, int rangeIndex, float pushback = 0f,bool knockout = false, bool stun = false){
		
		if(Vector3.Distance(transform.position, target.character.transform.position) <=
		   CombatSettings.Instance.GetStopDistance(this, HeldWeapon)
		   + 1)
		{
			
			if(target.character.animator.GetBoneTransform(HumanBodyBones.UpperChest) != null)
			{
				string effectName = HeldWeapon == null || target.character.IsKnockedout ? "MeleeHit" : HeldWeapon is Firearm ? "FirearmHit" : "KnifeHit";
				float angle = transform.position.x < target.character.transform.position.x ? 90f : -90f;

				FXManager.Instance.Play(target.character, effectName, target.character.animator.GetBoneTransform(HumanBodyBones.UpperChest).position, angle);
			}

			attackedCharacter = null;
			bool left = (animator.GetInteger("AttackRandom") == 0);
			Hit(target, damage, pushback, knockout, rangeIndex, stun, HeldWeapon, left);
			HitEvent = null;
		}else{
			
			if(target.character.animator.GetBoneTransform(HumanBodyBones.UpperChest) != null)
			{
				string effectName = HeldWeapon == null || target.character.IsKnockedout ? "MeleeMiss" : HeldWeapon is Firearm ? "FirearmMiss" : "KnifeMiss";
				float angle = transform.position.x < target.character.transform.position.x ? 90f : -90f;

				FXManager.Instance.Play(target.character, effectName, target.character.animator.GetBoneTransform(HumanBodyBones.UpperChest).position, angle);
			}
			
			attackedCharacter = null;
			Miss(target, true);
			MissEvent = null;
			HitEvent = null;
		}
	}

	public void OnMiss(Target target, bool canBeCountered){
		
		if (target.character.animator.GetBoneTransform(HumanBodyBones.UpperChest) != null)
		{
			string effectName = HeldWeapon == null || target.character.IsKnockedout ? "MeleeMiss" : HeldWeapon is Firearm ? "FirearmMiss" : "KnifeMiss";
			float angle = transform.position.x < target.character.transform.position.x ? 90f : -90f;

			FXManager.Instance.Play(target.character, effectName, target.character.animator.GetBoneTransform(HumanBodyBones.UpperChest).position, angle);
		}

		attackedCharacter = null;
		Miss(target, canBeCountered);
		MissEvent = null;
		HitEvent = null;
	}

	private void Miss(Target target, bool canBeCountered){
		if(DebugSettings.Instance.combatDebugLogs){
			Debug.Log("COMB: Failure!");
		}
		if(debugDamageObject != null && DebugSettings.Instance.combatDebugLogs){
			DebugSpawnDamageObject("MISS");
		}
		if(canBeCountered){
			Target combatingTarget = target.character.targets.Find(x => x.character == this);
			if(combatingTarget != null){
				target.character.brain.Counterattack(target.character, combatingTarget);
			}
		}
	}

	private bool IsCivilian(){
		if(brain is BehaviourTreeBrain b){
			return !b.tree.rootNode.ContainsNodeType(typeof(AttackTarget));
		}else{
			return false;
		}
	}

	/// <summary>
	/// This methods is called when this characted got attacked
	/// </summary>
	/// <param name="attacker">The attacker character</param>
	private void GetAttacked(Character attacker){
		CurrentMode = Mode.Action;
		wasAttacked = true;
		Target target = targets.Find(x => x.inSight);
		Player player = brain as Player;

		if(player != null && status == CharacterSettings.Instance.idleStatus && Time.time - player.lastClickTime > Settings.Instance.timeFromLastClick || target == null){
			Halt();
			//look the direction to the enemy
			SetRotation(attacker.transform.position);
		}
		if(faceTargetWhenHit){
			GetComponent<RotateToAttackerWhenHit>().RotateToGameobject(attacker.gameObject);
		}
	}

	/// <summary>
	/// Behaviour for when the character gets hit with attack
	/// </summary>
	/// <param name="amount">The amount of damage</param>
	/// <param name="hitDirection">The direction of the attack. if the attack comes from left</param>
	private void GetHit(int amount, Direction hitDirection, float pushback, Weapon weapon = null, bool isLeft = false){
		if(!Person.infiniteHealth){
			CurrentHealth -= amount;
		}
		Vector3 pushDirection = (hitDirection == Direction.Right) ? Vector3.left * -1f : Vector3.left;
		if(CurrentHealth <= 0){	//Die if Health is 0 or less
			animator.SetBool(Character.isDeadFrontHash, !(hitDirection == CurrentDirection));
			Die();
		} else {
			if(CurrentHealth <= Person.maxHealth * (Person.willAskForMercy / 100.0f)) {
				IsAskingForMercy = true;
				AskForMercy();
			}
			animator.SetTrigger(Character.hitHash);
			Target.ResetAimingTime(targets);
			if(storedHotspot != null && Hotspot.storedHotspots.ContainsKey(storedHotspot) && Hotspot.storedHotspots[storedHotspot] == this){
				Hotspot.storedHotspots.Remove(storedHotspot);
			}
		}
	}
	#region Layer animation
	private void SetAnimatorHitValues(int value){
		animator.SetFloat(Character.hitValueHash, value);
	}

	private int SetAnimatorAttackValues(int rangeIndex, Weapon weapon = null){
		int baseAnimator = 0;
		int left = (weapon != null) ? 0 : UnityEngine.Random.Range(0, 2);
		baseAnimator = (weapon == null) ? 0 : ((weapon is Knife) ? 8 : 12);
		int animatorValue = ((baseAnimator + rangeIndex) * (left + 1));
		if(DebugSettings.Instance.animationDebugLogs){
			Debug.Log("Animation blending: " + baseAnimator + "  " + animatorValue);
		}
		animator.SetFloat(Character.attackValueHash, animatorValue);
		return animatorValue;
	}

	/// <summary>
	/// This method is called when this Target got knocked out by and attack
	/// </summary>
	public void GetKnockedout(){
		if(CurrentHealth > 0 && !IsKnockedout && !person.CantBeKnockedOut){
			animator.ResetTrigger(Character.hitHash);
			wasAttacked = true;
			IsKnockedout = true;
			StartCoroutine(KnockoutRecover());
		}
	}
	
	public void CallDropOnTheFloorEvent(){
		FXManager.Instance.Play(null, "DropOnTheFloor");
	}
	
	public void CallLandingEvent(){
		FXManager.Instance.Play(null, "Landing");
	}
	
	/// <summary>
	/// This method is called when this Target got knocked out by and attack
	/// </summary>
	public void GetStunned(){
		if(CurrentHealth > 0 && !IsStunned && !person.CantBeStunned){ // Make sure the target is not beeing stunned already
			animator.ResetTrigger(Character.hitHash);
			IsStunned = true;
			StartCoroutine(StunRecover());
		}
	}

	private IEnumerator KnockoutRecover(){
		timeForKnockedout = 0;
		float knockOutTime = Person.FixedKnockoutTime();
		while (timeForKnockedout <= knockOutTime){
			timeForKnockedout += Time.deltaTime;
			yield return null;
		}
		if(CurrentHealth > 0){IsKnockedout = false;}
	}

	private IEnumerator StunRecover(){
		float timeForStunned = 0;
		float stunTime = Person.FixedStunTime();
		while (timeForStunned <= stunTime){
			timeForStunned += Time.deltaTime;
			yield return null;
		}
		if(CurrentHealth > 0){IsStunned = false;}
	}

	private IEnumerator Recoil(Vector3 force){
		isRecoiling = true;
		agent.Warp(transform.position);
		float startTime = Time.time;
		while(Time.time - startTime < CombatSettings.Instance.recoilTime){
			agent.velocity = Vector3.Lerp(Vector3.zero, force, Mathf.Sin(Mathf.PI * (Time.time - startTime) / CombatSettings.Instance.recoilTime));
			yield return new WaitForFixedUpdate();
		}
		agent.velocity = Vector3.zero;
		isRecoiling = false;
	}
	#endregion
	/// <summary>
	/// The brain picks a target depending on where the characters are heading to and how close they are to the characterr
	/// </summary>
	public Target PickTarget(){
		Target selectedTarget = null;
		foreach(Target target in targets){
			if(target.inSight){
				if(selectedTarget == null || (CharacterSettings.Distance(selectedTarget.character.transform.position, transform.position) > CharacterSettings.Distance(target.character.transform.position, transform.position))){
					selectedTarget = target;
				}
			}
		}
		return selectedTarget;
	}
	/// <summary>
	/// Method that checks all the behaviour needed for when the character dies
	/// </summary>
	private void Die(){			//Die
		RemoveFromAllCharacters();
		if (coverCoroutine != null) StopCoroutine(coverCoroutine);
		if(brain is Player){
			UnityAnalyticsHeatmap.HeatmapEvent.Send("PlayerDeath", transform.position, Time.timeSinceLevelLoad, new Dictionary<string, object> { { "level", SceneManager.GetActiveScene().name} });
		}
		if(!(brain is Player) && inventory.items != null && HeldWeapon != null && HeldWeapon is Firearm hisFirearm){
			Range range = new Range();
			range.range.x = inventory.Count(HeldWeapon) - (hisFirearm.startingAmmo / CombatSettings.Instance.ammoDropVariance);
			range.range.y = inventory.Count(HeldWeapon) + (hisFirearm.startingAmmo / CombatSettings.Instance.ammoDropVariance);
			int droppedAmmo = (int)range.Random();
			droppedAmmo = Mathf.Clamp(droppedAmmo, 0, hisFirearm.startingAmmo);
			while(inventory.Count(HeldWeapon) > droppedAmmo){
				inventory.Remove(HeldWeapon);
			}
			while(inventory.Count(HeldWeapon) < droppedAmmo){
				inventory.Add(HeldWeapon);
			}
		}
		if (hisHotspot != null) {
			if(inventory.items != null && inventory.items.Count > 0){
				if(inventory.GetUniqueItems<Clue>().Count != 0) {
					if(hisHotspot.explorationModeEffects.ToList().Exists(x => x == CombatSettings.Instance.examineEffect) || hisHotspot.actionModeEffects.ToList().Exists(x => x == CombatSettings.Instance.examineEffect)){
						hisHotspot.CurrentActionModeEffect = CombatSettings.Instance.examineEffect;
						hisHotspot.CurrentExplorationModeEffect = CombatSettings.Instance.examineEffect;
						hisHotspot.UpdateAttackIconSize(1);
						hisHotspot.ShowHotspot(true);
					}else{
						if(hisHotspot.explorationModeEffects.ToList().Exists(x => x == CombatSettings.Instance.lootEffect) || hisHotspot.actionModeEffects.ToList().Exists(x => x == CombatSettings.Instance.lootEffect)){
							hisHotspot.CurrentActionModeEffect = CombatSettings.Instance.lootEffect;
							hisHotspot.CurrentExplorationModeEffect = CombatSettings.Instance.lootEffect;
							hisHotspot.UpdateAttackIconSize(1);
							hisHotspot.ShowHotspot(true);
						}else{
							hisHotspot.CurrentActionModeEffect = null;
							hisHotspot.CurrentExplorationModeEffect = null;
						}
					}
				}else {
					if(hisHotspot.explorationModeEffects.ToList().Exists(x => x == CombatSettings.Instance.lootEffect) || hisHotspot.actionModeEffects.ToList().Exists(x => x == CombatSettings.Instance.lootEffect)){
							hisHotspot.CurrentActionModeEffect = CombatSettings.Instance.lootEffect;
							hisHotspot.CurrentExplorationModeEffect = CombatSettings.Instance.lootEffect;
							hisHotspot.UpdateAttackIconSize(1);
							hisHotspot.ShowHotspot(true);
					} else {
						hisHotspot.CurrentActionModeEffect = null;
						hisHotspot.CurrentExplorationModeEffect = null;
					}
				}
			} else {
				hisHotspot.CurrentActionModeEffect = null;
				hisHotspot.CurrentExplorationModeEffect = null;
			}

		}
		animator.SetTrigger(Character.dieHash);
		capsuleCollider.enabled = false;
		agent.updatePosition = false;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		agent.enabled = false;
		occupiedPositions.Remove(GetInstanceID());

		foreach(Collider col in GetComponentsInChildren<Collider>()) {col.enabled = false;}
		if (Died != null) {Died();}
	}

	/// <summary>
	/// Method that checks all the behaviour needed for when this character is asking for Mercy.
	/// It also invokes the Spawn method of the Dialogue Manager.
	/// </summary>
	public void AskForMercy(){
		int randomNum = UnityEngine.Random.Range(0, 100);
		DialogueFragment dialogueFragment = null;
		List<DialogueFragment> dialogueFragments;
		if(Person.mercyFragments != null && Person.mercyFragments.Count > 0){
			dialogueFragments = Person.mercyFragments;
		}else{
			dialogueFragments = CombatSettings.Instance.mercyFragments;
		}
		for(int i = 1; i <= dialogueFragments.Count; i++){
			if(randomNum <= (i * 100) / dialogueFragments.Count){
				dialogueFragment = dialogueFragments[i - 1];
				break;
			}
		}
		if(dialogueFragment){
			DialogueManager.Instance.SpawnBalloon(dialogueFragment,this.gameObject);
		}
	}


	/// <summary>
	/// Determines if the new weapon is a firearm and assigns it to the equippedFirearm.
	/// Can also be used to remove the firearm (by assigning also the old weapon as param)
	/// </summary>
	/// <param name="newWeapon">Weapon</param>
	public void AddToQuickInventory(Weapon newWeapon){
		if(newWeapon is Firearm f){
			equippedFirearm = (equippedFirearm == newWeapon) ? null : f;
		}else{
			equippedKnife = (equippedKnife == newWeapon) ? null : (Knife)newWeapon;
		}
	}

	/// <summary>
	/// Starts to check for cover
	/// </summary>
	public void StartSearchForCover(){
		if (coverCoroutine == null)
		{
			coverCoroutine = StartCoroutine(PickCover());
		}
	}

	/// <summary>
	/// Coroutine that tries to find cover if there is an enemy in sight
	/// </summary>
	private IEnumerator PickCover ()
	{
		while (targets.Count > 0 && targets[0].inSight)
		{
			brain.PickCover (this, targets[0]);
			yield return new WaitForSeconds (CombatSettings.Instance.lookForCoverInterval);
		}
		coverCoroutine = null;
	}

	/// <summary>
	/// Method that check if the position is walkable 
	/// </summary>
	/// <param name="point">The destination point</param>
	/// <param name="hit">NavMesh hit.</param>
	public bool CanMoveTo(Vector3 point, out NavMeshHit hit, float zOffset = 0.0f, bool forcedZ = false){
		if(isRecoiling || !brain.canAgentMove || !canMove){hit = new NavMeshHit(); return false;}
		RaycastHit hitInfo;
		bool isFreeMatrix = true;
		point.z = (forcedZ) ? zOffset : Mathf.Ceil(point.z) - brain.zOffset - zOffset;
		bool isGroundHit = Physics.Raycast(point, Vector3.down, out hitInfo, Mathf.Infinity, LayerMask.GetMask("Ground"));
		bool hitGridSampling = NavMesh.SamplePosition(hitInfo.point, out hit, 0.1f, NavMesh.AllAreas);
		GridElement gridElement = new GridElement() {
			x = ((hit.position.x).RoundToPoint(CharacterSettings.Instance.characterStep)),
			y = (Mathf.Floor(hit.position.y))
		};
		Direction direction = (point.x < transform.position.x) ? Direction.Left : Direction.Right;
		while(hitGridSampling && isGroundHit && isFreeMatrix){
			isFreeMatrix = false;
			gridElement = new GridElement() {
				x = ((point.x).RoundToPoint(CharacterSettings.Instance.characterStep)),
				y = (Mathf.Floor(hitInfo.point.y))
			};
			
			point.x = gridElement.x;
			point.y = gridElement.y;
			foreach(KeyValuePair<int, GridElement> pair in occupiedPositions){
				if(pair.Key != this.GetHashCode()){
					GridElement element = pair.Value;
					if(element.x == gridElement.x){
						if(pair.Value.y == gridElement.y){
							isFreeMatrix = true;
							break;
						}
					}
				}
			}
			if(isFreeMatrix){
				point.x += (direction == Direction.Left) ? 1 : -1;
			}
			hit.position = point;
		}
		if(DebugSettings.Instance.movementRaycastCheck){
			Debug.DrawRay(point, Vector3.down * 10f, DebugSettings.Instance.firstMovementRaycastCheckColor, 5f);
		}
		if(isGroundHit && hitGridSampling && !(person.innocent)){
			if(occupiedPositions.ContainsKey(GetInstanceID())){
				occupiedPositions[GetInstanceID()] = gridElement;
			}else{

				occupiedPositions.Add(GetInstanceID(), gridElement);
			}
			return true;
		}
		
		point.z = (forcedZ) ? zOffset : point.z + 1;
		if(DebugSettings.Instance.movementRaycastCheck && !(brain is Player)){
			Debug.DrawRay(point, Vector3.down * 10f, DebugSettings.Instance.secondMovementRaycastCheckColor, 5f);
		}
		if(!(person.innocent) && Physics.Raycast(point, Vector3.down, out hitInfo, Mathf.Infinity, LayerMask.GetMask("Ground")) && NavMesh.SamplePosition(hitInfo.point, out hit, 0.1f, NavMesh.AllAreas)){
			gridElement = new GridElement() { x = (hit.position.x).RoundToPoint(CharacterSettings.Instance.characterStep), y = Mathf.Floor(hit.position.y) };
			if(occupiedPositions.ContainsKey(GetInstanceID())){
				occupiedPositions[GetInstanceID()] = gridElement;
			}else{

				occupiedPositions.Add(GetInstanceID(), gridElement);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Move the character to a specific point with the selected speed
	/// </summary>
	/// <param name="point">The destination point</param>
	/// <param name="speed">The Character speed </param>
	public void Move(Vector3 destination, float speed){
		if(!brain.canAgentMove || isRecoiling || !agent.enabled || hasMovementBlocked){
			return;
		}
		if(cover != null){
			Uncover();
		}
		if(StartedMoving != null){StartedMoving();}
		StopLoot();
		if((destination.x).RoundToPoint(CharacterSettings.Instance.characterStep) != (transform.position.x).RoundToPoint(CharacterSettings.Instance.characterStep) || Mathf.Floor(destination.y) != Mathf.Floor(transform.position.y)){
			if(speed >= CharacterSettings.Instance.runningSpeed) {
				status = CharacterSettings.Instance.runningStatus;
			} else if (speed >= CharacterSettings.Instance.walkingSpeed){
				status = CharacterSettings.Instance.walkingStatus;
			}
		}
		agent.speed = speed;
		RecalculatePath(destination);
		lastDestination = destination;
	}

	private void RecalculatePath(Vector3 destination)
	{
		// Recalculate Path
		NavMeshPath path = new NavMeshPath();
		NavMesh.CalculatePath(transform.position, destination, NavMesh.AllAreas, path);
		Vector3[] corners = path.corners;

		if (corners.Length > 0 && agent.destination != corners[corners.Length - 1])
		{
			for (int i = 0; i < corners.Length; i++)
			{
				corners[i].z = Mathf.Ceil(corners[i].z) - brain.zOffset;
			}
			// The corners are a copy, so the path is recalculated to the shifted end
			NavMesh.CalculatePath(transform.position, corners[corners.Length - 1], NavMesh.AllAreas, path);
		}

		agent.SetPath(path);
	}

	/// <summary>
	/// Set the character direction
	/// </summary>
	/// <param name="positionToFace">Position to face.</param>
	private void SetDirection(Vector3 positionToFace){
		CurrentDirection = (transform.position.x > positionToFace.x) ? Direction.Left : CurrentDirection;
		CurrentDirection = (transform.position.x < positionToFace.x) ? Direction.Right : CurrentDirection;
	}

	/// <summary>
	/// Set the direction to look at the target
	/// </summary>
	/// <param name="lookAtPosition">The position to look</param>
	public void SetRotation(Vector3 lookAtPosition){
		SetDirection(lookAtPosition);
		transform.LookAt(lookAtPosition);
		transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
	}

	/// <summary>
	/// Halts the agent by setting the destination to the current position
	/// </summary>
	public void Halt(){
		if(agent.enabled){
			agent.SetDestination(transform.position);
			agent.speed = 0;
		}
		status = CharacterSettings.Instance.idleStatus;
		if(storedHotspot && !storedHotspot.isLoading){
			//check if there is another character inside the stored hotspot. If not remove stored hotspot
			if (Hotspot.storedHotspots.ContainsKey(storedHotspot) && Hotspot.storedHotspots[storedHotspot] == this){ Hotspot.storedHotspots.Remove(storedHotspot); }
			storedHotspot = null;
		}
		if(!(person.innocent)){
			GridElement gridElement = new GridElement() {
				x = ((transform.position.x).RoundToPoint(CharacterSettings.Instance.characterStep)),
				y = (Mathf.Floor(transform.position.y))
			};
			if(occupiedPositions.ContainsKey(GetInstanceID())){
				occupiedPositions[GetInstanceID()] = gridElement;
			}else{
				occupiedPositions.Add(GetInstanceID(), gridElement);
			}

		}
	}

	/// <summary>
	/// Start looting target
	/// </summary>
	/// <param name="character">Character to loot.</param>
	public void Loot(Character character){
		if(Looting != null){Looting(character);}
	}

	/// <summary>
	/// Stop looting target
	/// </summary>
	public void StopLoot(){
		if(StopLooting != null){StopLooting();}
	}

	public void TryToActivate(Hotspot hotspot = null, bool forceMove = false){
		if(hotspot){
			storedHotspot = hotspot;
		}else{
			hotspot = storedHotspot;
		}

		if(hotspot.GetCurrentEffect(CurrentMode) != null && hotspot.GetCurrentEffect(CurrentMode).storeInUse && !Hotspot.storedHotspots.ContainsKey(hotspot)){
			Uncover();
			Hotspot.storedHotspots.Add(hotspot, this);
		}
		if(hotspot.GetCurrentEffect(CurrentMode)){
			if(!hotspot.GetCurrentEffect(CurrentMode).storeInUse || (hotspot.GetCurrentEffect(CurrentMode).storeInUse && Hotspot.storedHotspots[hotspot] == this)){
				if(CanActivateHotspot()) {
					Activate(storedHotspot.GetCurrentEffect(CurrentMode).stopToActivate);
				} else {
					NavMeshHit hit;
					bool successfulHit = NavMesh.SamplePosition(hotspot.transform.position, out hit, 2f, NavMesh.AllAreas);
					if(successfulHit){
						if(forceMove || CharacterSettings.Distance(hit.position, agent.destination) >= CharacterSettings.Instance.hotspotDistanceDifferenceRecast){
							GridElement gridElement = new GridElement() {
								x = ((hit.position.x).RoundToPoint(CharacterSettings.Instance.characterStep)),
								y = (Mathf.Floor(hit.position.y))
							};
							if(!(person.innocent)){
								if(occupiedPositions.ContainsKey(GetInstanceID())){
									occupiedPositions[GetInstanceID()] = gridElement;
								}else{
					
									occupiedPositions.Add(GetInstanceID(), gridElement);
								}
							}
							Player player = brain as Player;
							if(player){
								player.PlayerMove(hit.position, this);
							}else{
								Move(hit.position, (CurrentMode == Mode.Action) ? CharacterSettings.Instance.runningSpeed : CharacterSettings.Instance.walkingSpeed);

							}
						}
					}
				} 
				return;
			}
		}
		if(Hotspot.storedHotspots.ContainsKey(storedHotspot) && Hotspot.storedHotspots[storedHotspot] == this){ Hotspot.storedHotspots.Remove(storedHotspot); }
		storedHotspot = null;
	}

	/// <summary>
	/// Method that triggers all the behaviour of the monster whenever an activation has to occour
	/// </summary>
	private void Activate(bool halt = true){
		storedHotspot.Load(CurrentMode, this, false);
		storedHotspot.Finished += StoredHotspotFinished;
		if(halt){Halt();}
	}

	private bool CanActivateHotspot() {
		if(storedHotspot == null) return false;
		float distance;
		if(storedHotspot.GetCurrentEffect(CurrentMode) is Attack ) {
			distance = CombatSettings.Instance.GetStopDistance(this, HeldWeapon);
		}else if(storedHotspot.GetCurrentEffect(currentMode) != null){
			distance = storedHotspot.GetCurrentEffect(currentMode).activationDistance;
		}else{
			return false;
		}
		
		float speed = (storedHotspot.character != null) ? storedHotspot.character.agent.speed : 0f;
		
		return  Vector3.Distance(transform.position, storedHotspot.transform.position) - (3f*speed*Time.deltaTime) <= distance;
	}

	private void StoredHotspotFinished(){
		if(storedHotspot){
			storedHotspot.Finished -= StoredHotspotFinished;
			storedHotspot = null;
		}
	}

	/// <summary>
	/// Method that switches between Exploration and Action mode.
	/// </summary>
	public void SwitchMode(){
		CurrentMode = (Mode)(((int)CurrentMode + 1) % (System.Enum.GetValues(typeof(Mode)).Length));
	}

	/// <summary>
	/// Covers the specified coverData.
	/// </summary>
	/// <param name="coverData">The Cover data.</param>
	public void Cover(Cover coverData){
		cover = coverData;
		if(brain.GetType() != typeof (Player))
		{
			cover.coverAmount *= person.coveringPercentage * CharacterSettings.Instance.defaultNPCCoveringMultiplier;
		}
		animator.SetBool(Character.isCoverHash, true);
	}

	/// <summary>
	/// Uncover the agent. Remove him from storedHotspots if it was storing.
	/// </summary>
	public void Uncover(){
		cover = null;
		foreach(var x in Hotspot.storedHotspots){
			if(x.Value == this){
				Hotspot.storedHotspots.Remove(x.Key);
				break;
			}
		}
		animator.SetBool(Character.isCoverHash, false);
	}

	/// <summary>
	/// Checks if an OffMeshLink is crated or not. If it is, it saves OffMeshLinkData in his variable and start a new Coroutine with the specified animation for the jump
	/// </summary>
	private void CheckAnimation(){
		if(offLinkAnimations != null)
			return;
		if(agent.isOnOffMeshLink){
			lastOffMeshLinkData = agent.currentOffMeshLinkData;
			if(DebugSettings.Instance.animationDebugLogs){
				Debug.Log("ANIM: Starting Animation");
			}
			offLinkAnimations = StartCoroutine(OffMeshLinkAnimations());
		}
	}

	private int WeaponToLayer(Item item, ref string equipped){
		if(item == null){
			equipped = "Fists";
			return 1;
		}
		if(item is Knife){
			equipped = "Knife";
			return 2;
		}
		if(item is Firearm){
			equipped = "Pistol";
			return 3;
		}
		return 0;
	}

	private void AnimationLayerManager(Item prevWeapon, Item weapon){
		string prevEquipped = string.Empty;
		string equipped = string.Empty;
		int prevLayer = WeaponToLayer(prevWeapon, ref prevEquipped);
		int layer = WeaponToLayer(weapon, ref equipped);
		animator.SetBool(Character.equipFistsHash, false);
		animator.SetBool(Character.equipKnifeHash, false);
		animator.SetBool(Character.equipPistolHash, false);
		animator.SetLayerWeight(0, 1f);
		animator.SetLayerWeight(1, 0);
		animator.SetLayerWeight(2, 0);
		animator.SetLayerWeight(3, 0);
		if(currentMode == Mode.Exploration){
			return;
		}
		if(!(equipped == string.Empty) && layer != -1){
			animator.SetBool("Equip" + equipped, true);
			StartCoroutine(ChangeWeaponAnimation(prevLayer, layer));
		}
	}

	private void AnimationLayerManager(){
		AnimationLayerManager(null, HeldWeapon);
	}

	private void AnimationLayerActivation(int layer, bool active){
		float layerWeight = animator.GetLayerWeight(layer);
		float flagLayer = (active ? 1 : 0);
		if((active && layerWeight < flagLayer) || (!active && layerWeight > flagLayer)){
			StartCoroutine(LayerEase(layer, layerWeight, flagLayer));
		}
	}

	private void AnimationCoverLayerManager(){
		bool isFirearm = heldWeapon is Firearm;
		if(animator.GetBool(Character.isCoverHash)){
			if(isFirearm){
				AnimationLayerActivation(4, true);
				AnimationLayerActivation(5, true);
				AnimationLayerActivation(6, false);
			}else{
				AnimationLayerActivation(6, true);
			}
		}else{
			AnimationLayerActivation(4, false);
			AnimationLayerActivation(5, false);
			AnimationLayerActivation(6, false);
		}
	}

	private IEnumerator ChangeWeaponAnimation(int prevLayer, int layer){
		if(layer != prevLayer){
			yield return StartCoroutine(LayerEase(prevLayer, 1f, 0f));
		}
		StartCoroutine(LayerEase(layer, 0f, 1f));
	}

	private IEnumerator LayerEase(int layer, float min, float max){
		float t = 0;
		while(t < 0.18f){
			t += Time.deltaTime;
			float perc = t / 0.18f;
			float weight = Mathf.Lerp(min, max, perc);
			animator.SetLayerWeight(layer, weight);
			yield return null;
		}
	}

	/// <summary>
	/// Defines movement and animations for different type of OffMeshLink (for now)
	/// </summary>
	private IEnumerator OffMeshLinkAnimations()
	{
		float diff = lastOffMeshLinkData.endPos.x - lastOffMeshLinkData.startPos.x;
		float deltaHeight = lastOffMeshLinkData.endPos.y - lastOffMeshLinkData.startPos.y;
		float speed = (status == CharacterSettings.Instance.runningStatus) ? CharacterSettings.Instance.runningSpeed : CharacterSettings.Instance.walkingSpeed;
		Vector3 tempDestination = lastDestination;
		while (Vector3.Distance(transform.position, lastOffMeshLinkData.startPos) > 0.01f)
		{
			Move(lastOffMeshLinkData.startPos, speed);
			yield return null;
		}
		Halt();
		SetRotation(lastOffMeshLinkData.endPos);
		lastDestination = tempDestination;
		canMove = false;

		float deltaAbsHeight = Mathf.Abs(deltaHeight);
		if (DebugSettings.Instance.animationDebugLogs) {Debug.Log(deltaHeight);}
		if (deltaAbsHeight < 0.1f)
		{
			//Platform close to ground
			if(DebugSettings.Instance.animationDebugLogs){
				Debug.Log("ANIM: It's an Obstacle to Jump");
			}
			animator.SetTrigger(Character.jumpObstacleHash);
		}
		else if (deltaAbsHeight < 1)
		{
			if (deltaHeight < 0)
			{
				if(DebugSettings.Instance.animationDebugLogs){
					Debug.Log("ANIM: It's an Ostacle to climb down");
				}
				animator.SetTrigger(Character.obstacleClimbDownHash);
			}
			else
			{
				if(DebugSettings.Instance.animationDebugLogs){
					Debug.Log("ANIM: It's an Ostacle to climb up");
				}
				animator.SetTrigger(Character.climbObstacleHash);
			}
		}
		else if (deltaAbsHeight < 2.5f)
		{
			if(DebugSettings.Instance.animationDebugLogs){
				Debug.Log("ANIM: It's a platform to climb");
			}
			if (deltaHeight < 0)
			{
				if(DebugSettings.Instance.animationDebugLogs){
					Debug.Log("ANIM: Jumping Down to obstacle");
				}
				animator.SetTrigger(Character.jumpDownToObstacleHash);
			}
			else
			{
				if(DebugSettings.Instance.animationDebugLogs){
					Debug.Log("ANIM: Climbing");
				}
				animator.SetTrigger(Character.jumpToClimbHash);
			}
		}
		else if (deltaAbsHeight < 3.5f)
		{
			if(DebugSettings.Instance.animationDebugLogs){
				Debug.Log("ANIM: It's High!" + deltaHeight + " " + diff + "  " + lastOffMeshLinkData.startPos + "  " + lastOffMeshLinkData.endPos);
			}
			if(deltaHeight > 0){
				StartCoroutine(LinearMovement(transform, lastOffMeshLinkData.startPos, lastOffMeshLinkData.endPos, 0.2f));
			} else if(Mathf.Abs(lastOffMeshLinkData.endPos.x - lastOffMeshLinkData.startPos.x) > 0.5f){
				Collider[] attackedCharacters = Physics.OverlapSphere(lastOffMeshLinkData.endPos, 1.5f, LayerMask.GetMask("enemy"));
				if (DebugSettings.Instance.animationDebugLogs) { Debug.Log("ANIM: Jump Attack enemies count " + attackedCharacters.Length); }
				if (attackedCharacters.Length > 0){
					if(DebugSettings.Instance.animationDebugLogs) { Debug.Log("ANIM: Air Attack!!!"); }
					animator.SetTrigger(Character.attackAirHash);
				} else {
					if(DebugSettings.Instance.animationDebugLogs){
						Debug.Log("ANIM: Jumping Down to Floor");
					}
					animator.SetTrigger(Character.jumpDownToFloorHash);
				}
			} else {
				animator.SetBool(Character.stairsClimbDownHash, true);
			}
		}
		yield return new WaitForEndOfFrame();
		if(DebugSettings.Instance.animationDebugLogs){
			Debug.Log("ANIM: End off Mesh animation");
		}
	}

	private IEnumerator LinearMovement(Transform currentTransform, Vector3 start, Vector3 end, float time)
	{
		float t = 0;
		float tLerp = time;
		while(t < tLerp){
			t += Time.deltaTime;
			currentTransform.position = Vector3.Lerp(start, end, t/tLerp);
			yield return null;
		}
		AnimationOffMeshLinkComplete();
	}

	/// <summary>
	/// Jump attack movement.
	/// </summary>
	/// <returns>The attack movement.</returns>
	/// <param name="currentTransform">Current transform.</param>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	private IEnumerator JumpAttackMovement(Transform currentTransform, Vector3 start, Vector3 end){
		float t = 0;
		float duration = 1.8f;
		//disable root motion
		agent.updatePosition = false;
		yield return new WaitForSeconds(0.8f);
		while(t < 1f){
			JumpAttack(animator.rootPosition);

			t += Time.deltaTime;
			float perc = t / 1f;
			currentTransform.position = new Vector3(Mathf.Lerp(start.x, end.x, t/1f), Mathf.LerpUnclamped(start.y, end.y, perc*(duration*perc - (duration-1))), Mathf.Lerp(start.z, end.z, t/1f));
			yield return null;
		}
		AnimationOffMeshLinkComplete();
	}

	/// <summary>
	/// Called after the OffMeshLink movements complete. It resets the animator and the movements
	/// </summary>
	public void AnimationOffMeshLinkComplete(){
		if(DebugSettings.Instance.animationDebugLogs){
			Debug.Log("ANIM: Complete");
		}
		animator.applyRootMotion = false;
		agent.CompleteOffMeshLink();
		AgentWarpToRoot();
		agent.updatePosition = true;
		offLinkAnimations = null;
		Move(lastDestination, CharacterSettings.Instance.runningSpeed	);
		canMove = true;
	}

	public void AgentWarpToRoot(){
		NavMeshHit hit;
		NavMesh.SamplePosition(animator.rootPosition, out hit, 1, NavMesh.AllAreas);
		agent.Warp(hit.position);
	}

	/// <summary>
	/// The character attacks who's around him
	/// </summary>
	/// <param name="currentPosition">Current position.</param>
	public void JumpAttack(Vector3 currentPosition){
		Collider[] attackedCharacters = Physics.OverlapSphere(currentPosition, 1f, LayerMask.GetMask("ally") | LayerMask.GetMask("enemy"));
		Debug.Log(attackedCharacters.Length);
		if(attackedCharacters.Length > 0){
			foreach(Collider col in attackedCharacters){
				Character character = col.GetComponent<Character>();
				if(character && character != this && !character.IsKnockedout){
					character.GetKnockedout();
					if(character.CurrentMode == Mode.Exploration){
						character.SwitchMode();
					}
				}
			}
		}
	}

	public void CanAttackTrue(){
		canAttack = true;
	}

	public void CanAttackFalse(){
		canAttack = false;
	}

	/// <summary>
	/// Implicit convertion from Character to Target
	/// </summary>
	/// <param name="character">The Character</param>
	/// <returns>Gets a new Target object</returns>
	public static implicit operator Target(Character character){
		return new Target {
			character = character,
			aimingTimePassed = 0,
			hitChance = 0,
			lastSeenPosition = (character.agent != null) ? character.agent.steeringTarget : character.transform.position,
			inSight = true,
		};
	}

	/// <summary>
	/// Delegate callback for Inventory when weapon is removed, reloads current weapon if in inventory, otherwise takes out weapon
	/// </summary>
	/// <param name="weaponName">Weapon name that was removed.</param>
	private void ReloadWeapon(string weaponName){
		HeldWeapon = (Weapon)inventory.items.Find(x => x.name == weaponName);
	}

	private void AddToAllCharacters(){
		if(allCharacters == null){
			allCharacters = new List<Character>();
		}
		if(!allCharacters.Contains(this)){
			allCharacters.Add(this);
			if (CharacterAdded != null) { CharacterAdded(this); }
		}
	}

	private void RemoveFromAllCharacters(){
		foreach(Character character in allCharacters){
			if(character != this){
				Target.RemoveFrom(character.targets, this);
			}
		}
		if (Hotspot.storedHotspots.ContainsValue(this)){
			foreach(var x in Hotspot.storedHotspots){
				if(x.Value == this){
					Hotspot.storedHotspots.Remove(x.Key);
					break;
				}
			}
		}
		if(occupiedPositions.ContainsKey(GetInstanceID())){
			occupiedPositions.Remove(GetInstanceID());
		}
		allCharacters.Remove(this);
		if(Hidden == null) return;
		Hidden();
	}
	#endregion
	#region helpers
	[PropertyOrder(15), HideInEditorMode, ShowInInspector, ReadOnly]
	public string debugStatus;
	[Title("Debug"), PropertyOrder(13)] public Image debugHealthFiller;
	[PropertyOrder(14)] public GameObject debugDamageObject;
	private Material material;
	public void SetPersonMesh(){
		GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = person.characterMesh;
	}
	
	public void SetVisionRange(){
		sphereCollider = (sphereCollider == null) ? GetComponentInChildren<SphereCollider>() : sphereCollider;
		if(sphereCollider != null){
			sphereCollider.radius = hasCustomVisionRange ? customVisionRange : CharacterSettings.Instance.visionSphereRadius;
		}
	}

	public void DebugSpawnDamageObject(int amount, string range = ""){
		TextMesh text = GameObject.Instantiate(debugDamageObject, transform.position + Vector3.up * 2, Quaternion.identity).GetComponent<TextMesh>();
		text.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * 50);
		text.text = "-" + amount + "\n"+ range;
		Destroy(text.gameObject, 1.5f);
	}

	public void DebugSpawnDamageObject(string message){
		TextMesh text = GameObject.Instantiate(debugDamageObject, transform.position + Vector3.up * 2, Quaternion.identity).GetComponent<TextMesh>();
		text.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * 50);
		text.text = message.ToUpper();
		Destroy(text.gameObject, 1.5f);
	}

	void OnDrawGizmos(){}
	#endregion
}
