using UnityEngine;

public class GameSetupTypeButton : MonoBehaviour 
{
	public UIStateToggleBtn button;
	public GameObject ObjectParent;
	public GameObject MeshPenguin;
	public GameObject ImageAI;
	public Material MaterialNormal;
	
	public float PenguinXYScale = 13f;
	
	private bool isButtonLarge;
	private bool isElastic;
	
	private AnimateScale currentAnimation;
	
	private void Start()
	{
		IUIObject obj = (IUIObject)button.gameObject.GetComponent(typeof(IUIObject));
        obj.AddInputDelegate(InputDelegatePlayerType);
		
		// Starts the idle loop at a random point so several seat buttons do not animate in sync.
		MeshPenguin.animation["idle"].time = Random.Range( 0, MeshPenguin.animation["idle"].length);
		
		TypeChanged();
	}
	
	public void TypeChanged()
	{
		// States: 0 computer, 1 human, 2 empty; any other value changes nothing.
		switch (button.StateNum)
		{
			case 0: // AI
				StateChangeAI();
				break;
			case 1: // Player			
				StateChangePlayer();
				break;
			case 2: // empty
				StateChangeEmpty();
				break;
		}
	}
	
	// Done animating, set state to non-large
	private void ElasticAnimationDone( EZAnimation anim)
	{
		// Lets the next press grow the button again once the bounce has ended.
		isButtonLarge = false;
	}
	
	// Grow animation
	private void AnimationGrow()
	{
		// Ends a running scale on this object first so tweens do not stack and drift the size.
		if (currentAnimation != null && currentAnimation.running
			&& currentAnimation.GetSubject() == ObjectParent)
		{
			currentAnimation.End();
		}
		
		// By mode scales relative to the current size: 1.1 gives a 10% grow from where it is.
		currentAnimation = AnimateScale.Do( ObjectParent, EZAnimation.ANIM_MODE.By, new Vector3(1.1f, 1.1f, 1), EZAnimation.cubicOut, 0.2f, 0f);
	}
	
	// Elastic grow animation
	private void AnimationElasticGrow()
	{
		if (currentAnimation != null && currentAnimation.running
			&& currentAnimation.GetSubject() == ObjectParent)
		{
			currentAnimation.End();
		}
		
		// Snaps from half size back to full with an elastic overshoot; isButtonLarge stays true
		// until it finishes, so presses during the bounce do not grow it.
		currentAnimation = AnimateScale.Do( ObjectParent, EZAnimation.ANIM_MODE.To, new Vector3(0.5f, 0.5f, 1), new Vector3(1f, 1f, 1), EZAnimation.elasticOut, 0.8f,  0f, null, ElasticAnimationDone);
	}
	
	// Animate back to being normal
	private void AnimationNormal()
	{
		if (currentAnimation != null && currentAnimation.running
			&& currentAnimation.GetSubject() == ObjectParent)
		{
			currentAnimation.End();
		}
		
		// Back to the normal size of 1, whatever the grow reached.
		currentAnimation = AnimateScale.Do( ObjectParent, EZAnimation.ANIM_MODE.To, new Vector3(1, 1, 1), EZAnimation.cubicOut, 0.2f, 0f);
	}
	
	// Respond to touch
	void InputDelegatePlayerType(ref POINTER_INFO ptr)
    {
		// Press button, grow if not already large
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
		{
			// MOVE fires repeatedly while held; the flag keeps the grow from compounding.
			if(isButtonLarge == false)
			{
				AnimationGrow();
				isButtonLarge = true;
			}
		}
		// When tapped, do "elastic" animation
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			AnimationElasticGrow();
		}
		// When we release while it was pressed, or when we move off target, cancel
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF
					|| ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE
					|| ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
		{
			// isElastic is never set in this class, so only isButtonLarge gates this.
			if( isButtonLarge == true && isElastic == false)
			{
				AnimationNormal();
				isButtonLarge = false;
			}
		}	
	}
	
	// Display the penguin in black
	private void StateChangeEmpty()
	{
		MeshPenguin.SetActiveRecursively(true);
		ImageAI.SetActiveRecursively(false);
		
		SkinnedMeshRenderer penguinRenderer = MeshPenguin.GetComponentInChildren<SkinnedMeshRenderer>();
		penguinRenderer.material = MaterialNormal;
		// Setting .material gives the renderer its own instance, so blacking this seat does not
		// tint other users of MaterialNormal.
		penguinRenderer.material.color = new Color(0, 0, 0, 1);

	
	}
	
	// Display the penguin visible
	private void StateChangePlayer()
	{
		MeshPenguin.SetActiveRecursively(true);
		ImageAI.SetActiveRecursively(false);
		
		SkinnedMeshRenderer penguinRenderer = MeshPenguin.GetComponentInChildren<SkinnedMeshRenderer>();
		penguinRenderer.material = MaterialNormal;
		penguinRenderer.material.color = new Color(1, 1, 1, 1);
	}
	
	// Display the robot image
	private void StateChangeAI()
	{
		ImageAI.SetActiveRecursively(true);
		MeshPenguin.SetActiveRecursively(false);
	}
}
