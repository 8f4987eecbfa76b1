using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Single penguin piece. It runs a small state machine (Idle, Moving, Selected, Dying), swaps
/// between front, side and back meshes by walking direction, and drives blink, idle and death
/// animations and sounds.
/// </summary>
public class penguinMethods : MonoBehaviour
{
	// Penguin State Machine
	public enum PenguinStates    {
		Idle = 0,
		Moving,
		Selected,
		Dying,
		NumStates,
	};
	
	// Penguin Animations
	public const string kAnimationNameIdle = "idle";
	public const string kAnimationNameIdleHop = "idleHop";
	public const string kAnimationNameIdleImpatient = "idleImpatient";
	public const string kAnimationNameIdleAngry = "idleAngry";
	public const string kAnimationNameIdleBeak = "idleBeak";
	public const string kAnimationNameSelectIdle = "selectIdle";
	public const string kAnimationNameSelectStart = "selectStart";
	public const string kAnimationNameWalk = "walk";
	public const string kAnimationNameDeath = "death";
	
	public const string kAnimationNameBlinkFront = "Penguin_Blink_Front";
	public const string kAnimationNameBlinkSide = "Penguin_Blink_Side";
	
	public const float kAnimationCrossFadeDuration = 0.4f;
    public const float kSelectedPenguinBoredTime = 10.0f;
	
	private const float kAnimationBlinkMaxDelay = 2.0f;
	private const float kAnimationBlinkMinDelay = 0.5f;
	private const float kAnimationRandomIdleMaxDelay = 3.0f;
	private const float kAnimationRandomIdleMinDelay = 0.5f;
	
	public float speed = 1.0f;
	
	/// <summary>
	/// World offsets added to a tile's position so the penguin stands on top of the tile.
	/// </summary>
	public static float kHexObjectYOffset = 0.4f;
	public static float kHexObjectZOffset = 0.0f;
	
	public static float kDeathAnimationDelay = 0.2f;
	public static float kDeathAnimationDuration = 2.0f;
	
	// Meshes
	public GameObject PenguinMeshForward;
	public GameObject PenguinMeshSide;
	public GameObject PenguinMeshBack;
	
	private GameObject activeMesh;
	
	public GameObject penguinShadow;
	
	// Sounds
	public AudioClip SoundDeath1;
	public AudioClip SoundDeath2;
	public AudioClip SoundPlaced;
	public AudioClip SoundSelected;
	public AudioClip SoundMovementLoop;
	
	// Stats
	public int ownedBy; // player number that this penguin is owned by
	public int onRow; // row in terms of the grid
	public int onCol; // column in terms of the grid
	
	// Angry variable, to determine if this penguin should be using the angry idle animation, until he moves
	private bool angry = false;
	
	// Penguin State Machine
	private PenguinStates currentState = PenguinStates.Idle;
	public PenguinStates CurrentState
	{
		get { return currentState; }
		set
		{
			// Setting the current state again is ignored, so entry actions such as sounds and
			// animations run only on an actual change.
			if (value != currentState)
			{
				ChangeStateTo(value);
			}
		}
	}
	
	// Moving Penguin Variables (position in world coordinates;  model)
	private Vector3 endPoint;
	private Vector3 startPoint;
	private float startTime;
	private float timeLength;
	
	// Blink Animation Timestamps
	private float blinkLastTimestamp;
	private float blinkNextTimestamp;
	
	// Random Idle Animation Timestamps
	private float randomIdleLastTimestamp;
	private float randomIdleNextTimestamp;
	
	// Selected Animation Timestamps
	private float selectedTimestamp;
	
	// Service
	private int movementSoundLoopID = -1;
	
	
	// A penguin placed with no move is set Dying before its Start runs, so the mesh is set here.
	void Awake()
	{
		activeMesh = PenguinMeshForward;
	}
	
	// Use this for initialization
	void Start()
	{
		// Setup meshes
		SetupBlinks();
		
		PenguinMeshBack.SetActiveRecursively(false);
		PenguinMeshSide.SetActiveRecursively(false);
		
		// Play Sound
		AudioManager.Instance.PlayAudioOneShot(SoundPlaced);
		
		// Start Animation ... force the idle animation initially: the state already holds Idle, so
		// the setter would ignore it.
		ChangeStateTo(PenguinStates.Idle);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (currentState == PenguinStates.Moving)
		{
			// A linear move over timeLength seconds. When x and z come within 0.005 of the target,
			// the penguin snaps to endPoint and goes Idle, which also sends the done-moving
			// notice.
			transform.position = Vector3.Lerp(startPoint, endPoint, (Time.time-startTime)/timeLength);
			float xOff = Mathf.Abs(transform.position.x - endPoint.x);
			float zOff = Mathf.Abs(transform.position.z - endPoint.z);

			if (zOff < 0.005 && xOff < 0.005) {
				transform.position = endPoint;
				ChangeStateTo(PenguinStates.Idle);
			}
		}
		else if (currentState == PenguinStates.Idle)
		{
			// Update the random idle animation
			// Update will not do anything if it has been less that the randomIdleTimeout since starting this animation
			UpdateRandomIdle();
		}
		else if (currentState == PenguinStates.Selected)
		{
			if ((Time.time - selectedTimestamp) > kSelectedPenguinBoredTime)
			{
				selectedTimestamp = Time.time;
				UpdateImpatientPenguin();
			}
		}
		
		// Blinks pause while the angry idle is in effect.
		if (!angry) {
			// Update blink animation
			// Update will not do anything if it has been less that the blinkTimeout since starting this animation
			UpdateBlink();
		}
	}
	
	public GameObject GetCurrentTile()
	{
		return HelperMethods.GetTileForPos(onRow, onCol);
	}
	
	// Called to move the penguin mesh, to make this happen also set up the animation states
	public void MoveToTile(GameObject tileDestination)
	{
		startPoint = transform.position;
		endPoint = new Vector3(tileDestination.transform.position.x, tileDestination.transform.position.y+kHexObjectYOffset, tileDestination.transform.position.z+kHexObjectZOffset);
		
		// Distance on the ground plane only (x and z). With speed 1, a step of 3 units takes 3 s.
		float dist = Mathf.Sqrt(Mathf.Pow(Mathf.Abs(endPoint.x - startPoint.x),2)+Mathf.Pow(Mathf.Abs(endPoint.z-startPoint.z),2));
		timeLength = dist/speed;
		
		activeMesh.SetActiveRecursively(false);
		
		// Movement with almost no change in z uses the side mesh, more z uses the back mesh and
		// less z uses the front mesh. A negative x scale mirrors the mesh to face the direction of
		// travel.
		if (Mathf.Abs(endPoint.z-startPoint.z) < 0.01f) {
			activeMesh = PenguinMeshSide;
            blinkNextTimestamp = Time.time;
            if (endPoint.x > startPoint.x) {
                activeMesh.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            } else {
                activeMesh.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
		} else if (endPoint.z > startPoint.z) {
			activeMesh = PenguinMeshBack;

            if (endPoint.x > startPoint.x) {
                activeMesh.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            } else {
                activeMesh.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
		} else if (endPoint.z < startPoint.z) {
			activeMesh = PenguinMeshForward;

            if (endPoint.x > startPoint.x) {
                activeMesh.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            } else {
                activeMesh.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            }
		}
		activeMesh.SetActiveRecursively(true);
		
		startTime = Time.time;
		ChangeStateTo(PenguinStates.Moving);
	}
	
	private void ChangeStateTo(PenguinStates newState)
	{
		// Dying is final: no state change is accepted after it.
		if (currentState == PenguinStates.Dying)
			return;
		
		switch (newState)
		{
			case PenguinStates.Idle:
			{
				// If we were moving before, reset the mesh to idle for penguins entering from a side
				if (currentState == PenguinStates.Moving)
				{
					// stop movement foley
					if (movementSoundLoopID >= 0)
					{
						AudioManager.Instance.StopAudioLooping(movementSoundLoopID);
						movementSoundLoopID = -1;
					}
					
					// The scale is kept so the front mesh faces the same way the penguin was
					// walking.
					Vector3 prevScale = activeMesh.transform.localScale;
					activeMesh.animation.Stop();
					activeMesh.SetActiveRecursively(false);
					activeMesh = PenguinMeshForward;
					activeMesh.SetActiveRecursively(true);
					activeMesh.transform.localScale = prevScale;
				}

                // Checks the neighbours and may also turn idle opposing penguins angry.
                if (handleAngry()) {
                    activeMesh.animation.CrossFade(kAnimationNameIdleAngry);
                }else{

                    activeMesh.animation.Play(kAnimationNameIdle);
                }
				blinkNextTimestamp = Time.time;
			}
			break;
			
			case PenguinStates.Moving:
			{
				// Play the movement sound loop
				if (movementSoundLoopID > 0)
				{
					AudioManager.Instance.StopAudioLooping(movementSoundLoopID);
				}
				
				// Called even when the id is -1.
				AudioManager.Instance.StopAudioLooping(movementSoundLoopID);
				movementSoundLoopID = AudioManager.Instance.PlayAudioLooping(SoundMovementLoop);
				
				activeMesh.animation.Play(kAnimationNameWalk);
			}
			break;
			
			case PenguinStates.Selected:
			{
				selectedTimestamp = Time.time;
				AudioManager.Instance.PlayAudioOneShot(SoundSelected);
				
				// Note: We can have one queued animation.  The animation will play once, then this state will run forever.
				
				// Play the 'activate' animation
				activeMesh.animation.Play(kAnimationNameSelectStart);
				
				// Queue up the 'active idle' animation
				activeMesh.animation.PlayQueued(kAnimationNameSelectIdle);
			}
			break;
			
			case PenguinStates.Dying:
			{
				activeMesh.animation.Play(kAnimationNameIdle);
			}
			break;
		}
		
		// Don't send notifications for animation states
		if (currentState == PenguinStates.Moving)
		{
			currentState = newState;
			GameManager.SelectedPenguinDoneMoving();
		}
		else
		{
			currentState = newState;
		}
	}

	// If this penguin is adjacent to a penguin from the other player
	// Set a boolean to ensure this penguin uses the angry idle animation
	bool handleAngry() {
		angry = false;
		// A penguin that has an opponent on any neighbouring tile becomes angry. An opponent that
		// is Idle switches to the angry animation as well, while a busy one keeps its current
		// state.
		List<tileMethods> myNeighbors = HelperMethods.TileNeighbors(GetCurrentTile().GetComponent<tileMethods>());
		foreach (tileMethods tile in myNeighbors)
		{
			if (tile.hasPenguin)
			{
				penguinMethods penguin = HelperMethods.getPenguinForTile(tile);
				// A penguin queued to die is not returned while its tile still holds it.
				if (penguin != null && ownedBy != penguin.ownedBy) {
					angry = true;
					if (penguin.currentState == PenguinStates.Idle) {
						penguin.angry = true;
						penguin.activeMesh.animation.CrossFade(kAnimationNameIdleAngry);
					}
				}
			}
		}	
		return angry;
	}
	
	// Random Idle / Pace chance
	private string pickIdleAnimation ()
	{
		float chance = UnityEngine.Random.value;
		
		if (chance < 0.5f)
			return kAnimationNameIdleHop;
		else
			return kAnimationNameIdleBeak;
	}
	
	public void RemovePenguin()
	{
		// Start Death Animation
		CurrentState = PenguinStates.Dying;
		
		// stop blinking in favor of the death animation
		StopBlinks();
		
		// Remove the shadow
		penguinShadow.SetActiveRecursively(false);
		
		// Kill Animation
		activeMesh.animation.Stop(kAnimationNameBlinkFront);
		activeMesh.animation.Play(kAnimationNameDeath);
		
		// Play Sound
		if (UnityEngine.Random.Range(0, 100) % 2 == 0)
		{
			AudioManager.Instance.PlayAudioOneShot(SoundDeath1);
		}
		else
		{
			AudioManager.Instance.PlayAudioOneShot(SoundDeath2);
		}
		
		// When animation completes...
		StartCoroutine("OnPenguinDoneDying");
	}
	
	private IEnumerator OnPenguinDoneDying()
	{
		yield return new WaitForSeconds(kDeathAnimationDuration);
		
		// Do stuff
		GameManager.PenguinDoneDying();
		
		// Destroy us
		Destroy(gameObject);
	}
	
	// Blinking
	private void SetupBlinks()
	{
		Transform transformOpenEyeSide = PenguinMeshSide.transform.FindChild("s_mover/s_eye_open");
		// The blink is on layer 2 and mixed into the eye bone only, so it plays over the body
		// animation. A random start time keeps penguins from blinking in step.
		PenguinMeshSide.animation[kAnimationNameBlinkSide].AddMixingTransform(transformOpenEyeSide);
		PenguinMeshSide.animation[kAnimationNameBlinkSide].layer = 2;
		PenguinMeshSide.animation[kAnimationNameBlinkSide].time = UnityEngine.Random.Range(0, PenguinMeshSide.animation[kAnimationNameBlinkSide].length);
		
		Transform transformOpenEyeFront = PenguinMeshForward.transform.FindChild("f_mover/f_eye_lowerlid");
		PenguinMeshForward.animation[kAnimationNameBlinkFront].AddMixingTransform(transformOpenEyeFront);
		PenguinMeshForward.animation[kAnimationNameBlinkFront].layer = 2;
		PenguinMeshForward.animation[kAnimationNameBlinkFront].time = UnityEngine.Random.Range(0, PenguinMeshForward.animation[kAnimationNameBlinkFront].length);

		blinkNextTimestamp = Time.time;
	}
	
	private void StopBlinks()
	{
		// Jumping to the end of each clip stops any blink that is in progress.
		PenguinMeshSide.animation[kAnimationNameBlinkSide].time = PenguinMeshSide.animation[kAnimationNameBlinkSide].length;
		PenguinMeshForward.animation[kAnimationNameBlinkFront].time = PenguinMeshForward.animation[kAnimationNameBlinkFront].length;
	}
	
	private void UpdateBlink()
	{
		if ((activeMesh == PenguinMeshForward) && (currentState == PenguinStates.Idle))
		{
			if (blinkNextTimestamp < Time.time) // ok to play another blink animation
			{
				PenguinMeshForward.animation.Play(kAnimationNameBlinkFront);
				blinkNextTimestamp = Time.time + UnityEngine.Random.Range(kAnimationBlinkMinDelay, kAnimationBlinkMaxDelay);
			}
		}
		else if (activeMesh == PenguinMeshSide)
		{
			if (blinkNextTimestamp < Time.time) // ok to play another blink animation
			{
				PenguinMeshSide.animation.Blend(kAnimationNameBlinkSide);
				blinkNextTimestamp = Time.time + UnityEngine.Random.Range(kAnimationBlinkMinDelay, kAnimationBlinkMaxDelay);
			}
		}
	}
	
	// More interesting idle
	private void UpdateImpatientPenguin()
	{
        activeMesh.animation.CrossFade(kAnimationNameIdleImpatient);
	}
	
	private void UpdateRandomIdle()
	{
		if ((currentState == PenguinStates.Idle) && (randomIdleNextTimestamp < Time.time)) // ok to play another animation
		{
			if(angry)
            {
                angry = false;
			    // Anger lasts until the next random-idle tick. That tick clears it and waits 1 to
			    // 2 whole seconds, because the int Range excludes its upper bound of 3.
			    randomIdleNextTimestamp = Time.time + UnityEngine.Random.Range(1, (int) kAnimationRandomIdleMaxDelay);
            }
            else
            {
			    PenguinMeshForward.animation.CrossFade(pickIdleAnimation());				
				// Returns to the plain idle once the random variant has finished.
				PenguinMeshForward.animation.PlayQueued(kAnimationNameIdle);				
				randomIdleNextTimestamp = Time.time + UnityEngine.Random.Range(kAnimationRandomIdleMinDelay, kAnimationRandomIdleMaxDelay);
			}
		}
	}
}
